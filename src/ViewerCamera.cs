using UnityEngine;

/// <summary>
/// The viewer's free camera: it circles the aim target by rotY degrees, dist away and height up,
/// and looks at the target. Disabled while a camera animation drives the view.
/// </summary>
public class ViewerCamera : MonoBehaviour
{
	[SerializeField]
	Transform target;

	public float rotY;
	public float dist;
	public float height;

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		transform.position = target.position + Quaternion.Euler(0f, rotY, 0f) * new Vector3(0f, height, -dist);
		transform.LookAt(target);
	}
}
