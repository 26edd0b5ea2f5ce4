// Stand-in for UnityEngine.Object: Unity's null semantics for destroyed objects, Instantiate, Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceId;
		private readonly int instanceId = ++nextInstanceId;
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName ?? string.Empty; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, false, Tuple.Create(position, rotation));
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		/// <summary>Destroys the object at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
			{
				EngineLoop.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (obj)
			{
				EngineLoop.DestroyNow(obj);
			}
		}

		/// <summary>Moves the object's root into the scene that survives scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go)
			{
				go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyOnLoadName;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		/// <summary>Active scene objects and their components of the given type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}
	}
}
