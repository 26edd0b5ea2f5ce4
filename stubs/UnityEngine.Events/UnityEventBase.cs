// Stand-in for UnityEngine.Events.UnityEventBase: the listener list of a UnityEvent (runtime listeners only;
// a listener added or removed while the event is raised takes effect from the next raise).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> listeners = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			if (call != null)
			{
				listeners.Add(call);
			}
		}

		protected void RemoveCall(Delegate call)
		{
			int index = listeners.LastIndexOf(call);
			if (index >= 0)
			{
				listeners.RemoveAt(index);
			}
		}

		protected Delegate[] Calls()
		{
			return listeners.ToArray();
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public int GetPersistentEventCount()
		{
			return 0;
		}
	}
}
