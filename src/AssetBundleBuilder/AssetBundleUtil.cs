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

		/// <summary>
		/// Address of the platform's bundle folder on the asset server.
		/// </summary>
		public static string PlatformBaseUrl { get; set; }

		/// <summary>
		/// Joins an address and a path with one '/'.
		/// </summary>
		public static string UrlCombine(this string url, string path)
		{
			return url.TrimEnd('/') + "/" + path.TrimStart('/');
		}
	}
}
