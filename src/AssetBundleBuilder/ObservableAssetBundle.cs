using System.IO;
using UnityEngine;
using UniRx;

namespace AssetBundleBuilder
{
	/// <summary>
	/// Opens asset bundles as streams. A bundle is the folder of its name (without the extension)
	/// under the streaming assets folder, holding its assets.
	/// </summary>
	public static class ObservableAssetBundle
	{
		/// <summary>
		/// Loads the platform's manifest (none is fine) and completes.
		/// </summary>
		public static IObservable<Unit> Initialize()
		{
			return Observable.Start(() => {
				AssetBundleManager.AssetBundleManifestObject = Resources.Load<AssetBundleManifest>(AssetBundleUtil.PlatformFolderForAssetBundles);
				return Unit.Default;
			});
		}

		/// <summary>
		/// Opens the bundle (kept in LoadingAssetList until unloaded) and gives the named asset;
		/// null when the bundle or the asset is missing.
		/// </summary>
		public static IObservable<T> LoadAssetBundle<T>(string assetBundleName, string assetName) where T : Object
		{
			return Observable.Start(() => {
				LoadedAssetBundle loaded;
				if (!AssetBundleManager.LoadingAssetList.TryGetValue(assetBundleName, out loaded) || loaded.AssetBundle == null) {
					string folder = assetBundleName.EndsWith(AssetBundleClientSettings.ExtentionName)
						? assetBundleName.Substring(0, assetBundleName.Length - AssetBundleClientSettings.ExtentionName.Length)
						: assetBundleName;
					loaded = new LoadedAssetBundle(AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, folder)));
					AssetBundleManager.LoadingAssetList[assetBundleName] = loaded;
				}
				return loaded.AssetBundle != null ? loaded.AssetBundle.LoadAsset<T>(assetName) : null;
			});
		}
	}
}
