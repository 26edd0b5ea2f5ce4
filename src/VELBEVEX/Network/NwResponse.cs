/*
 * Checks a response body against its hash header, parses it, and always ends by calling cmd.Finish
 * with the resulting error, which is null when there is no response or no body.
 */
using System;
using System.Security.Cryptography;

namespace VELBEVEX.Network
{
	public class NwResponse : NwResponseBase 
	{
		/// <summary>
		/// Name of the header carrying the server's body hash, matched case-insensitively by
		/// GetHeader.
		/// </summary>
		protected string responseHeaderHashKey = "lhfhash";
		
		public NwResponse () : base ()
		{
		}
		
		public override void Response (NwCmdBase cmd, HttpResponse response)
		{
			NetworkError error = null;
			if (null != response && null != response.Bytes) {
				// Online, the body is parsed only when the header matches the command's hash of
				// the bytes, and a missing header gives ResponseHashEmpty; offline responses are
				// parsed without any check.
				if (NetworkSetting.IsNetworkConnection) {
					string hash = response.GetHeader (responseHeaderHashKey);
					string localHash = cmd.CreateResponseHash(response.Bytes);
					
					if (!string.IsNullOrEmpty (hash)) {
						if (localHash == hash) {
							error = parseClass.Parse (cmd, response);
						} else {
							
							// The body is parsed only when it matches the fixed-key hash used during
							// maintenance; any other mismatch becomes ResponseHashError.
							if((cmd.CreateResponseHashByFixedKey(response.Bytes) == hash) &&
								(null != (error = parseClass.Parse (cmd, response))) &&
								(error.Type == NetworkError.ErrorType.Maintenance)){
								// メンテナンスの場合、本来のハッシュキーに合わせたハッシュ値を算出してレスポンスハッシュと比較。
								localHash = cmd.CreateResponseHashByFixedKey(response.Bytes);
								
								// localHash now holds the fixed-key hash, which the condition
								// above already matched, so this comparison succeeds and the body
								// is parsed a second time.
								if(localHash == hash){
									error = parseClass.Parse (cmd, response);
								}else{
									// データ取得：エラー処理、ハッシュ値不正問題対応
									error = new NetworkError (NetworkError.ClientType.ResponseHashError, (cmd.URLData.Sorting));
								}
							}else{
								NwLogger.AddLog(string.Format("ResponseHash conflicted:\n  client:{0}\n  server:{1}", localHash, hash));
								
								// エラー
								error = new NetworkError (NetworkError.ClientType.ResponseHashError, (cmd.URLData.Sorting));
							}
						}
					} else {
						// エラー
						error = new NetworkError (NetworkError.ClientType.ResponseHashEmpty, (cmd.URLData.Sorting));
					}
				} else {
					error = parseClass.Parse (cmd, response);
				}
			}
			
			cmd.Finish (error);
		}
	}
}
