// Stand-in for the UniWebView web view component: Load raises OnLoadBegin, and the page "loads" on the
// next frame with OnLoadComplete (success); Show and Hide set the visible state and call back. Nothing is shown.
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

	public bool isShowing { get; private set; }

	public string html { get; private set; }

	public void Load()
	{
		Load(url);
	}

	public void Load(string url)
	{
		this.url = url;
		html = null;
		loading = true;
		if (OnLoadBegin != null)
		{
			OnLoadBegin(this, url);
		}
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		html = htmlString;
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
		if (autoShowWhenLoadComplete)
		{
			isShowing = true;
		}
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
		isShowing = true;
		if (finishAction != null)
		{
			finishAction();
		}
	}

	public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		isShowing = false;
		if (finishAction != null)
		{
			finishAction();
		}
	}

	public void EvaluatingJavaScript(string javaScript)
	{
		if (OnEvalJavaScriptFinished != null)
		{
			OnEvalJavaScriptFinished(this, string.Empty);
		}
	}
}

/// <summary>A message sent by the page through a uniwebview:// URL.</summary>
public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		int schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
		scheme = schemeEnd >= 0 ? rawMessage.Substring(0, schemeEnd) : string.Empty;
		string rest = schemeEnd >= 0 ? rawMessage.Substring(schemeEnd + 3) : rawMessage;
		int query = rest.IndexOf('?');
		path = query >= 0 ? rest.Substring(0, query) : rest;
	}

	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }

	public override string ToString()
	{
		return rawMessage;
	}
}

public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public enum UniWebViewTransitionEdge
{
	None,
	Top,
	Left,
	Bottom,
	Right
}

public enum UniWebViewOrientation
{
	Portrait,
	LandScape
}
