namespace AssetBundleBuilder
{
	/// <summary>
	/// Platform facts of the asset bundles.
	/// </summary>
	public static class AssetBundleUtil
	{
		/// <summary>
		/// Folder of the platform's bundles, also the name of its manifest bundle.
		/// </summary>
		public static string PlatformFolderForAssetBundles
		{
			get { return "Android"; }
		}
	}
}
