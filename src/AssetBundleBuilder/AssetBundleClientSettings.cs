namespace AssetBundleBuilder
{
	/// <summary>
	/// Settings shared by the asset bundle client.
	/// </summary>
	public static class AssetBundleClientSettings
	{
		/// <summary>
		/// File extension of a bundle name.
		/// </summary>
		public const string ExtentionName = ".unity3d";
	}
}
