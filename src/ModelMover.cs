/*
 * Each LateUpdate multiplies local Y by moveScale, compounding frame after frame; X and Z stay
 * unchanged.
 */
using UnityEngine;

public class ModelMover : MonoBehaviour
{
	public float moveScale = 1f;

	private void LateUpdate()
	{
		Vector3 localPosition = base.transform.localPosition;
		float num = 1f;
		localPosition.x *= num;
		localPosition.y *= moveScale;
		localPosition.z *= num;
		base.transform.localPosition = localPosition;
	}
}
