// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes are built by a builder the player or tests supply.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// LoadScene and LoadSceneAsync take effect at the start of the next frame (as in Unity, not at
	/// once): a single load destroys the root objects not kept by DontDestroyOnLoad, then
	/// SceneBuilder(name) creates the scene's objects; their Awake/OnEnable run after the builder
	/// returns, Start in the frame.
	/// </summary>
	public static class SceneManager
	{
		internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";

		private static readonly List<string> loadedScenes = new List<string>();
		private static readonly List<Tuple<string, LoadSceneMode, AsyncOperation>> pending = new List<Tuple<string, LoadSceneMode, AsyncOperation>>();
		private static string activeScene = "";
		private static string buildingScene;

		/// <summary>Creates the root objects of the named scene (set by the player or tests).</summary>
		public static Action<string> SceneBuilder { get; set; }

		internal static string SceneForNewObjects
		{
			get { return buildingScene ?? activeScene; }
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			pending.Add(Tuple.Create(sceneName, mode, (AsyncOperation)null));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			pending.Add(Tuple.Create(sceneName, mode, op));
			return op;
		}

		/// <summary>Destroys the scene's root objects at once; false if it is not loaded.</summary>
		public static bool UnloadScene(string sceneName)
		{
			if (!loadedScenes.Remove(sceneName))
			{
				return false;
			}
			foreach (GameObject go in new Scene(sceneName).GetRootGameObjects())
			{
				EngineLoop.DestroyNow(go);
			}
			return true;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(activeScene);
		}

		/// <summary>The loaded scene of that name; an invalid scene if none.</summary>
		public static Scene GetSceneByName(string name)
		{
			return loadedScenes.Contains(name) ? new Scene(name) : new Scene(null);
		}

		internal static void ProcessPending()
		{
			var loads = pending.ToArray();
			pending.Clear();
			foreach (var load in loads)
			{
				Load(load.Item1, load.Item2);
				if (load.Item3 != null)
				{
					load.Item3.done = true;
				}
			}
		}

		private static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineLoop.AllObjects().Where(o => o.transform.parent == null && o.sceneName != DontDestroyOnLoadName))
				{
					EngineLoop.DestroyNow(go);
				}
				loadedScenes.Clear();
				activeScene = name;
			}
			loadedScenes.Add(name);
			buildingScene = name;
			EngineLoop.SuspendActivation();
			try
			{
				if (SceneBuilder != null)
				{
					SceneBuilder(name);
				}
			}
			finally
			{
				buildingScene = null;
				EngineLoop.ResumeActivation();
			}
		}

		internal static void Reset()
		{
			loadedScenes.Clear();
			pending.Clear();
			activeScene = "";
			buildingScene = null;
			SceneBuilder = null;
		}
	}

	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	/// <summary>Stand-in for UnityEngine.SceneManagement.Scene: a loaded scene, known by name.</summary>
	public struct Scene
	{
		private readonly string sceneName;

		internal Scene(string name)
		{
			sceneName = name;
		}

		public string name
		{
			get { return sceneName; }
		}

		/// <summary>The scene's root objects, in creation order.</summary>
		public GameObject[] GetRootGameObjects()
		{
			string n = sceneName;
			return EngineLoop.AllObjects().Where(o => o.transform.parent == null && o.sceneName == n).ToArray();
		}
	}
}
