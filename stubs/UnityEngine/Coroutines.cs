// Stand-in for the Unity player's coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs coroutines: a yielded null (or any unknown value) waits a frame; WaitForSeconds counts
	/// engine time; WaitForEndOfFrame resumes after LateUpdate; a nested IEnumerator or Coroutine is
	/// waited for; AsyncOperation, CustomYieldInstruction and any object with a bool isDone or
	/// keepWaiting property are polled once a frame.
	/// </summary>
	internal static class Coroutines
	{
		private static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
		{
			Coroutine co = new Coroutine(owner, routine);
			co.parent = parent;
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Clear()
		{
			running.Clear();
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (ReferenceEquals(co.owner, owner))
				{
					Finish(co, false);
				}
			}
		}

		/// <summary>Resumes the coroutines whose wait is over (the end-of-frame ones when endOfFrame).</summary>
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done || co.endOfFrame != endOfFrame)
				{
					continue;
				}
				if (!endOfFrame && co.yieldFrame >= Time.frameCount)
				{
					continue;
				}
				if (IsWaiting(co))
				{
					continue;
				}
				Advance(co);
			}
		}

		private static bool IsWaiting(Coroutine co)
		{
			object w = co.waitFor;
			if (w == null)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time < co.resumeTime;
			}
			if (w is Coroutine)
			{
				return !((Coroutine)w).done;
			}
			if (w is CustomYieldInstruction)
			{
				return ((CustomYieldInstruction)w).keepWaiting;
			}
			PropertyInfo p = w.GetType().GetProperty("keepWaiting", BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.PropertyType == typeof(bool))
			{
				return (bool)p.GetValue(w);
			}
			p = w.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.PropertyType == typeof(bool))
			{
				return !(bool)p.GetValue(w);
			}
			return false;
		}

		/// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
		private static void Advance(Coroutine co)
		{
			if (co.done)
			{
				return;
			}
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.done)
			{
				return;
			}
			if (!more)
			{
				Finish(co, true);
				return;
			}
			object current = co.routine.Current;
			co.waitFor = current;
			co.endOfFrame = current is WaitForEndOfFrame;
			co.yieldFrame = Time.frameCount;
			if (current is WaitForSeconds)
			{
				co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			}
			else if (current is IEnumerator && !(current is CustomYieldInstruction))
			{
				co.child = Start(co.owner, (IEnumerator)current, co);
				co.waitFor = co.child;
			}
			else if (current is Coroutine)
			{
				Coroutine awaited = (Coroutine)current;
				if (!awaited.done)
				{
					awaited.parent = co;
				}
			}
		}

		private static void Finish(Coroutine co, bool completed)
		{
			if (co.done)
			{
				return;
			}
			co.done = true;
			running.Remove(co);
			if (co.child != null)
			{
				Finish(co.child, false);
			}
			Coroutine parent = co.parent;
			if (completed && parent != null && !parent.done && ReferenceEquals(parent.waitFor, co))
			{
				Advance(parent);
			}
		}
	}
}
