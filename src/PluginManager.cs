using UnityEngine;

/// <summary>
/// Calls into the device's side of the app.
/// </summary>
public static class PluginManager
{
	/// <summary>
	/// The version this build reports.
	/// </summary>
	const string BundleVersion = "1.6.3";

	/// <summary>
	/// The app's version as "major.minor.patch".
	/// </summary>
	public static string GetBundleVersion()
	{
		return BundleVersion;
	}

	/// <summary>
	/// Puts the text on the device's clipboard.
	/// </summary>
	public static void SetClipBoard(string text)
	{
		GUIUtility.systemCopyBuffer = text;
	}
}
