// Stand-in for UniRx.Observable's ties to GameObjects: streams that end with an object's destruction or disabling.
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static partial class Observable
	{
		/// <summary>Passes the source until the object is destroyed, then ends.</summary>
		public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target)
		{
			return source.TakeUntil(ObservableTriggerExtensions.OnDestroyAsObservable(target));
		}

		public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target)
		{
			return source.TakeUntil(target == null ? Return(Unit.Default) : ObservableTriggerExtensions.OnDestroyAsObservable(target.gameObject));
		}

		/// <summary>Passes the source until the object is disabled (or destroyed while active), then ends.</summary>
		public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject target)
		{
			return source.TakeUntil(ObservableTriggerExtensions.OnDisableAsObservable(target));
		}
	}
}
