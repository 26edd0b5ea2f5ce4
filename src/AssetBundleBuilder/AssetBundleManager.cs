using System.Collections.Generic;
using UnityEngine;

namespace AssetBundleBuilder
{
	/// <summary>
	/// Keeps the manifest and the bundles that are open, by bundle name.
	/// </summary>
	public static class AssetBundleManager
	{
		static readonly Dictionary<string, LoadedAssetBundle> loadingAssetList = new Dictionary<string, LoadedAssetBundle>();

		public static AssetBundleManifest AssetBundleManifestObject { get; set; }

		/// <summary>
		/// Cache version of the manifest bundle.
		/// </summary>
		public static int ManifestVersion { get; set; }

		public static Dictionary<string, LoadedAssetBundle> LoadingAssetList
		{
			get { return loadingAssetList; }
		}

		/// <summary>
		/// Closes the bundle; assets already taken from it stay usable.
		/// </summary>
		public static void UnloadAssetBundle(string assetBundleName)
		{
			LoadedAssetBundle loaded;
			if (loadingAssetList.TryGetValue(assetBundleName, out loaded)) {
				if (loaded.AssetBundle != null) {
					loaded.AssetBundle.Unload(false);
				}
				loadingAssetList.Remove(assetBundleName);
			}
		}
	}
}
