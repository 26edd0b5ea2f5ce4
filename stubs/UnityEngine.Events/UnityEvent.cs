// Stand-in for UnityEngine.Events.UnityEvent and its generic forms: listeners really fire on Invoke.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			InvokePersistent(typeof(UnityAction));
			foreach (Delegate call in Calls())
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(typeof(UnityAction<T0>), arg0);
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
