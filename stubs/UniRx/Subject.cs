// Stand-in for UniRx.Subject<T>: passes each OnNext on to every current observer.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public class Subject<T> : IObservable<T>, IObserver<T>
	{
		private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
		private bool stopped;
		private Exception error;

		public void OnNext(T value)
		{
			if (stopped)
			{
				return;
			}
			foreach (IObserver<T> o in observers.ToArray())
			{
				o.OnNext(value);
			}
		}

		public void OnError(Exception error)
		{
			if (stopped)
			{
				return;
			}
			stopped = true;
			this.error = error;
			IObserver<T>[] list = observers.ToArray();
			observers.Clear();
			foreach (IObserver<T> o in list)
			{
				o.OnError(error);
			}
		}

		public void OnCompleted()
		{
			if (stopped)
			{
				return;
			}
			stopped = true;
			IObserver<T>[] list = observers.ToArray();
			observers.Clear();
			foreach (IObserver<T> o in list)
			{
				o.OnCompleted();
			}
		}

		/// <summary>A late observer of an ended subject gets the end at once.</summary>
		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (stopped)
			{
				if (error != null)
				{
					observer.OnError(error);
				}
				else
				{
					observer.OnCompleted();
				}
				return Disposable.Empty;
			}
			observers.Add(observer);
			return Disposable.Create(() => observers.Remove(observer));
		}
	}
}
