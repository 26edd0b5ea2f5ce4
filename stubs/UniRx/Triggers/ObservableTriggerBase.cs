// Stand-in for UniRx.Triggers.ObservableTriggerBase: a component whose streams end when the engine destroys it.
using UnityEngine;

namespace UniRx.Triggers
{
	public abstract class ObservableTriggerBase : MonoBehaviour
	{
		/// <summary>Called by the engine when the component or its object is destroyed.</summary>
		private void OnDestroy()
		{
			RaiseOnCompletedOnDestroy();
		}

		protected abstract void RaiseOnCompletedOnDestroy();
	}
}
