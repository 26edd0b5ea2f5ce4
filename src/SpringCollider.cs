/*
 * Sphere obstacle for SpringBone tips; its radius adds to the bone's radius.
 */
using UnityEngine;

public class SpringCollider : MonoBehaviour
{
    public float radius = 0.5f;
	void OnDrawGizmosSelected()
	{
	}
}
