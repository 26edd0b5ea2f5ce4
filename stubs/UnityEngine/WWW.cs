// Stand-in for UnityEngine.WWW: a real HTTP request (GET, or POST when there is a body) run in the
// background, or a local file read (file:// URL or a plain path). Coroutines poll isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler {
			// Header values go out as their UTF-8 bytes, as Unity sends them.
			RequestHeaderEncodingSelector = (name, request) => Encoding.UTF8,
		}) { Timeout = Timeout.InfiniteTimeSpan };

		const int FrameMilliseconds = 17;

		int waitedFrame = -1;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		byte[] result = new byte[0];
		string errorText;
		Dictionary<string, string> headersIn = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url)) {
				ReadFile(LocalPath(url));
				task = Task.CompletedTask;
			} else {
				task = Send(url, postData, headers);
			}
		}

		public string url { get; private set; }

		/// <summary>
		/// Frames of the engine loop take no real time, so while the request is pending the first
		/// poll in each frame waits up to one frame of real time (1/60 s) for it: time-outs
		/// counted in frames then last as many real seconds.
		/// </summary>
		public bool isDone
		{
			get
			{
				if (!task.IsCompleted && waitedFrame != Time.frameCount) {
					waitedFrame = Time.frameCount;
					((IAsyncResult)task).AsyncWaitHandle.WaitOne(FrameMilliseconds);
				}
				return task.IsCompleted;
			}
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		/// <summary>Null on success; the status line ("404 Not Found") or failure text otherwise.</summary>
		public string error
		{
			get { return isDone ? errorText : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? result : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>The image read from the bytes (a blank texture when they are no image).</summary>
		public Texture2D texture
		{
			get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
		}

		/// <summary>A bundle is a folder here, so only a local address gives one; null otherwise.</summary>
		public AssetBundle assetBundle
		{
			get { return url.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? null : AssetBundle.LoadFromFile(LocalPath(url)); }
		}

		/// <summary>No cache here: every call downloads.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			return new WWW(url);
		}

		/// <summary>Reply headers by name (case-insensitive) plus "STATUS" with the status line.</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return isDone ? headersIn : new Dictionary<string, string>(); }
		}

		public void Dispose()
		{
			if (!task.IsCompleted) {
				cancel.Cancel();
			}
		}

		/// <summary>URL-escapes text: '+' for a space, %xx (lower-case hex) for other reserved bytes.</summary>
		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return HttpUtility.UrlEncode(s, e);
		}

		public static string UnEscapeURL(string s)
		{
			return UnEscapeURL(s, Encoding.UTF8);
		}

		public static string UnEscapeURL(string s, Encoding e)
		{
			return HttpUtility.UrlDecode(s, e);
		}

		static string LocalPath(string url)
		{
			return url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
		}

		void ReadFile(string path)
		{
			if (Directory.Exists(path)) {
				return;
			}
			try {
				result = File.ReadAllBytes(path);
			} catch (Exception ex) {
				errorText = "Couldn't open file " + path + ": " + ex.Message;
			}
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try {
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null) {
					request.Content = new ByteArrayContent(postData);
				}
				if (headers != null) {
					foreach (var pair in headers) {
						if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && request.Content != null) {
							request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
						}
					}
				}
				using (var response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false)) {
					var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					received["STATUS"] = string.Format("HTTP/{0} {1} {2}", response.Version, (int)response.StatusCode, response.ReasonPhrase);
					foreach (var h in response.Headers) {
						received[h.Key] = string.Join(", ", h.Value);
					}
					foreach (var h in response.Content.Headers) {
						received[h.Key] = string.Join(", ", h.Value);
					}
					result = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
					headersIn = received;
					if (!response.IsSuccessStatusCode) {
						errorText = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
					}
				}
			} catch (Exception ex) {
				errorText = ex is OperationCanceledException ? "Request aborted" : ex.Message;
			}
		}
	}
}
