// Stand-in for the Unity player's message calls: Awake, Start, Update... found by name at any access level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class LifeCycle
	{
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>The parameterless instance method of that name, in the type or its bases, any access level.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (cache.TryGetValue(key, out m))
			{
				return m;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					break;
				}
			}
			cache[key] = m;
			return m;
		}

		/// <summary>Calls the message if the object has it; an exception is logged, as Unity does.</summary>
		internal static object Call(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		/// <summary>Start; an IEnumerator Start runs as a coroutine.</summary>
		internal static void RunStart(MonoBehaviour b)
		{
			IEnumerator routine = Call(b, "Start") as IEnumerator;
			if (routine != null)
			{
				b.StartCoroutine(routine);
			}
		}
	}
}
