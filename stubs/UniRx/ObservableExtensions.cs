// Stand-in for UniRx.ObservableExtensions: Subscribe with delegates.
using System;

namespace UniRx
{
	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source)
		{
			return source.Subscribe(Observer.Create<T>(null, Observer.Throw, null));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(Observer.Create(onNext, Observer.Throw, null));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return source.Subscribe(Observer.Create(onNext, onError, null));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
		{
			return source.Subscribe(Observer.Create(onNext, Observer.Throw, onCompleted));
		}
	}
}
