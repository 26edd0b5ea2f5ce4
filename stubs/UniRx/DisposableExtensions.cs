// Stand-in for UniRx's AddTo: a subscription disposed when a GameObject is destroyed.
using System;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static class DisposableExtensions
	{
		/// <summary>Disposes the subscription when the object is destroyed; at once if it already is.</summary>
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			ObservableTriggerExtensions.GetOrAddComponent<ObservableDestroyTrigger>(gameObject).AddDisposableOnDestroy(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
		{
			if (gameObjectComponent == null)
			{
				disposable.Dispose();
				return disposable;
			}
			return AddTo(disposable, gameObjectComponent.gameObject);
		}
	}
}
