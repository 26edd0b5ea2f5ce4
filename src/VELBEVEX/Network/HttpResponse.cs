/*
 * Holds the result of one HTTP exchange. Built from an HttpRequest, it copies the WWW's headers,
 * text, bytes and error and derives Error from them; the byte-only constructor serves locally
 * loaded responses and leaves headers, text and Error empty. Headers are stored per name as lists
 * and matched case-insensitively, so repeated headers accumulate and GetHeader returns the last
 * value.
 */
using System.Collections.Generic;
using VELBEVEX.Network;

namespace VELBEVEX.Network
{	
	public class HttpResponse
	{
		string text;
		byte[] bytes;
		
		public NetworkError Error
		{
			get; private set;
		}
		
		string httpMessage;
		public string HttpMessage
		{
			get
			{
				return httpMessage;
			}
		}

		string apiCheckerMessage;
		public string ApiCheckerMessage
		{
			get
			{
				return apiCheckerMessage;
			}
		}


		public string Text
		{
			get
			{
				return text;
			}
		}
		
		public byte[] Bytes
		{
			get
			{
				return bytes;
			}
		}
		
		Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>();
		
		public HttpResponse (HttpRequest request, NwCmdBase cmd)
		{
			Initialize (request.Www, cmd);
		}

		public HttpResponse (byte[] bytes)
		{
			this.bytes = bytes;
		}
		
		void Initialize (UnityEngine.WWW www, NwCmdBase cmd)
		{
			// Error stays null for a successful non-empty response; with a null WWW nothing else
			// is filled in, so Text and Bytes stay null.
			Error = null;
			
			// WWWが存在しない場合、リクエスト前エラー
			if (null != www) {
				// ヘッダー初期化
				NwLogger.AddLog ("responseHeaders...");
				foreach (KeyValuePair<string, string> pair in www.responseHeaders) {
					AddHeader (pair.Key, pair.Value);
					NwLogger.AddLog ("key: " + pair.Key + " value: " + pair.Value);
				}

				// APICheckerメッセージ抽出開始
				apiCheckerMessage = GetHeader("apicheckerdebug");
				// The debug header arrives URL-escaped and is decoded only when present; a missing
				// header gives an empty string from GetHeader.
				if(!string.IsNullOrEmpty(apiCheckerMessage)){
					apiCheckerMessage = UnityEngine.WWW.UnEscapeURL(apiCheckerMessage);
				}
				
				NwLogger.AddLog("apicheckerdebug: " + apiCheckerMessage);

				
				// HTTPリクエストエラー抽出
				httpMessage = string.Empty;
				
				text = www.text;
				bytes = www.bytes;
				
				// エラー処理
				if (string.IsNullOrEmpty (www.error)) {
					// With local saving on, the body is handed to NwLocalConnection under the
					// command's local API name; afterwards an error-free but zero-length body is
					// marked NoResponse.
					if(NetworkSetting.Config.IsLocalSave){
						NwLocalConnection.Instance.SaveLoadResponse(cmd.LocalApiName, bytes);
					}
					
					if (0 == bytes.Length) {	// 空
						Error = new NetworkError (NetworkError.ClientType.NoResponse, 0);
					}
				} else {	// 通信エラー
					Error = new NetworkError (NetworkError.ClientType.WWWError, 0);
					
					httpMessage = www.error;
					NwLogger.AddLog ("http message: " + httpMessage);
				}
				NwLogger.WriteLog (null);
			}
		}
		
		void AddHeader (string name, string value)
		{
			GetHeaders (name).Add (value.Trim ());
		}
		
		// キーを大文字小文字を無視して、探す。
		public List<string> GetHeaders (string name)
		{
			// The trimmed name is compared with each stored key, ignoring case; on a miss a new
			// empty list is stored under that name, so even a failed lookup adds the name to
			// AvailableHeaders.
			name = name.Trim ();
			
			foreach (string key in headers.Keys) {
				if (0 == string.Compare (name, key, true)) {
					return headers [key];
				}
			}
			
			List<string> newList = new List<string> ();
			headers[name] = newList;
			
			return newList;
		}
		
		public List<string> AvailableHeaders ()
		{
			return new List<string> (headers.Keys);
		}
		
		// 辞書を大文字小文字無視検索
		public string GetHeader (string name)
		{
			List<string> list = GetHeaders (name);
			if (0 == list.Count) {
				return string.Empty;
			}
			// With repeated headers the last value added wins: values "a" then "b" return "b".
			return list [list.Count - 1];
		}
	}
}
