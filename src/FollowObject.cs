/*
 * Each LateUpdate, copies the target's world position, its rotation or both onto this object, as
 * the two flags select; with no target it does nothing.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
	public Transform target;

	public bool isFollowPosition = true;

	public bool isFollowRotation = true;

	private void LateUpdate()
	{
		if (this.target != null)
		{
			if (this.isFollowPosition)
			{
				base.transform.position = this.target.position;
			}
			if (this.isFollowRotation)
			{
				base.transform.rotation = this.target.rotation;
			}
		}
	}
}
