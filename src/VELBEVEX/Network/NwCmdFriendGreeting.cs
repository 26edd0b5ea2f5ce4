/*
 * Sends a greeting call for one friend, described by an NwDataFriendGreeting object that owns the
 * URL name and number, the header keys, the post and header values and the parsed output. Parse
 * fills that object and classifies the result, and SetJsonData fills it and notifies handlers.
 * Data exposes the object to callers afterwards.
 */
namespace VELBEVEX.Network
{
	using System;

	// フレンドあいさつ
	public class NwCmdFriendGreeting : NwCmdBase
	{
		/// <summary>
		/// An empty default delegate lets the invocations below run with no subscribers; adding
		/// handlers with += keeps that default in the chain.
		/// </summary>
		public Action<NwDataFriendGreeting.OutParameter> SucceededEvent = delegate {};

		NwDataFriendGreeting data;

		#region Constructors

		public NwCmdFriendGreeting() {
			data = new NwDataFriendGreeting();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendGreeting(string user_code) {
			data = new NwDataFriendGreeting(user_code);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendGreeting(NwDataFriendGreeting data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataFriendGreeting Data {
			get { return data; }
		}

		protected override void AddHkeys() {
			this.hkeys = data.HkeyNames;
		}

		protected override void AddPost() {
			data.SetPostData (this);
		}

		protected override void AddHeader() {
			data.SetHeaderData (this);
		}

		public override NetworkError Parse(byte[] bytes)
		{
			NetworkError error =  null;
			try {
				data.SetOutParam(Parser, bytes);
				error = Result();
			}
			catch(Exception) {
				error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			return error;
		}

		public override NetworkError Parse(string text)
		{
			NetworkError error = null;
			try {
				data.SetOutParam(Parser, text);
				error = Result();
			}
			catch {
				error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			return error;
		}

		/// <summary>
		/// Example: Error null and OutParam filled runs the handlers and returns null; Error null
		/// and OutParam null returns a WWWError for data.ApiNumber.
		/// </summary>
		NetworkError Result() {
			NetworkError error = null;
			if (data.Error == null) {
				if (data.OutParam != null) {
					SucceededEvent(data.OutParam);
				} else {
					error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
				}
			} else {
				error = new NetworkError(data.Error, data.ApiNumber);
			}
			return error;
		}

		public override void SetJsonData(string json) {
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
