/*
 * Play shows the animator's object and does nothing when no animator is assigned.
 */
using UnityEngine;

public class LiveStageGimmick : MonoBehaviour 
{
	public Animator animator;

	public void Play()
	{
		if( animator != null )
		{
			animator.gameObject.SetActive( true );
		}
	}
}
