// Stand-in for the Unity player's frame loop: one deterministic world, stepped frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Runs the frames: pending scene loads, Start, Update, coroutines, LateUpdate, end-of-frame
	/// coroutines, then the deferred Destroy calls. Time advances by a fixed step each frame.
	/// </summary>
	public static class EngineLoop
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<MonoBehaviour> pendingActivation = new List<MonoBehaviour>();
		private static int suspendDepth;

		/// <summary>Raised once a frame after the MonoBehaviours' Update.</summary>
		public static event Action OnUpdate;

		/// <summary>Raised once a frame after the MonoBehaviours' LateUpdate.</summary>
		public static event Action OnLateUpdate;

		/// <summary>Raised by Reset so other stand-ins can clear their static state.</summary>
		public static event Action OnReset;

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.Advance();
			SceneManager.ProcessPending();
			RunStarts();
			foreach (MonoBehaviour b in Snapshot())
			{
				if (b.started && b.isActiveAndEnabled)
				{
					LifeCycle.Call(b, "Update");
				}
			}
			Raise(OnUpdate);
			Coroutines.Resume(false);
			foreach (MonoBehaviour b in Snapshot())
			{
				if (b.started && b.isActiveAndEnabled)
				{
					LifeCycle.Call(b, "LateUpdate");
				}
			}
			Raise(OnLateUpdate);
			Coroutines.Resume(true);
			ProcessDestroys();
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		/// <summary>Steps until done() holds, at most maxFrames frames; tells whether it held.</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done())
				{
					return true;
				}
				Step();
			}
			return done();
		}

		/// <summary>Destroys every object (with OnDisable/OnDestroy) and clears the engine state.</summary>
		public static void Reset()
		{
			suspendDepth = 0;
			pendingActivation.Clear();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			pendingDestroys.Clear();
			Coroutines.Clear();
			Time.Reset();
			SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Input.Reset();
			Application.Reset();
			Raise(OnReset);
		}

		/// <summary>
		/// Makes a GameObject hierarchy a prefab asset: it leaves the scene, runs no life cycle,
		/// is not found by Find/FindObjectOfType and survives scene loads. Its clones are ordinary
		/// scene objects. Build it inactive (SetActive(false) before adding components) so that
		/// nothing wakes; the root's activeSelf becomes the given value without callbacks.
		/// </summary>
		public static void MakePrefab(GameObject root, bool active = true)
		{
			MarkAsset(root);
			root.activeSelfValue = active;
		}

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			foreach (Transform c in go.transform.children)
			{
				MarkAsset(c.gameObject);
			}
		}

		private static void Raise(Action a)
		{
			if (a == null)
			{
				return;
			}
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static MonoBehaviour[] Snapshot()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.ToArray();
		}

		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in Snapshot())
				{
					if (!b.started && b.awoken && b.isActiveAndEnabled)
					{
						b.started = true;
						any = true;
						LifeCycle.RunStart(b);
					}
				}
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		/// <summary>Live scene objects (not prefab assets, not destroyed), in creation order.</summary>
		internal static IEnumerable<GameObject> AllObjects()
		{
			return objects.Where(o => !o.destroyed && !o.isAsset).ToArray();
		}

		internal static void SuspendActivation()
		{
			suspendDepth++;
		}

		internal static void ResumeActivation()
		{
			if (--suspendDepth > 0)
			{
				return;
			}
			suspendDepth = 0;
			MonoBehaviour[] list = pendingActivation.ToArray();
			pendingActivation.Clear();
			foreach (MonoBehaviour b in list)
			{
				if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy)
				{
					Wake(b);
				}
			}
		}

		/// <summary>Registers a new component; wakes it if its object is active.</summary>
		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
			{
				return;
			}
			behaviours.Add(b);
			if (c.gameObject.activeInHierarchy)
			{
				Wake(b);
			}
		}

		/// <summary>Registers a cloned component without waking it.</summary>
		internal static void ComponentCloned(Component c)
		{
			if (c is MonoBehaviour)
			{
				behaviours.Add((MonoBehaviour)c);
			}
		}

		/// <summary>Awake (once) and OnEnable if enabled; queued while a scene is being built.</summary>
		private static void Wake(MonoBehaviour b)
		{
			if (!b.awoken && suspendDepth > 0)
			{
				if (!pendingActivation.Contains(b))
				{
					pendingActivation.Add(b);
				}
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				LifeCycle.Call(b, "Awake");
			}
			if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				LifeCycle.Call(b, "OnEnable");
			}
		}

		/// <summary>Runs OnEnable/OnDisable through the objects under go whose activeInHierarchy changed.</summary>
		internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
		{
			if (go.activeInHierarchy != nowActive || go.destroyed)
			{
				return;
			}
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (b.destroyed)
				{
					continue;
				}
				if (nowActive)
				{
					Wake(b);
				}
				else
				{
					Coroutines.StopAll(b);
					if (b.awoken && b.enabledValue)
					{
						LifeCycle.Call(b, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					HierarchyActiveChanged(child.gameObject, nowActive);
				}
			}
		}

		internal static void EnabledChanged(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken || b.gameObject == null || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			LifeCycle.Call(b, b.enabledValue ? "OnEnable" : "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void ProcessDestroys()
		{
			List<KeyValuePair<Object, float>> due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
			pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due)
			{
				if (p.Key)
				{
					DestroyNow(p.Key);
				}
			}
		}

		/// <summary>Destroys an object now: OnDisable, OnDestroy (children too), then it compares equal to null.</summary>
		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					go.activeSelfValue = false;
					HierarchyActiveChanged(go, false);
					go.activeSelfValue = true;
				}
				DestroyTree(go);
				if (go.transform.parentTransform != null)
				{
					go.transform.parentTransform.children.Remove(go.transform);
					go.transform.parentTransform = null;
				}
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					return;
				}
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
				{
					Coroutines.StopAll(b);
					if (b.awoken && b.enabledValue && b.gameObject.activeInHierarchy)
					{
						LifeCycle.Call(b, "OnDisable");
					}
					if (b.awoken)
					{
						LifeCycle.Call(b, "OnDestroy");
					}
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				Coroutines.StopAll(b);
				if (b.awoken && !b.destroyed)
				{
					LifeCycle.Call(b, "OnDestroy");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}
	}
}
