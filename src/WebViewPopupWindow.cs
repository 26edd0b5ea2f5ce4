using UnityEngine;

/// <summary>
/// Web page shown inside a popup window. StartWV loads and shows the page; Close hides it.
/// </summary>
public class WebViewPopupWindow : MonoBehaviour
{
	private UniWebView webView;

	public void StartWV(string url)
	{
		if (webView == null) {
			webView = gameObject.AddComponent<UniWebView>();
		}
		webView.autoShowWhenLoadComplete = true;
		webView.Load(url);
	}

	public void Close()
	{
		if (webView != null) {
			Destroy(webView);
			webView = null;
		}
	}
}
