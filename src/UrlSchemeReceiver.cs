using System;

/// <summary>
/// Receives the app's URL scheme launches (deep links) and hands the link on.
/// </summary>
public static class UrlSchemeReceiver
{
	/// <summary>
	/// Called with the link when the account server sends the app back by its URL scheme.
	/// </summary>
	public static Action<string> BnServerResponseEvent;
}
