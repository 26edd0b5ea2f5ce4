/*
 * Every LateUpdate, copies the target's world position and rotation onto this object; target must
 * not be null.
 */
using UnityEngine;

public class FollowBone : MonoBehaviour
{
	public Transform target;

	private void LateUpdate()
	{
		base.transform.position = this.target.position;
		base.transform.rotation = this.target.rotation;
	}
}
