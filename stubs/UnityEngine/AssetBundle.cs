// Stand-in for UnityEngine.AssetBundle, AssetBundleManifest and Hash128: a bundle is a folder of data assets; art that does not ship is blank.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Assets are read from the bundle's folder by the Resources rules (JSON data, text files); an
	/// art asset that is not there is blank (see BlankArt), a data asset that is not there is null.
	/// </summary>
	public class AssetBundle : Object
	{
		private readonly string folder;

		private AssetBundle(string folder)
		{
			this.folder = folder;
		}

		/// <summary>Opens a bundle folder; a bundle whose folder does not ship holds only blank art.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			return new AssetBundle(path) { name = Path.GetFileName(path) };
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		public Object LoadAsset(string name, Type type)
		{
			if (!this)
			{
				return null;
			}
			Object asset = Resources.LoadFile(Path.Combine(folder, name), type) ?? BlankArt.Create(type);
			if (asset != null)
			{
				// A bundle's asset carries its asset name, blank art too.
				asset.name = name;
			}
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}

	/// <summary>Read from its JSON asset: bundles[] = {name, hash, dependencies[]}.</summary>
	public class AssetBundleManifest : Object
	{
		[Serializable]
		private class Entry
		{
			public string name;
			public string hash;
			public string[] dependencies;
		}

		[SerializeField]
		private Entry[] bundles = new Entry[0];

		private Entry Find(string assetBundleName)
		{
			return Array.Find(bundles, e => e.name == assetBundleName);
		}

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Entry e = Find(assetBundleName);
			return e == null ? new Hash128() : Hash128.Parse(e.hash);
		}

		public string[] GetDirectDependencies(string assetBundleName)
		{
			Entry e = Find(assetBundleName);
			return e == null || e.dependencies == null ? new string[0] : e.dependencies;
		}
	}

	public struct Hash128
	{
		private string text;

		public static Hash128 Parse(string hashString)
		{
			return new Hash128 { text = hashString };
		}

		public override string ToString()
		{
			return text ?? "00000000000000000000000000000000";
		}
	}
}
