// Stand-in for UniRx.Observable's coroutine bridges: a coroutine as a stream, a stream as a coroutine.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
	public static partial class Observable
	{
		/// <summary>
		/// Runs the coroutine for each observer; it sends the values itself. Disposing the subscription
		/// sets the token's IsCancellationRequested.
		/// </summary>
		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
		{
			return Create<T>(o =>
			{
				Subscription<T> s = (Subscription<T>)o;
				MainThreadDispatcher.StartUpdateCoroutine(coroutine(o, new CancellationToken(() => s.IsStopped)));
				return Disposable.Empty;
			});
		}

		/// <summary>A coroutine that waits for the end of the stream, then gives onResult its last value.</summary>
		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError = null)
		{
			return MainThreadDispatcher.StartUpdateCoroutine(Await(source, onResult, onError ?? Observer.Throw));
		}

		private static IEnumerator Await<T>(IObservable<T> source, Action<T> onResult, Action<Exception> onError)
		{
			bool done = false;
			bool hasValue = false;
			T last = default(T);
			Exception error = null;
			using (source.Subscribe(Observer.Create<T>(x => { hasValue = true; last = x; }, e => { error = e; done = true; }, () => done = true)))
			{
				while (!done)
				{
					yield return null;
				}
			}
			if (error != null)
			{
				onError(error);
			}
			else if (hasValue)
			{
				onResult(last);
			}
		}
	}
}
