// Stand-in for UniRx's Observer.Create: an observer made of three delegates that stops at the end of its stream.
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
	internal static class Observer
	{
		/// <summary>The default error handler of Subscribe: the exception is thrown on.</summary>
		public static readonly Action<Exception> Throw = e => ExceptionDispatchInfo.Capture(e).Throw();

		public static IObserver<T> Create<T>(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			return new AnonymousObserver<T>(onNext, onError, onCompleted);
		}

		private sealed class AnonymousObserver<T> : IObserver<T>
		{
			private readonly Action<T> onNext;
			private readonly Action<Exception> onError;
			private readonly Action onCompleted;
			private bool stopped;

			public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
			{
				this.onNext = onNext;
				this.onError = onError;
				this.onCompleted = onCompleted;
			}

			public void OnNext(T value)
			{
				if (!stopped && onNext != null)
				{
					onNext(value);
				}
			}

			public void OnError(Exception error)
			{
				if (stopped)
				{
					return;
				}
				stopped = true;
				if (onError != null)
				{
					onError(error);
				}
			}

			public void OnCompleted()
			{
				if (stopped)
				{
					return;
				}
				stopped = true;
				if (onCompleted != null)
				{
					onCompleted();
				}
			}
		}
	}
}
