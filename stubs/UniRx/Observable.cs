// Stand-in for UniRx.Observable: the factories and operators the game calls, single-threaded.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static partial class Observable
	{
		#region factories

		/// <summary>A stream whose observers run subscribe; they are stopped at the end of the stream.</summary>
		internal static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
		{
			return new AnonymousObservable<T>(subscribe);
		}

		internal static IObservable<T> Empty<T>()
		{
			return Create<T>(o =>
			{
				o.OnCompleted();
				return Disposable.Empty;
			});
		}

		public static IObservable<T> Return<T>(T value)
		{
			return Create<T>(o =>
			{
				o.OnNext(value);
				o.OnCompleted();
				return Disposable.Empty;
			});
		}

		public static IObservable<int> Range(int start, int count)
		{
			return Create<int>(o =>
			{
				Subscription<int> s = (Subscription<int>)o;
				// In this stub a negative count yields nothing and just completes; UniRx throws
				// ArgumentOutOfRangeException for it.
				for (int i = 0; i < count && !s.IsStopped; i++)
				{
					o.OnNext(start + i);
				}
				o.OnCompleted();
				return Disposable.Empty;
			});
		}

		/// <summary>Runs the function at once (there are no worker threads here) and replays its result.</summary>
		public static IObservable<T> Start<T>(Func<T> function)
		{
			// UniRx runs function on a scheduler. This stub calls it on the calling thread before
			// Start returns, then replays its result or exception to each subscriber.
			T result = default(T);
			Exception error = null;
			try
			{
				result = function();
			}
			catch (Exception e)
			{
				error = e;
			}
			return Create<T>(o =>
			{
				if (error != null)
				{
					o.OnError(error);
				}
				else
				{
					o.OnNext(result);
					o.OnCompleted();
				}
				return Disposable.Empty;
			});
		}

		/// <summary>Once every source has ended, emits their last values in argument order.</summary>
		public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
		{
			return Create<T[]>(o =>
			{
				T[] values = new T[sources.Length];
				int remaining = sources.Length;
				List<IDisposable> subscriptions = new List<IDisposable>();
				if (remaining == 0)
				{
					o.OnNext(values);
					o.OnCompleted();
				}
				for (int i = 0; i < sources.Length; i++)
				{
					int index = i;
					subscriptions.Add(sources[i].Subscribe(Observer.Create<T>(x => values[index] = x, o.OnError, () =>
					{
						if (--remaining == 0)
						{
							o.OnNext(values);
							o.OnCompleted();
						}
					})));
				}
				return Disposable.Create(() => subscriptions.ForEach(d => d.Dispose()));
			});
		}

		/// <summary>Adds a handler made by conversion for each observer; Dispose removes it.</summary>
		public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
		{
			return Create<TEventArgs>(o =>
			{
				TDelegate handler = conversion(o.OnNext);
				addHandler(handler);
				return Disposable.Create(() => removeHandler(handler));
			});
		}

		#endregion

		#region operators

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o => source.Subscribe(Observer.Create<T>(x =>
			{
				bool pass;
				if (TryCall(predicate, x, o, out pass) && pass)
				{
					o.OnNext(x);
				}
			}, o.OnError, o.OnCompleted)));
		}

		public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
		{
			return Create<TResult>(o => source.Subscribe(Observer.Create<T>(x =>
			{
				TResult r;
				if (TryCall(selector, x, o, out r))
				{
					o.OnNext(r);
				}
			}, o.OnError, o.OnCompleted)));
		}

		/// <summary>Each value starts an inner stream; ends when the source and every inner stream have ended.</summary>
		public static IObservable<TResult> SelectMany<T, TCollection, TResult>(this IObservable<T> source, Func<T, IObservable<TCollection>> collectionSelector, Func<T, TCollection, TResult> resultSelector)
		{
			return Create<TResult>(o =>
			{
				List<IDisposable> subscriptions = new List<IDisposable>();
				int active = 1;
				Action done = () =>
				{
					if (--active == 0)
					{
						o.OnCompleted();
					}
				};
				subscriptions.Add(source.Subscribe(Observer.Create<T>(x =>
				{
					IObservable<TCollection> inner;
					if (!TryCall(collectionSelector, x, o, out inner))
					{
						return;
					}
					active++;
					subscriptions.Add(inner.Subscribe(Observer.Create<TCollection>(y =>
					{
						TResult r;
						if (TryCall(v => resultSelector(x, v), y, o, out r))
						{
							o.OnNext(r);
						}
					}, o.OnError, done)));
				}, o.OnError, done)));
				return Disposable.Create(() => subscriptions.ForEach(d => d.Dispose()));
			});
		}

		public static IObservable<T> Take<T>(this IObservable<T> source, int count)
		{
			return Create<T>(o =>
			{
				// In this stub a negative count gives an empty stream, where UniRx throws
				// ArgumentOutOfRangeException.
				if (count <= 0)
				{
					o.OnCompleted();
					return Disposable.Empty;
				}
				int left = count;
				return source.Subscribe(Observer.Create<T>(x =>
				{
					o.OnNext(x);
					if (--left == 0)
					{
						o.OnCompleted();
					}
				}, o.OnError, o.OnCompleted));
			});
		}

		/// <summary>Passes values while the predicate holds; the first that fails it ends the stream.</summary>
		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o => source.Subscribe(Observer.Create<T>(x =>
			{
				bool pass;
				if (!TryCall(predicate, x, o, out pass))
				{
					return;
				}
				if (pass)
				{
					o.OnNext(x);
				}
				else
				{
					o.OnCompleted();
				}
			}, o.OnError, o.OnCompleted)));
		}

		/// <summary>The first value, then the end; an empty source ends in an InvalidOperationException.</summary>
		public static IObservable<T> First<T>(this IObservable<T> source)
		{
			return Create<T>(o => source.Subscribe(Observer.Create<T>(x =>
			{
				o.OnNext(x);
				o.OnCompleted();
			}, o.OnError, () => o.OnError(new InvalidOperationException("sequence is empty")))));
		}

		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
		{
			return Create<T>(o => source.Subscribe(Observer.Create<T>(x =>
			{
				bool ignored;
				if (TryCall(v => { onNext(v); return true; }, x, o, out ignored))
				{
					o.OnNext(x);
				}
			}, o.OnError, o.OnCompleted)));
		}

		/// <summary>Subscribes again each time the source ends, until disposed.</summary>
		public static IObservable<T> Repeat<T>(this IObservable<T> source)
		{
			return Create<T>(o =>
			{
				Subscription<T> s = (Subscription<T>)o;
				IDisposable current = null;
				bool running = false;
				bool again = false;
				Action loop = null;
				loop = () =>
				{
					if (running)
					{
						again = true;
						return;
					}
					running = true;
					do
					{
						again = false;
						IDisposable d = source.Subscribe(Observer.Create<T>(o.OnNext, o.OnError, () =>
						{
							if (!s.IsStopped)
							{
								loop();
							}
						}));
						if (!again)
						{
							current = d;
						}
					}
					while (again && !s.IsStopped);
					running = false;
				};
				loop();
				return Disposable.Create(() =>
				{
					if (current != null)
					{
						current.Dispose();
					}
				});
			});
		}

		/// <summary>Pairs the n-th value of each source; ends when a source has ended and has nothing left to pair.</summary>
		public static IObservable<TResult> Zip<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector)
		{
			return Create<TResult>(o =>
			{
				Queue<TLeft> lq = new Queue<TLeft>();
				Queue<TRight> rq = new Queue<TRight>();
				bool lDone = false;
				bool rDone = false;
				Action drain = () =>
				{
					while (lq.Count > 0 && rq.Count > 0)
					{
						TLeft l = lq.Dequeue();
						TResult r;
						if (TryCall(v => selector(l, v), rq.Dequeue(), o, out r))
						{
							o.OnNext(r);
						}
					}
					if ((lDone && lq.Count == 0) || (rDone && rq.Count == 0))
					{
						o.OnCompleted();
					}
				};
				IDisposable a = left.Subscribe(Observer.Create<TLeft>(x => { lq.Enqueue(x); drain(); }, o.OnError, () => { lDone = true; drain(); }));
				IDisposable b = right.Subscribe(Observer.Create<TRight>(x => { rq.Enqueue(x); drain(); }, o.OnError, () => { rDone = true; drain(); }));
				return Disposable.Create(() => { a.Dispose(); b.Dispose(); });
			});
		}

		/// <summary>Once both sources have a value, emits the selector of the latest two on every new value.</summary>
		public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector)
		{
			return Create<TResult>(o =>
			{
				TLeft lv = default(TLeft);
				TRight rv = default(TRight);
				bool hasL = false;
				bool hasR = false;
				bool lDone = false;
				bool rDone = false;
				Action publish = () =>
				{
					TResult r;
					if (hasL && hasR && TryCall(v => selector(v, rv), lv, o, out r))
					{
						o.OnNext(r);
					}
				};
				Action done = () =>
				{
					if ((lDone && rDone) || (lDone && !hasL) || (rDone && !hasR))
					{
						o.OnCompleted();
					}
				};
				IDisposable a = left.Subscribe(Observer.Create<TLeft>(x => { lv = x; hasL = true; publish(); }, o.OnError, () => { lDone = true; done(); }));
				IDisposable b = right.Subscribe(Observer.Create<TRight>(x => { rv = x; hasR = true; publish(); }, o.OnError, () => { rDone = true; done(); }));
				return Disposable.Create(() => { a.Dispose(); b.Dispose(); });
			});
		}

		/// <summary>An error of type TException goes to errorAction and ends the stream quietly; others pass on.</summary>
		public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction) where TException : Exception
		{
			return Create<T>(o => source.Subscribe(Observer.Create<T>(o.OnNext, e =>
			{
				TException handled = e as TException;
				if (handled == null)
				{
					o.OnError(e);
					return;
				}
				errorAction(handled);
				o.OnCompleted();
			}, o.OnCompleted)));
		}

		/// <summary>Passes the source until other emits a value, then ends.</summary>
		internal static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
		{
			return Create<T>(o =>
			{
				IDisposable stop = other.Subscribe(Observer.Create<TOther>(_ => o.OnCompleted(), o.OnError, null));
				IDisposable d = source.Subscribe(o);
				return Disposable.Create(() => { stop.Dispose(); d.Dispose(); });
			});
		}

		#endregion

		/// <summary>Calls f; an exception from it goes to the observer's OnError.</summary>
		private static bool TryCall<TArg, TResult, TOut>(Func<TArg, TResult> f, TArg arg, IObserver<TOut> o, out TResult result)
		{
			try
			{
				result = f(arg);
				return true;
			}
			catch (Exception e)
			{
				result = default(TResult);
				o.OnError(e);
				return false;
			}
		}

		private sealed class AnonymousObservable<T> : IObservable<T>
		{
			private readonly Func<IObserver<T>, IDisposable> subscribe;

			public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
			{
				this.subscribe = subscribe;
			}

			public IDisposable Subscribe(IObserver<T> observer)
			{
				Subscription<T> s = new Subscription<T>(observer);
				s.SetResource(subscribe(s));
				return s;
			}
		}
	}
}
