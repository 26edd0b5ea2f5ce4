// Stand-in for UnityEngine.ScriptableObject: data assets created with CreateInstance or loaded by Resources.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = Construct(type);
			so.Enable();
			return so;
		}

		internal static ScriptableObject Construct(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}

		/// <summary>Awake and OnEnable, as on creation or load.</summary>
		internal void Enable()
		{
			LifeCycle.Call(this, "Awake");
			LifeCycle.Call(this, "OnEnable");
		}
	}
}
