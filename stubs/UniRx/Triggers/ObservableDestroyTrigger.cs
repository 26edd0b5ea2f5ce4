// Stand-in for UniRx.Triggers.ObservableDestroyTrigger: the engine's OnDestroy as a stream, and the disposables of AddTo.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
	/// <summary>
	/// The engine calls OnDestroy only for components that have woken (their object was active once).
	/// On an object that has not woken yet, the trigger checks once a frame until it wakes, and raises
	/// itself if the object is destroyed first.
	/// </summary>
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		private bool awoken;
		private bool monitored;
		private bool calledDestroy;
		private Subject<Unit> onDestroy;
		private List<IDisposable> disposablesOnDestroy;

		private void Awake()
		{
			awoken = true;
		}

		private void OnDestroy()
		{
			if (calledDestroy)
			{
				return;
			}
			calledDestroy = true;
			if (disposablesOnDestroy != null)
			{
				disposablesOnDestroy.ForEach(d => d.Dispose());
				disposablesOnDestroy = null;
			}
			if (onDestroy != null)
			{
				onDestroy.OnNext(Unit.Default);
				onDestroy.OnCompleted();
			}
		}

		/// <summary>Emits once and ends when the object is destroyed; at once if it already is.</summary>
		public IObservable<Unit> OnDestroyAsObservable()
		{
			if (this == null || calledDestroy)
			{
				return Observable.Return(Unit.Default);
			}
			MonitorUntilAwake();
			return onDestroy ?? (onDestroy = new Subject<Unit>());
		}

		internal void AddDisposableOnDestroy(IDisposable disposable)
		{
			if (this == null || calledDestroy)
			{
				disposable.Dispose();
				return;
			}
			MonitorUntilAwake();
			(disposablesOnDestroy ?? (disposablesOnDestroy = new List<IDisposable>())).Add(disposable);
		}

		private void MonitorUntilAwake()
		{
			if (awoken || monitored)
			{
				return;
			}
			monitored = true;
			FrameClock.Every(() =>
			{
				if (awoken || calledDestroy)
				{
					return false;
				}
				if (this == null)
				{
					OnDestroy();
					return false;
				}
				return true;
			});
		}
	}
}
