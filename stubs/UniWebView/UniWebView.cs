// Stand-in for the UniWebView web view component: Load raises OnLoadBegin, and the page "loads" on the
// next frame with OnLoadComplete (success); Show and Hide call back. Nothing is shown.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);

	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);

	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadBeginDelegate OnLoadBegin;
	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	public string url;
	public bool autoShowWhenLoadComplete;
	public bool toolBarShow;

	private bool loading;

	public void Load()
	{
		Load(url);
	}

	public void Load(string url)
	{
		this.url = url;
		loading = true;
		if (OnLoadBegin != null)
		{
			OnLoadBegin(this, url);
		}
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		url = baseUrl;
		loading = true;
		if (OnLoadBegin != null)
		{
			OnLoadBegin(this, baseUrl);
		}
	}

	private void Update()
	{
		if (!loading)
		{
			return;
		}
		loading = false;
		if (OnLoadComplete != null)
		{
			OnLoadComplete(this, true, null);
		}
	}

	public void Stop()
	{
		loading = false;
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		// The callback runs at once here, with no fade or slide; UniWebView runs it when the
		// transition ends.
		if (finishAction != null)
		{
			finishAction();
		}
	}

	public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		if (finishAction != null)
		{
			finishAction();
		}
	}
}

/// <summary>A message sent by the page through a uniwebview:// URL.</summary>
public struct UniWebViewMessage
{
	public string rawMessage { get; private set; }
	public string path { get; private set; }

	public override string ToString()
	{
		return rawMessage;
	}
}

public class UniWebViewEdgeInsets
{
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
	}
}

public enum UniWebViewTransitionEdge
{
	None
}

public enum UniWebViewOrientation
{
	Portrait
}
