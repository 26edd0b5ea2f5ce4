/*
 * On each enable, starts the start animation on every animator, handing DelayTime that animator's
 * waitTime entry, so waitTime needs an entry per animator. SetCloneMaterial gives every listed
 * renderer one material.
 */
using UnityEngine;
using MonoBehaviourExtension;

public class LaserBeam : MonoBehaviour
{
	public Animator[] animators;
	public float[] waitTime;

	public string startAnimeName;

	public Transform[] targets;

	public MeshRenderer[] meshRenderers;

	private void OnEnable()
	{
		for( int index = 0 ; index < animators.Length; ++index )
		{
			StartAnime( index, startAnimeName );
		}
	}

	public void SetCloneMaterial( Material mat )
	{
		foreach( var mr in meshRenderers )
		{
			mr.material = mat;
		}
	}

	public void StartAnime( int index, string animeName )
	{
		this.DelayTime( waitTime[ index ], () =>
		{
			animators[ index ].Play( animeName );
		} );
	}
}
