/*
 * Spins one small sprite. Start picks a random pale tint, a sway phase and a heading. Each
 * UpdateRotation sways the sprite about Z and turns it about its local Y toward
 * CameraWorldPosition, a static that all instances share. The visibility callbacks toggle enabled,
 * which the manager checks so that off-screen lights are skipped.
 */
using System;
using UnityEngine;

public class ChemicalLight : MonoBehaviour
{
	const float DEGREE = 57.29578f;

	public SpriteRenderer myRenderer;

	float phaseZ = 0;
	float angY = 0;

	/// <summary>
	/// Z方向の角速度の最大値[deg/sec]。
	/// </summary>
	public float ANG_VEL_Z = 1080f;
	/// <summary>
	/// Z方向の最大角度の振幅[deg]。
	/// </summary>
	public float ANG_AMP = 60f;
	public Camera Camera { get; set; }
	public static Vector3 CameraWorldPosition { get; set; }

	void Start()
	{
		myRenderer.color = new Color( UnityEngine.Random.Range( 0.5f, 1 ), UnityEngine.Random.Range( 0.5f, 1 ), UnityEngine.Random.Range( 0.5f, 1 ), 1 );

		phaseZ = UnityEngine.Random.Range( 0f, 90f );
		angY = UnityEngine.Random.Range( 0f, 180f );
		transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f );
	}

	public Vector3 Position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public void UpdateRotation()
	{
		phaseZ += ( ANG_VEL_Z * Time.deltaTime );

		if( phaseZ > 360 ) { phaseZ -= 360; }

		// This is the sway angle in degrees: with ANG_AMP 60 and phaseZ 30, the sine is 0.5,
		// giving 30.
		float localAngZ = Mathf.Sin( phaseZ * Mathf.Deg2Rad ) * ANG_AMP;

		Quaternion q1 = Quaternion.Euler( 0, angY, localAngZ );
		// q1 is set first so that the camera direction below is measured in the swayed frame; q2
		// then turns the sprite about that frame's Y.
		transform.localRotation = q1;
		Vector3 a = transform.InverseTransformVector( CameraWorldPosition - transform.position );
		float angYC = Mathf.Atan2( a.x, a.z ) * DEGREE;

		Quaternion q2 = Quaternion.Euler( 0, angYC, 0 );

		transform.localRotation = q1 * q2;
	}

	void OnBecameInvisible()
	{
		enabled = false;
	}

	void OnBecameVisible()
	{
		enabled = true;
	}
}
