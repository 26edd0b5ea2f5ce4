/*
 * In each LateUpdate, turns the ray transform about its local Y toward the main camera, skipping
 * when either one is absent.
 */
using UnityEngine;

public class LiveStageLight : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Transform rayTrans;

	public Animator Anime { get { return animator; } set { animator = value; } }
	public Transform RayTrans { set { rayTrans = value; } }

	private void LateUpdate()
	{
		if( rayTrans == null ) { return; }

        if( SingletonMonoBehaviour< LiveCameraManager >.Instance == null ) { return; }

		//常時カメラを向かせる
		var cameraPos = LiveCameraManager.MainCamera.transform.position;

		// The rotation is reset first so that the camera is measured from the unturned frame
		// rather than from last frame's angle.
		rayTrans.localRotation = Quaternion.identity;
		var local = rayTrans.InverseTransformPoint( cameraPos );
		float angY = Mathf.Atan2( local.x, local.z ) * Mathf.Rad2Deg;

		rayTrans.localRotation = Quaternion.Euler( 0, angY, 0 );
	}
}
