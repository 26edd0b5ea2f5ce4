/*
 * Caches the observable that initializes asset bundle loading, so later loads can wait on it.
 * Reset drops the loaded manifest object and the manifest bundle's loading entry, and clears the
 * cache so that the next Manifest access starts a fresh initialization.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using AssetBundleBuilder;

public static class AssetLoadExtention {
	static IObservable<Unit> manifest;

	public static IObservable<Unit> Manifest {
		get {
			// Initialize is called only while nothing is cached, so every caller shares one
			// observable until Reset sets it back to null.
			var m = manifest ?? ObservableAssetBundle.Initialize ();

			manifest = m;

			return m;
		}
	}

	public static void Reset () {
		if (AssetBundleManager.AssetBundleManifestObject != null) {
			AssetBundleManager.AssetBundleManifestObject = null;
		}

		if (manifest != null) {
			// Manifest の Unload.
			var manifestAssetBundleName = AssetBundleUtil.PlatformFolderForAssetBundles;

			if (AssetBundleManager.LoadingAssetList.ContainsKey (manifestAssetBundleName)) {
				var manifestAssetBundle = AssetBundleManager.LoadingAssetList [manifestAssetBundleName];

				if (manifestAssetBundle.AssetBundle != null) {
					// Unload(true) also destroys the objects already loaded from the manifest
					// bundle, not just the bundle itself.
					manifestAssetBundle.AssetBundle.Unload (true);
					manifestAssetBundle.AssetBundle = null;
				}

				AssetBundleManager.LoadingAssetList.Remove (manifestAssetBundleName);
			}
		}

		manifest = null;

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
}
