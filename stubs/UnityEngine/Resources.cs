// Stand-in for UnityEngine.Resources: data assets from the Resources folder beside the program, prefabs registered by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Load&lt;T&gt;(path): an asset registered under the path (a prefab's component when T is a
	/// component type); else a ScriptableObject from Resources/&lt;path&gt;.json (its serialized
	/// fields, JsonUtility rules; an Object field holds the Resources path of the asset it refers
	/// to, and "m_Script" may name the class); else a TextAsset from a .txt, .json, .bytes, .csv or .xml file;
	/// else null. Loaded assets are kept, so loading again gives the same object.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
		private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> loading = new Dictionary<string, Object>();
		private static string rootPath;

		/// <summary>The folder holding the data assets; by default Resources beside the program. Settable.</summary>
		public static string RootPath
		{
			get { return rootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { rootPath = value; loaded.Clear(); }
		}

		/// <summary>Supplies an asset under a path; a GameObject becomes a prefab (see EngineLoop.MakePrefab).</summary>
		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null && !go.isAsset)
			{
				EngineLoop.MakePrefab(go, go.activeSelf);
			}
			registered[path] = asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset) && asset)
			{
				if (type.IsInstanceOfType(asset))
				{
					return asset;
				}
				if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
				{
					return ((GameObject)asset).GetComponent(type);
				}
			}
			string key = path;
			if (loaded.TryGetValue(key, out asset) && asset && type.IsInstanceOfType(asset))
			{
				return asset;
			}
			asset = LoadFile(Path.Combine(RootPath, path), type);
			if (asset != null)
			{
				loaded[key] = asset;
			}
			return asset;
		}

		/// <summary>A data asset from file.json (a non-component type's serialized fields) or a TextAsset from a text file.</summary>
		internal static Object LoadFile(string file, Type type)
		{
			string name = Path.GetFileName(file);
			Object pending;
			if (loading.TryGetValue(file, out pending))
			{
				return type.IsInstanceOfType(pending) ? pending : null;
			}
			bool data = type != typeof(Object) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(TextAsset);
			if (data && File.Exists(file + ".json"))
			{
				string json = File.ReadAllText(file + ".json");
				Type concrete = ScriptType(json, type);
				if (concrete == null)
				{
					return null;
				}
				ScriptableObject so = typeof(ScriptableObject).IsAssignableFrom(concrete) ? ScriptableObject.Construct(concrete) : null;
				Object asset = so ?? (Object)Activator.CreateInstance(concrete, true);
				asset.name = name;
				loading[file] = asset;
				try
				{
					JsonUtility.FromJsonOverwriteAsset(json, asset);
				}
				finally
				{
					loading.Remove(file);
				}
				if (so != null)
				{
					so.Enable();
				}
				return asset;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string found = TextExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
				if (found != null)
				{
					return new TextAsset(File.ReadAllBytes(found)) { name = name };
				}
			}
			return null;
		}

		/// <summary>
		/// The class to create: the one named by a top-level "m_Script" member (as Unity's asset
		/// files name their script) when it fits the asked type, else the asked type if concrete.
		/// </summary>
		private static Type ScriptType(string json, Type type)
		{
			JToken script = JObject.Parse(json)["m_Script"];
			if (script != null)
			{
				Type named = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)script)).FirstOrDefault(t => t != null);
				if (named != null && type.IsAssignableFrom(named) && !named.IsAbstract)
				{
					return named;
				}
			}
			return type.IsAbstract || type == typeof(ScriptableObject) ? null : type;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> result = registered.Where(p => p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")).Select(p => p.Value).OfType<T>().ToList();
			string dir = Path.Combine(RootPath, path);
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					T asset = Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'));
					if (asset != null && !result.Contains(asset))
					{
						result.Add(asset);
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>Loads at once; the request is done when returned.</summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest request = new ResourceRequest();
			request.loaded = Load<T>(path);
			request.done = true;
			return request;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		internal static void Reset()
		{
			foreach (Object asset in registered.Values)
			{
				if (asset is GameObject && asset)
				{
					EngineLoop.DestroyNow(asset);
				}
			}
			registered.Clear();
			loaded.Clear();
		}
	}
}
