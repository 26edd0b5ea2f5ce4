// Stand-in for UniRx.ReactiveProperty<T> and IntReactiveProperty: a value that tells its observers when it changes.
using System;
using System.Collections.Generic;

namespace UniRx
{
	/// <summary>
	/// A new observer gets the current value at once, then every changed value.
	/// Dispose completes the observers.
	/// </summary>
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		private T value;
		private readonly Subject<T> changed = new Subject<T>();
		private bool disposed;

		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
		}

		public T Value
		{
			get { return value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(this.value, value))
				{
					return;
				}
				this.value = value;
				changed.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (disposed)
			{
				observer.OnCompleted();
				return Disposable.Empty;
			}
			observer.OnNext(value);
			return changed.Subscribe(observer);
		}

		public void Dispose()
		{
			disposed = true;
			changed.OnCompleted();
		}
	}

	[Serializable]
	public class IntReactiveProperty : ReactiveProperty<int>
	{
		public IntReactiveProperty(int initialValue) : base(initialValue)
		{
		}
	}
}
