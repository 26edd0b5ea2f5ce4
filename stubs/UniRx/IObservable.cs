// Stand-in for UniRx's own IObservable<T>/IObserver<T> (namespace UniRx, as in the Unity builds of UniRx).
using System;

namespace UniRx
{
	public interface IObservable<out T>
	{
		IDisposable Subscribe(IObserver<T> observer);
	}

	public interface IObserver<in T>
	{
		void OnNext(T value);

		void OnError(Exception error);

		void OnCompleted();
	}
}
