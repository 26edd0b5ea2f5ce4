/*
 * Each LateUpdate applies localScale and gives every direct child its reciprocal, so 2 becomes
 * 0.5.
 */
using UnityEngine;

public class ModelScaler : MonoBehaviour
{
	public Vector3 localScale = Vector3.one;

	private void LateUpdate()
	{
		base.transform.localScale = localScale;
		Vector3 inverseScale = new Vector3(1f / this.localScale.x, 1f / this.localScale.y, 1f / this.localScale.z);
		foreach (Transform item in base.transform)
		{
			item.localScale = inverseScale;
		}
	}
}
