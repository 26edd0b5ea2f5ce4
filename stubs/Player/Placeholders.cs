// Stand-in for what a Unity scene or prefab file holds: the serialized fields the scene list left
// empty get blank placeholder objects, as the editor would have had them wired.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Fills the empty serialized fields of the game's components: a Component or GameObject field
	/// gets a child object named after the field (carrying a component of the field's type), a
	/// prefab field a prefab of its own, a Sprite field a blank sprite (missing art), a data asset field a blank one; an empty array or
	/// list of such objects gets one blank element (of sprites ten, a set of digits), other null arrays
	/// and lists become empty, null strings "", null serializable classes default ones. The game's components on the new objects are filled in turn.
	/// </summary>
	public static class Placeholders
	{
		const int MaxDepth = 4;

		/// <summary>Fields ("Type.field") holding a prefab rather than a scene object, beside those named "...prefab"/"...Pref"/"...Base".</summary>
		public static readonly HashSet<string> PrefabFields = new HashSet<string>();

		/// <summary>Element counts ("Type.field") of arrays and lists a scene holds at a fixed size, beside the default one.</summary>
		public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>();

		/// <summary>Element names ("Type.field") of arrays and lists a scene holds one named object each of (a button per tab).</summary>
		public static readonly Dictionary<string, string[]> ArrayNames = new Dictionary<string, string[]>();

		/// <summary>Components ("Type.field") a field's objects carry beside its type (an Animator on a button animated by its state).</summary>
		public static readonly Dictionary<string, Type[]> ExtraComponents = new Dictionary<string, Type[]>();

		/// <summary>What an object of the type holds beside its fields, as its prefab was made (child objects, components found by lookup).</summary>
		public static readonly Dictionary<Type, Action<Component>> Parts = new Dictionary<Type, Action<Component>>();

		/// <summary>Values ("Type.field") of plain fields a scene sets, such as a count of slots.</summary>
		public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		/// <summary>Fills the game's components on root and below.</summary>
		public static void Fill(GameObject root)
		{
			foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Fill(c, 0);
			}
		}

		/// <summary>The serialized fields of the type and its bases (public, or private with [SerializeField]).</summary>
		public static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
					{
						yield return f;
					}
				}
			}
		}

		static bool IsGameType(Type t)
		{
			return t.Assembly != typeof(GameObject).Assembly;
		}

		static void Fill(Component c, int depth)
		{
			if (!IsGameType(c.GetType()))
			{
				return;
			}
			Fill(c, c, depth);
		}

		/// <summary>The fields of the component or of a serializable class it holds (whose objects hang under the component).</summary>
		static void Fill(Component c, object target, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				object value = f.GetValue(target);
				Type t = f.FieldType;
				object set;
				if (Values.TryGetValue(f.DeclaringType.Name + "." + f.Name, out set))
				{
					f.SetValue(target, set);
				}
				else if (typeof(UnityEngine.Object).IsAssignableFrom(t))
				{
					if ((value as UnityEngine.Object) || depth >= MaxDepth)
					{
						continue;
					}
					UnityEngine.Object made = Make(c, f, f.Name, t, depth);
					if (made != null)
					{
						f.SetValue(target, made);
					}
				}
				else if (ElementType(t) != null && (value == null || ((IList)value).Count == 0) && depth < MaxDepth)
				{
					f.SetValue(target, Blanks(c, f, depth));
				}
				else if (value == null)
				{
					f.SetValue(target, EmptyValue(t));
				}
				value = f.GetValue(target);
				if (value != null && t.Assembly == c.GetType().Assembly && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && depth < MaxDepth)
				{
					Fill(c, value, depth);
				}
			}
		}

		static UnityEngine.Object Make(Component c, FieldInfo f, string name, Type t, int depth)
		{
			if (t == typeof(Sprite))
			{
				Sprite sprite = Sprite.Create(null, new Rect(0f, 0f, 0f, 0f), Vector2.zero);
				sprite.name = name;
				return sprite;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
			{
				ScriptableObject data = ScriptableObject.CreateInstance(t);
				data.name = name;
				return data;
			}
			UnityEngine.Object made = IsPrefabField(c.GetType(), f) ? MakePrefab(name, t, depth) : MakeChild(c.transform, name, t, depth);
			Type[] extra;
			if (made is Component && ExtraComponents.TryGetValue(f.DeclaringType.Name + "." + f.Name, out extra))
			{
				foreach (Type e in extra)
				{
					((Component)made).gameObject.AddComponent(e);
				}
			}
			return made;
		}

		/// <summary>The Unity object type of an array's or a list's elements; null for other types.</summary>
		static Type ElementType(Type t)
		{
			Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			return e != null && typeof(UnityEngine.Object).IsAssignableFrom(e) ? e : null;
		}

		/// <summary>An array or list of blank elements named after the field: ten sprites (a set of digits), else one.</summary>
		static object Blanks(Component c, FieldInfo f, int depth)
		{
			Type e = ElementType(f.FieldType);
			string key = f.DeclaringType.Name + "." + f.Name;
			string[] names;
			int count;
			if (ArrayNames.TryGetValue(key, out names))
			{
				count = names.Length;
			}
			else if (!ArraySizes.TryGetValue(key, out count))
			{
				count = e == typeof(Sprite) ? 10 : 1;
			}
			List<object> made = new List<object>();
			for (int i = 0; i < count; i++)
			{
				UnityEngine.Object o = Make(c, f, names != null ? names[i] : f.Name + i, e, depth);
				if (o == null)
				{
					return EmptyValue(f.FieldType);
				}
				made.Add(o);
			}
			IList list = f.FieldType.IsArray ? Array.CreateInstance(e, count) : (IList)Activator.CreateInstance(f.FieldType);
			for (int i = 0; i < count; i++)
			{
				if (f.FieldType.IsArray)
				{
					list[i] = made[i];
				}
				else
				{
					list.Add(made[i]);
				}
			}
			return list;
		}

		static bool IsPrefabField(Type owner, FieldInfo f)
		{
			string n = f.Name.ToLowerInvariant();
			return n.Contains("prefab") || n.EndsWith("pref") || n.EndsWith("base") || PrefabFields.Contains(owner.Name + "." + f.Name) || PrefabFields.Contains(f.DeclaringType.Name + "." + f.Name);
		}

		/// <summary>An empty value of a plain serialized type; null for types Unity does not serialize.</summary>
		static object EmptyValue(Type t)
		{
			if (t == typeof(string))
			{
				return string.Empty;
			}
			if (t.IsArray)
			{
				return Array.CreateInstance(t.GetElementType(), 0);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(t);
			}
			if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
			{
				return Activator.CreateInstance(t);
			}
			return null;
		}

		/// <summary>
		/// A child object named after the field, with a component of the field's type (the object
		/// itself for GameObject); laid out by a RectTransform under one, or for a UI component.
		/// </summary>
		public static UnityEngine.Object MakeChild(Transform parent, string name, Type type, int depth = 0)
		{
			if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract))
			{
				return null;
			}
			bool ui = parent is RectTransform || type.Namespace == typeof(UnityEngine.UI.Graphic).Namespace;
			GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			go.transform.SetParent(parent, false);
			return Attach(go, type, depth);
		}

		/// <summary>A prefab (built inactive, so nothing wakes) holding a component of the type.</summary>
		public static UnityEngine.Object MakePrefab(string name, Type type, int depth = 0)
		{
			if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract))
			{
				return null;
			}
			GameObject go = new GameObject(name);
			go.SetActive(false);
			UnityEngine.Object made = Attach(go, type, depth);
			EngineLoop.MakePrefab(go);
			return made;
		}

		static UnityEngine.Object Attach(GameObject go, Type type, int depth)
		{
			if (type == typeof(GameObject))
			{
				return go;
			}
			Component c = typeof(Transform).IsAssignableFrom(type) ? go.AddComponent(type) ?? go.transform : go.AddComponent(type);
			if (c is UnityEngine.UI.Selectable)
			{
				// A button or toggle made in the editor comes with its Image as the target graphic.
				((UnityEngine.UI.Selectable)c).targetGraphic = go.AddComponent<UnityEngine.UI.Image>();
			}
			if (c is SkinnedMeshRenderer)
			{
				// An imported skinned mesh comes with its bones: here the one root bone.
				((SkinnedMeshRenderer)c).bones = new[] { go.transform };
			}
			Action<Component> parts;
			if (Parts.TryGetValue(type, out parts))
			{
				parts(c);
			}
			Fill(c, depth + 1);
			return c;
		}

		/// <summary>Sets a (possibly private) serialized field by name.</summary>
		public static void Set(object target, string field, object value)
		{
			FieldInfo f = SerializedFields(target.GetType()).First(x => x.Name == field);
			f.SetValue(target, value);
		}
	}
}
