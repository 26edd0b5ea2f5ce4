// Stand-in for UniRx's MainThreadDispatcher micro coroutines: per-frame work run on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// Runs each registered tick once a frame, after the MonoBehaviours' Update (EngineLoop.OnUpdate),
	/// until it returns false or is disposed. A tick added during a frame first runs in the next one's
	/// pass; a tick that throws is logged and dropped. EngineLoop.Reset drops every tick.
	/// </summary>
	internal static class FrameClock
	{
		private static readonly List<Entry> entries = new List<Entry>();

		static FrameClock()
		{
			EngineLoop.OnUpdate += Tick;
			EngineLoop.OnReset += () =>
			{
				entries.ForEach(e => e.Dispose());
				entries.Clear();
			};
		}

		public static IDisposable Every(Func<bool> tick)
		{
			Entry e = new Entry(tick);
			entries.Add(e);
			return e;
		}

		private static void Tick()
		{
			foreach (Entry e in entries.ToArray())
			{
				if (e.Done)
				{
					continue;
				}
				try
				{
					if (!e.Run())
					{
						e.Dispose();
					}
				}
				catch (Exception ex)
				{
					e.Dispose();
					Debug.LogException(ex);
				}
			}
			entries.RemoveAll(e => e.Done);
		}

		private sealed class Entry : IDisposable
		{
			private Func<bool> tick;

			public Entry(Func<bool> tick)
			{
				this.tick = tick;
			}

			public bool Done
			{
				get { return tick == null; }
			}

			public bool Run()
			{
				return tick();
			}

			public void Dispose()
			{
				tick = null;
			}
		}
	}
}
