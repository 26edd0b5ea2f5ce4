// Stand-in for what a Unity scene or prefab file holds: the serialized fields the scene list left
// empty get blank placeholder objects, as the editor would have had them wired.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Fills the empty serialized fields of the game's components: a Component or GameObject field
	/// gets a child object named after the field (carrying a component of the field's type); a field
	/// of a type the class requires ([RequireComponent]) the object's own component; a prefab field
	/// a prefab of its own (a template: a field whose object the code Instantiates, or one named
	/// "...prefab"/"...Pref(s)"/"...Base", or listed); a Sprite field a blank sprite (missing art),
	/// a data asset field a blank one. An empty array or list of such objects, or of the game's
	/// serializable classes and structs, gets one blank element (of sprites ten, a set of digits; or
	/// as many as listed), other null arrays and lists become empty, null strings "", null
	/// serializable classes default ones. The game's components on the new objects, and the
	/// serializable classes and structs, are filled in turn, to any depth; a type already being
	/// filled on the way there gets no further copy of itself (so a cycle ends).
	/// </summary>
	public static class Placeholders
	{
		/// <summary>Fields ("Type.field") holding a prefab rather than a scene object, beside the templates the code Instantiates and those named "...prefab"/"...Pref(s)"/"...Base".</summary>
		public static readonly HashSet<string> PrefabFields = new HashSet<string>();

		/// <summary>Element counts ("Type.field") of arrays and lists a scene holds at a fixed size, beside the default one.</summary>
		public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>();

		/// <summary>Element names ("Type.field") of arrays and lists a scene holds one named object each of (a button per tab).</summary>
		public static readonly Dictionary<string, string[]> ArrayNames = new Dictionary<string, string[]>();

		/// <summary>Components ("Type.field") a field's objects carry beside its type (an Animator on a button animated by its state; a row prefab's parts), filled in turn.</summary>
		public static readonly Dictionary<string, Type[]> ExtraComponents = new Dictionary<string, Type[]>();

		/// <summary>What an object of the type holds beside its fields, as its prefab was made (child objects, components found by lookup).</summary>
		public static readonly Dictionary<Type, Action<Component>> Parts = new Dictionary<Type, Action<Component>>();

		/// <summary>Values ("Type.field") of plain fields a scene or a data asset sets, such as a count of slots.</summary>
		public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		/// <summary>Fills the game's components on root and below.</summary>
		public static void Fill(GameObject root)
		{
			foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Fill(c, new HashSet<Type>());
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

		static void Fill(Component c, HashSet<Type> path)
		{
			if (!IsGameType(c.GetType()) || !path.Add(c.GetType()))
			{
				return;
			}
			Fill(c, c, path);
			path.Remove(c.GetType());
		}

		/// <summary>The fields of the component or of a serializable class it holds (whose objects hang under the component).</summary>
		static void Fill(Component c, object target, HashSet<Type> path)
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
					if ((value as UnityEngine.Object) || path.Contains(t))
					{
						continue;
					}
					bool own = target == c && Required(c.GetType(), t);
					UnityEngine.Object made = own ? c.GetComponent(t) : Make(c, f, f.Name, t, path) as UnityEngine.Object;
					if (own && made != null)
					{
						// The required component beside it is filled before the holder wakes and uses it.
						Fill((Component)made, path);
					}
					if (made != null)
					{
						f.SetValue(target, made);
					}
				}
				else if (ElementType(t) != null && (value == null || ((IList)value).Count == 0) && !path.Contains(ElementType(t)))
				{
					f.SetValue(target, Blanks(c, f, path));
				}
				else if (value == null)
				{
					f.SetValue(target, EmptyValue(t));
				}
				value = f.GetValue(target);
				if (value != null && IsSerializable(t) && path.Add(t))
				{
					Fill(c, value, path);
					path.Remove(t);
					f.SetValue(target, value);
				}
			}
		}

		/// <summary>A serializable class or struct of the game's own.</summary>
		static bool IsSerializable(Type t)
		{
			return t.Assembly == Game && (t.IsClass || (t.IsValueType && !t.IsEnum)) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(t);
		}

		/// <summary>The game's own code.</summary>
		static readonly Assembly Game = typeof(MenuTop).Assembly;

		/// <summary>Whether the class requires ([RequireComponent]) a component of the type on its object.</summary>
		static bool Required(Type owner, Type t)
		{
			return owner.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Any(r => new[] { r.m_Type0, r.m_Type1, r.m_Type2 }.Any(x => x != null && t.IsAssignableFrom(x)));
		}

		static object Make(Component c, FieldInfo f, string name, Type t, HashSet<Type> path)
		{
			if (IsSerializable(t))
			{
				if (t.IsAbstract || (t.IsClass && t.GetConstructor(Type.EmptyTypes) == null))
				{
					return null;
				}
				object blank = Activator.CreateInstance(t);
				if (path.Add(t))
				{
					Fill(c, blank, path);
					path.Remove(t);
				}
				return blank;
			}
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
				foreach (FieldInfo field in SerializedFields(t))
				{
					object set;
					if (Values.TryGetValue(field.DeclaringType.Name + "." + field.Name, out set))
					{
						field.SetValue(data, set);
					}
				}
				return data;
			}
			UnityEngine.Object made = IsPrefabField(c.GetType(), f) ? MakePrefab(name, t, path) : MakeChild(c.transform, name, t, path);
			Type[] extra;
			if (made != null && ExtraComponents.TryGetValue(f.DeclaringType.Name + "." + f.Name, out extra))
			{
				GameObject go = made as GameObject ?? ((Component)made).gameObject;
				foreach (Type e in extra)
				{
					Fill(go.AddComponent(e), path);
				}
			}
			return made;
		}

		/// <summary>The Unity object or serializable type of an array's or a list's elements; null for other types.</summary>
		static Type ElementType(Type t)
		{
			Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			return e != null && (typeof(UnityEngine.Object).IsAssignableFrom(e) || IsSerializable(e)) ? e : null;
		}

		/// <summary>An array or list of blank elements named after the field: ten sprites (a set of digits), else one.</summary>
		static object Blanks(Component c, FieldInfo f, HashSet<Type> path)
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
				object o = Make(c, f, names != null ? names[i] : f.Name + i, e, path);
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
			return n.Contains("prefab") || n.EndsWith("pref") || n.EndsWith("prefs") || n.EndsWith("base") || PrefabFields.Contains(owner.Name + "." + f.Name) || PrefabFields.Contains(f.DeclaringType.Name + "." + f.Name) || Templates(f.Module).Contains(f.MetadataToken);
		}

		static readonly Dictionary<Module, HashSet<int>> templates = new Dictionary<Module, HashSet<int>>();
		static OpCode[] oneByte, twoByte;

		/// <summary>
		/// The fields (metadata tokens) of the module whose objects its code Instantiates: a field loaded
		/// (perhaps through its gameObject, transform or a component of it) as the first argument of
		/// an Instantiate call. Such an object is a template, a prefab rather than a scene object.
		/// </summary>
		static HashSet<int> Templates(Module module)
		{
			HashSet<int> found;
			if (templates.TryGetValue(module, out found))
			{
				return found;
			}
			found = templates[module] = new HashSet<int>();
			if (oneByte == null)
			{
				oneByte = new OpCode[256];
				twoByte = new OpCode[256];
				foreach (FieldInfo op in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					OpCode code = (OpCode)op.GetValue(null);
					(code.Size == 1 ? oneByte : twoByte)[code.Value & 0xff] = code;
				}
			}
			foreach (Type type in module.GetTypes())
			{
				foreach (MethodBase m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Cast<MethodBase>().Concat(type.GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
				{
					byte[] il = m.GetMethodBody()?.GetILAsByteArray();
					if (il != null)
					{
						ScanTemplates(module, il, found, type.GetGenericArguments(), m.IsGenericMethod ? m.GetGenericArguments() : null);
					}
				}
			}
			return found;
		}

		static void ScanTemplates(Module module, byte[] il, HashSet<int> found, Type[] typeArgs, Type[] methodArgs)
		{
			List<KeyValuePair<OpCode, int>> code = new List<KeyValuePair<OpCode, int>>();
			for (int i = 0; i < il.Length;)
			{
				OpCode op = il[i] == 0xfe ? twoByte[il[++i]] : oneByte[il[i]];
				i++;
				int operand = op.OperandType == OperandType.InlineNone ? 0 : op.OperandType == OperandType.ShortInlineBrTarget || op.OperandType == OperandType.ShortInlineI || op.OperandType == OperandType.ShortInlineVar ? 1 : op.OperandType == OperandType.InlineVar ? 2 : op.OperandType == OperandType.InlineI8 || op.OperandType == OperandType.InlineR ? 8 : op.OperandType == OperandType.InlineSwitch ? 4 + 4 * BitConverter.ToInt32(il, i) : 4;
				code.Add(new KeyValuePair<OpCode, int>(op, operand == 4 ? BitConverter.ToInt32(il, i) : 0));
				i += operand;
			}
			for (int i = 0; i < code.Count; i++)
			{
				if (code[i].Key == OpCodes.Ldfld && IsInstantiated(module, code, i + 1, typeArgs, methodArgs))
				{
					try
					{
						found.Add(module.ResolveField(code[i].Value, typeArgs, methodArgs).MetadataToken);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>Whether the value loaded just before code[at] is the first argument of an Instantiate call that follows.</summary>
		static bool IsInstantiated(Module module, List<KeyValuePair<OpCode, int>> code, int at, Type[] typeArgs, Type[] methodArgs)
		{
			int above = 0;
			for (int i = at; i < code.Count && i < at + 8; i++)
			{
				OpCode op = code[i].Key;
				if (op == OpCodes.Call || op == OpCodes.Callvirt)
				{
					MethodBase m;
					try
					{
						m = module.ResolveMethod(code[i].Value, typeArgs, methodArgs);
					}
					catch (Exception)
					{
						return false;
					}
					int pops = m.GetParameters().Length + (m.IsStatic ? 0 : 1);
					if (m.Name == "Instantiate" && m.IsStatic)
					{
						return above == pops - 1;
					}
					bool returns = !(m is MethodInfo) || ((MethodInfo)m).ReturnType != typeof(void);
					if (above == 0 && pops == 1 && (m.Name == "get_gameObject" || m.Name == "get_transform" || m.Name == "GetComponent"))
					{
						continue;
					}
					if (pops > above)
					{
						return false;
					}
					above += (returns ? 1 : 0) - pops;
				}
				else if (op.StackBehaviourPop == StackBehaviour.Pop0 && op.StackBehaviourPush != StackBehaviour.Push0)
				{
					above++;
				}
				else if ((op == OpCodes.Ldfld && above > 0) || op == OpCodes.Castclass || op == OpCodes.Isinst)
				{
					continue;
				}
				else
				{
					return false;
				}
			}
			return false;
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
		public static UnityEngine.Object MakeChild(Transform parent, string name, Type type, HashSet<Type> path = null)
		{
			if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract))
			{
				return null;
			}
			bool ui = parent is RectTransform || type.Namespace == typeof(UnityEngine.UI.Graphic).Namespace;
			GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			go.transform.SetParent(parent, false);
			return Attach(go, type, path);
		}

		/// <summary>A prefab (built inactive, so nothing wakes) holding a component of the type.</summary>
		public static UnityEngine.Object MakePrefab(string name, Type type, HashSet<Type> path = null)
		{
			if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract))
			{
				return null;
			}
			GameObject go = new GameObject(name);
			go.SetActive(false);
			UnityEngine.Object made = Attach(go, type, path);
			EngineLoop.MakePrefab(go);
			return made;
		}

		static UnityEngine.Object Attach(GameObject go, Type type, HashSet<Type> path)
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
			if (c is UnityEngine.UI.ScrollRect)
			{
				// A scroll view made in the editor comes with its content, which holds the rows.
				((UnityEngine.UI.ScrollRect)c).content = (RectTransform)MakeChild(go.transform, "content", typeof(RectTransform));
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
			Fill(c, path ?? new HashSet<Type>());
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
