// Stand-in for UnityEngine.GameObject: components, activation with OnEnable/OnDisable, lookup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal string sceneName;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			base.name = name;
			sceneName = SceneManagement.SceneManager.SceneForNewObjects;
			bool rect = components.Any(t => t == typeof(RectTransform));
			transformComponent = rect ? new RectTransform() : new Transform();
			AttachRaw(transformComponent);
			EngineLoop.Register(this);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t))
				{
					AddComponent(t);
				}
			}
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted as a tag. Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed || !activeSelfValue)
				{
					return false;
				}
				Transform p = transformComponent.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Activates or deactivates the object; OnEnable/OnDisable run on the objects whose state changes.</summary>
		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if (wasActive != activeInHierarchy)
			{
				EngineLoop.HierarchyActiveChanged(this, !wasActive);
			}
		}

		internal void AttachRaw(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform))
				{
					RectTransform rt = new RectTransform();
					rt.owner = this;
					rt.CopyFrom(transformComponent);
					transformComponent.ReplaceWith(rt);
					components[components.IndexOf(transformComponent)] = rt;
					transformComponent = rt;
					return rt;
				}
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachRaw(c);
			EngineLoop.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		/// <summary>Components of this object and its descendants, depth first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			CollectInChildren(this, includeInactive, result);
			return result.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
			{
				return;
			}
			if (!includeInactive && go.isAsset && !go.activeSelf)
			{
				return;
			}
			result.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transformComponent.children.ToArray())
			{
				CollectInChildren(child.gameObject, includeInactive, result);
			}
		}

		/// <summary>Finds an active object by name, or by a path "Root/Child".</summary>
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == parts[i];
				}
				if (match && (!rooted || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unlike Unity, no mesh, renderer or collider is added, so the object has only a
			// Transform.
			return new GameObject(type.ToString());
		}
	}
}
