// Stand-in for UniRx's Disposable helpers (Empty, Create) and the subscription that stops an observer.
using System;

namespace UniRx
{
	internal static class Disposable
	{
		public static readonly IDisposable Empty = new ActionDisposable(null);

		public static IDisposable Create(Action dispose)
		{
			return new ActionDisposable(dispose);
		}

		private sealed class ActionDisposable : IDisposable
		{
			private Action dispose;

			public ActionDisposable(Action dispose)
			{
				this.dispose = dispose;
			}

			public void Dispose()
			{
				Action a = dispose;
				dispose = null;
				if (a != null)
				{
					a();
				}
			}
		}
	}

	/// <summary>
	/// Stands between a source and its observer: passes nothing after the end or after Dispose,
	/// and disposes the source's subscription when the stream ends.
	/// </summary>
	internal sealed class Subscription<T> : IObserver<T>, IDisposable
	{
		private readonly IObserver<T> observer;
		private IDisposable resource;
		private bool stopped;

		public Subscription(IObserver<T> observer)
		{
			this.observer = observer;
		}

		public bool IsStopped
		{
			get { return stopped; }
		}

		/// <summary>Keeps the source's subscription; disposes it at once if the stream already ended.</summary>
		public void SetResource(IDisposable d)
		{
			if (stopped)
			{
				if (d != null)
				{
					d.Dispose();
				}
				return;
			}
			resource = d;
		}

		public void OnNext(T value)
		{
			if (!stopped)
			{
				observer.OnNext(value);
			}
		}

		public void OnError(Exception error)
		{
			if (stopped)
			{
				return;
			}
			Dispose();
			observer.OnError(error);
		}

		public void OnCompleted()
		{
			if (stopped)
			{
				return;
			}
			Dispose();
			observer.OnCompleted();
		}

		public void Dispose()
		{
			stopped = true;
			IDisposable d = resource;
			resource = null;
			if (d != null)
			{
				d.Dispose();
			}
		}
	}
}
