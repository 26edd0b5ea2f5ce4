// Stand-in for UniRx.ObservableWWW and WWWErrorException: a WWW request as a stream.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

namespace UniRx
{
	public static class ObservableWWW
	{
		/// <summary>
		/// GETs the URL when subscribed; emits the body text and ends, or fails with a WWWErrorException.
		/// progress gets WWW.progress once a frame while waiting and once at the end.
		/// </summary>
		public static IObservable<string> Get(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
		{
			return Observable.FromCoroutine<string>((observer, cancellation) => FetchText(new WWW(url, null, headers), observer, progress, cancellation));
		}

		private static IEnumerator FetchText(WWW www, IObserver<string> observer, IProgress<float> progress, CancellationToken cancel)
		{
			using (www)
			{
				while (!www.isDone && !cancel.IsCancellationRequested)
				{
					if (progress != null)
					{
						progress.Report(www.progress);
					}
					yield return null;
				}
				if (cancel.IsCancellationRequested)
				{
					yield break;
				}
				if (progress != null)
				{
					progress.Report(www.progress);
				}
				if (!string.IsNullOrEmpty(www.error))
				{
					observer.OnError(new WWWErrorException(www));
				}
				else
				{
					observer.OnNext(www.text);
					observer.OnCompleted();
				}
			}
		}
	}

	/// <summary>A failed request: the WWW error text, and the status code when it begins with one ("404 Not Found").</summary>
	public class WWWErrorException : Exception
	{
		public WWWErrorException(WWW www) : base(www.error)
		{
			RawErrorMessage = www.error;
			ResponseHeaders = www.responseHeaders;
			int status;
			string[] parts = RawErrorMessage.Split(' ', ':');
			if (int.TryParse(parts[0], out status))
			{
				HasResponse = true;
				StatusCode = (HttpStatusCode)status;
			}
		}

		public string RawErrorMessage { get; private set; }

		public bool HasResponse { get; private set; }

		public HttpStatusCode StatusCode { get; private set; }

		public Dictionary<string, string> ResponseHeaders { get; private set; }
	}
}
