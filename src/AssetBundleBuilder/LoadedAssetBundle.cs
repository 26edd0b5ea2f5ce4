using UnityEngine;

namespace AssetBundleBuilder
{
	/// <summary>
	/// A bundle that is open, as kept in AssetBundleManager.LoadingAssetList.
	/// </summary>
	public class LoadedAssetBundle
	{
		public AssetBundle AssetBundle { get; set; }

		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			AssetBundle = assetBundle;
		}
	}
}
