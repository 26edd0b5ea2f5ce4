/// <summary>
/// The camera of the UI canvases.
/// </summary>
public class UICamera : SingletonMonoBehaviour<UICamera>
{
	/// <summary>
	/// Set while an outside view (a web page) is open, to block touches on the UI.
	/// </summary>
	public static bool IsExtensionBlock { get; set; }
}
