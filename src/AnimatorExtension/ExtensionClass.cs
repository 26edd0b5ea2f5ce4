using System;
using System.Collections;
using UnityEngine;

namespace AnimatorExtension
{
	/// <summary>
	/// Animator plays that call back when the state has played to its end, for StartCoroutine.
	/// </summary>
	public static class ExtensionClass
	{
		/// <summary>
		/// Plays the state from normalizedTime and calls endEvent once it reaches endTime.
		/// </summary>
		public static IEnumerator Play(this Animator animator, string stateName, Action endEvent, int layer = 0, float normalizedTime = 0f, float endTime = 1f)
		{
			animator.Play(stateName, layer, normalizedTime);
			return WaitState(animator, stateName, endEvent, layer, endTime);
		}

		/// <summary>
		/// Plays the state from fixedTime seconds in and calls endEvent once it has played.
		/// </summary>
		public static IEnumerator PlayFixedTime(this Animator animator, string stateName, Action endEvent, int layer = 0, float fixedTime = 0f)
		{
			animator.PlayInFixedTime(stateName, layer, fixedTime);
			return WaitState(animator, stateName, endEvent, layer, 1f);
		}

		/// <summary>
		/// Calls endEvent once the state now playing has played to its end.
		/// </summary>
		public static IEnumerator PendingEvent(this Animator animator, Action endEvent, int layer = 0)
		{
			return WaitState(animator, null, endEvent, layer, 1f);
		}

		static IEnumerator WaitState(Animator animator, string stateName, Action endEvent, int layer, float endTime)
		{
			// The state is entered on the next update.
			yield return null;
			while (animator != null)
			{
				var info = animator.GetCurrentAnimatorStateInfo(layer);
				if ((stateName != null && !info.IsName(stateName)) || endTime <= info.normalizedTime)
				{
					break;
				}
				yield return null;
			}
			if (endEvent != null)
			{
				endEvent();
			}
		}
	}
}
