// Stand-in for UniRx.ScheduledNotifier<T>: progress reports as a stream.
using System;

namespace UniRx
{
	public class ScheduledNotifier<T> : IObservable<T>, IProgress<T>
	{
		private readonly Subject<T> trigger = new Subject<T>();

		public void Report(T value)
		{
			trigger.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			return trigger.Subscribe(observer);
		}
	}
}
