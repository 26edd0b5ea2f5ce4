// Stand-in for UnityEngine.MonoBehaviour: scripts driven by the frame loop, with coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Starts a coroutine; it runs at once up to its first yield.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (destroyed || owner == null || !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}
	}
}
