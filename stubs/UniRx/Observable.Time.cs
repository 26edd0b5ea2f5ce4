// Stand-in for UniRx.Observable's time and frame operators, counted on the engine's frame loop (Time.time, Time.frameCount).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public static partial class Observable
	{
		/// <summary>Emits 0 once dueTime of engine time has passed, then ends.</summary>
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return TimerCore(dueTime, null);
		}

		/// <summary>Emits 0 after dueTime, then 1, 2... each period after the one before.</summary>
		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period)
		{
			return TimerCore(dueTime, period);
		}

		public static IObservable<long> Interval(TimeSpan period)
		{
			return TimerCore(period, period);
		}

		private static IObservable<long> TimerCore(TimeSpan dueTime, TimeSpan? period)
		{
			return Create<long>(o =>
			{
				float next = Time.time + (float)dueTime.TotalSeconds;
				long count = 0;
				return FrameClock.Every(() =>
				{
					if (Time.time < next)
					{
						return true;
					}
					o.OnNext(count++);
					if (period == null)
					{
						o.OnCompleted();
						return false;
					}
					next = Time.time + (float)period.Value.TotalSeconds;
					return true;
				});
			});
		}

		/// <summary>Emits the count of frames so far (0, 1, 2...) once every later frame.</summary>
		public static IObservable<long> EveryUpdate()
		{
			return Create<long>(o =>
			{
				int start = Time.frameCount;
				long count = 0;
				return FrameClock.Every(() =>
				{
					if (Time.frameCount > start)
					{
						o.OnNext(count++);
					}
					return true;
				});
			});
		}

		/// <summary>Emits once in the next frame, then ends.</summary>
		public static IObservable<Unit> NextFrame()
		{
			return TimerFrameCore(1, Unit.Default);
		}

		/// <summary>Emits 0 once dueTimeFrameCount frames have passed, then ends (there is no separate physics loop).</summary>
		public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType)
		{
			return TimerFrameCore(dueTimeFrameCount, 0L);
		}

		private static IObservable<T> TimerFrameCore<T>(int frames, T value)
		{
			return Create<T>(o =>
			{
				int due = Time.frameCount + Math.Max(frames, 1);
				return FrameClock.Every(() =>
				{
					if (Time.frameCount < due)
					{
						return true;
					}
					o.OnNext(value);
					o.OnCompleted();
					return false;
				});
			});
		}

		/// <summary>Each value and the end come dueTime of engine time later; an error passes at once.</summary>
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Create<T>(o =>
			{
				float delay = (float)dueTime.TotalSeconds;
				Queue<KeyValuePair<float, Action>> queue = new Queue<KeyValuePair<float, Action>>();
				IDisposable ticker = FrameClock.Every(() =>
				{
					while (queue.Count > 0 && Time.time >= queue.Peek().Key)
					{
						queue.Dequeue().Value();
					}
					return true;
				});
				IDisposable d = source.Subscribe(Observer.Create<T>(
					x => queue.Enqueue(new KeyValuePair<float, Action>(Time.time + delay, () => o.OnNext(x))),
					o.OnError,
					() => queue.Enqueue(new KeyValuePair<float, Action>(Time.time + delay, o.OnCompleted))));
				return Disposable.Create(() => { ticker.Dispose(); d.Dispose(); });
			});
		}

		/// <summary>Every frameCount frames, emits the latest value if one came since the last sample.</summary>
		public static IObservable<T> SampleFrame<T>(this IObservable<T> source, int frameCount)
		{
			return Create<T>(o =>
			{
				T latest = default(T);
				bool has = false;
				int frames = 0;
				IDisposable ticker = FrameClock.Every(() =>
				{
					if (++frames >= frameCount)
					{
						frames = 0;
						if (has)
						{
							has = false;
							o.OnNext(latest);
						}
					}
					return true;
				});
				IDisposable d = source.Subscribe(Observer.Create<T>(x => { latest = x; has = true; }, o.OnError, o.OnCompleted));
				return Disposable.Create(() => { ticker.Dispose(); d.Dispose(); });
			});
		}
	}
}
