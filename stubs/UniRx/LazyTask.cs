// Stand-in for UniRx.LazyTask: a stream that runs as a coroutine only when started, keeping its last value.
using System;
using UnityEngine;

namespace UniRx
{
	public class LazyTask<T>
	{
		private readonly IObservable<T> source;
		private T result;
		private bool completed;

		public LazyTask(IObservable<T> source)
		{
			this.source = source;
		}

		/// <summary>The last value; only once the coroutine of Start has finished.</summary>
		public T Result
		{
			get
			{
				if (!completed)
				{
					throw new InvalidOperationException("Task is not completed");
				}
				return result;
			}
		}

		public Coroutine Start()
		{
			return source.StartAsCoroutine(x =>
			{
				result = x;
				completed = true;
			});
		}
	}

	public static class LazyTaskExtensions
	{
		public static LazyTask<T> ToLazyTask<T>(this IObservable<T> source)
		{
			return new LazyTask<T>(source);
		}
	}
}
