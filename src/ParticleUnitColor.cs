/*
 * Sets the start colour of the ParticleSystem on the same GameObject.
 */
using UnityEngine;

public class ParticleUnitColor : MonoBehaviour
{
	public void SetColor (Color color)
	{
		var particle = gameObject.GetComponent<ParticleSystem>();
		particle.startColor = color;
	}
}
