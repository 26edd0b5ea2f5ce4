// Stand-in for UniRx.MainThreadDispatcher: the hidden object that runs UniRx's coroutines on the engine.
using System.Collections;
using UnityEngine;

namespace UniRx
{
	/// <summary>Made on first use (again after EngineLoop.Reset); kept across scene loads.</summary>
	internal sealed class MainThreadDispatcher : MonoBehaviour
	{
		private static MainThreadDispatcher instance;

		public static Coroutine StartUpdateCoroutine(IEnumerator routine)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("MainThreadDispatcher");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<MainThreadDispatcher>();
			}
			return instance.StartCoroutine(routine);
		}
	}
}
