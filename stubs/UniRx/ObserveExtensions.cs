// Stand-in for UniRx.ObserveExtensions: a value polled once a frame, as a stream of its changes.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static class ObserveExtensions
	{
		/// <summary>
		/// Reads the value once a frame on the engine's frame loop (FixedUpdate counts the same frames):
		/// emits the first reading, then each reading that differs from the one before. Ends when the
		/// source, if an engine object, is destroyed.
		/// </summary>
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update)
			where TSource : class
		{
			return Observable.Create<TProperty>(o =>
			{
				UnityEngine.Object engineObject = source as UnityEngine.Object;
				bool first = true;
				TProperty previous = default(TProperty);
				return FrameClock.Every(() =>
				{
					if (source == null || (!ReferenceEquals(engineObject, null) && engineObject == null))
					{
						o.OnCompleted();
						return false;
					}
					TProperty current;
					try
					{
						current = propertySelector(source);
					}
					catch (Exception e)
					{
						o.OnError(e);
						return false;
					}
					if (first || !EqualityComparer<TProperty>.Default.Equals(current, previous))
					{
						first = false;
						previous = current;
						o.OnNext(current);
					}
					return true;
				});
			});
		}
	}
}
