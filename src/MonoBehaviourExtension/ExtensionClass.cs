using System;
using System.Collections;
using UnityEngine;

namespace MonoBehaviourExtension
{
	/// <summary>
	/// Delayed calls run as coroutines of the calling behaviour, so they stop with it.
	/// </summary>
	public static class ExtensionClass
	{
		/// <summary>
		/// Calls the action once the given seconds have passed.
		/// </summary>
		public static void DelayTime(this MonoBehaviour behaviour, float time, Action action)
		{
			behaviour.StartCoroutine(DelayTimeCoroutine(time, action));
		}

		/// <summary>
		/// Calls the action once the given number of frames have passed.
		/// </summary>
		public static void DelayFrame(this MonoBehaviour behaviour, int frame, Action action)
		{
			behaviour.StartCoroutine(DelayFrameCoroutine(frame, action));
		}

		static IEnumerator DelayTimeCoroutine(float time, Action action)
		{
			yield return new WaitForSeconds(time);
			action();
		}

		static IEnumerator DelayFrameCoroutine(int frame, Action action)
		{
			for (int i = 0; i < frame; i++)
			{
				yield return null;
			}
			action();
		}
	}
}
