namespace WebView
{
	/// <summary>
	/// How a web view page load ended.
	/// </summary>
	public enum ErrorType
	{
		Completed,
		Failed,
		TimeOut,
	}
}
