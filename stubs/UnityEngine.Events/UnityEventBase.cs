// Stand-in for UnityEngine.Events.UnityEventBase: the listener list of a UnityEvent (a listener added or
// removed while the event is raised takes effect from the next raise), and the persistent calls a scene
// or prefab file keeps with it (target object and method name, copied with the object and raised first).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> listeners = new List<Delegate>();

		/// <summary>A call kept with the event as a scene or prefab file keeps it: the target object and the name of its method.</summary>
		[Serializable]
		private class PersistentCall
		{
			public Object target;
			public string methodName;
		}

		[SerializeField]
		private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal void AddPersistentCall(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		/// <summary>Raises the persistent calls whose target still stands, each with the event's arguments.</summary>
		protected void InvokePersistent(Type action, params object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target != null)
				{
					try
					{
						Delegate.CreateDelegate(action, call.target, call.methodName).DynamicInvoke(args);
					}
					catch (System.Reflection.TargetInvocationException e)
					{
						// The listener's own exception, as a direct call would throw it.
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
		}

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
	}
}
