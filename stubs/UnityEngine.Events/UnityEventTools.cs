// Stand-in for UnityEditor.Events.UnityEventTools: the editor's wiring of an event to an object's method,
// kept with the event as a scene or prefab file keeps it (so a copy of the object calls its own copy).
using UnityEngine;
using UnityEngine.Events;

namespace UnityEditor.Events
{
	public static class UnityEventTools
	{
		/// <summary>Adds a persistent call of the method to the event; the method's target must be a Unity object.</summary>
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
		{
			unityEvent.AddPersistentCall((Object)call.Target, call.Method.Name);
		}

		/// <summary>Adds a persistent call of the method to the event, raised with the event's argument.</summary>
		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
		{
			unityEvent.AddPersistentCall((Object)call.Target, call.Method.Name);
		}
	}
}
