// Stand-in for Unity's Instantiate: a copy of the whole hierarchy with inner references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Clones objects as Unity's Instantiate does: every GameObject and component under the root,
	/// the components' fields copied (arrays, lists and [Serializable] values copied deeply,
	/// other reference types left as the new object's own), references to objects inside the
	/// hierarchy pointed at their clones; then Awake/OnEnable run on the active clones.
	/// </summary>
	internal static class Cloner
	{
		private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> pose)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				Object copy = (Object)New(original.GetType());
				CopyFields(original, copy, typeof(Object), map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(source, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, StopType(pair.Key.GetType()), map);
				}
			}
			root.name = source.name + "(Clone)";
			if (parent != null && parent.gameObject.isAsset)
			{
				parent = null;
			}
			if (worldPositionStays || pose != null)
			{
				root.transform.position = source.transform.position;
				root.transform.rotation = source.transform.rotation;
			}
			if (parent != null)
			{
				root.transform.SetParent(parent, worldPositionStays);
			}
			if (pose != null)
			{
				root.transform.position = pose.Item1;
				root.transform.rotation = pose.Item2;
			}
			if (root.activeInHierarchy)
			{
				EngineLoop.HierarchyActiveChanged(root, true);
			}
			return (Object)map[original];
		}

		private static Type StopType(Type t)
		{
			if (typeof(MonoBehaviour).IsAssignableFrom(t))
			{
				return typeof(MonoBehaviour);
			}
			return typeof(Behaviour).IsAssignableFrom(t) ? typeof(Behaviour) : typeof(Component);
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.activeSelfValue = source.activeSelfValue;
			go.layer = source.layer;
			go.tag = source.tag;
			go.transform.CopyFrom(source.transform);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = (Component)New(c.GetType());
				if (c is Behaviour)
				{
					((Behaviour)copy).enabledValue = ((Behaviour)c).enabledValue;
				}
				go.AttachRaw(copy);
				EngineLoop.ComponentCloned(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentTransform = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		private static object New(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		/// <summary>Copies the instance fields declared below stopType.</summary>
		private static void CopyFields(object source, object target, Type stopType, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = source.GetType(); t != null && t != stopType && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (f.IsInitOnly || !IsSerializable(f.FieldType))
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.FieldType, f.GetValue(source), map, depth));
				}
			}
		}

		private static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
			{
				return false;
			}
			return t.IsValueType || (t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(object) && !t.FullName.StartsWith("System."));
		}

		private static object CopyValue(Type type, object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || type.IsPrimitive || type.IsEnum)
			{
				return value;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (depth > 10)
			{
				return null;
			}
			Array array = value as Array;
			if (array != null)
			{
				Type e = type.GetElementType();
				Array copy = Array.CreateInstance(e, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(e, array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && type.IsGenericType)
			{
				Type e = type.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					copy.Add(CopyValue(e, item, map, depth + 1));
				}
				return copy;
			}
			if (type.IsValueType && (type.Namespace == "UnityEngine" || type.IsPrimitive))
			{
				return value;
			}
			object result = type.IsValueType ? value : New(value.GetType());
			CopyFields(value, result, typeof(object), map, depth + 1);
			return result;
		}
	}
}
