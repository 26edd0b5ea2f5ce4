/*
 * Wraps a single UnityEngine.WWW transfer: headers gathered through AddHeader are merged with the
 * form's own headers when Send starts the transfer, and IsDone and Www expose its progress until
 * Dispose drops it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace VELBEVEX.Network
{
	// さくさくクラスのラップクラス。本プロジェクト用。
	// さくさく → プロジェクト間の連携を簡潔化するのが目的。
	public class HttpRequest
	{
		UnityEngine.WWW www;
		Dictionary<string, string> wwwHeaders = new Dictionary<string, string>();
		string url;
		UnityEngine.WWWForm form;
		bool isDisposed;
		
		public HttpRequest (string url, UnityEngine.WWWForm form)
		{
			this.url = url;
			this.form = form;
		}
		
		public HttpRequest (string url)
		{
			this.url = url;
		}
		
		public bool IsDone
		{
			get
			{
				return www != null && www.isDone;
			}
		}
		
		public UnityEngine.WWW Www
		{
			get
			{
				return www;
			}
		}
		
		public void AddHeader (string key, string value)
		{
			wwwHeaders[key] = value;
		}
		
		public void Send ()
		{
			// A form with an empty body is sent like no form, so WWW gets null data and issues a
			// GET; form headers overwrite custom headers of the same name.
			if (null != form && 0 < form.data.Length) {
				foreach (KeyValuePair<string, string> pair in form.headers) {
					wwwHeaders[Convert.ToString (pair.Key)] = Convert.ToString (pair.Value);
				}
				www = new UnityEngine.WWW (url, form.data, wwwHeaders);
			} else {
				www = new UnityEngine.WWW (url, null, wwwHeaders);
			}
		}
		
		public void Dispose ()
		{
			// Only a finished WWW is disposed, but in both cases the reference is cleared and
			// isDisposed keeps any later Dispose call from acting.
			if (null != www && !isDisposed) {
				if (www.isDone) {
					www.Dispose();
				}
				isDisposed = true;
				www = null;
			}
		}
	}
}
