/*
 * Issues a cancel call for a friend request held in an NwDataFriendCancelRequest object and
 * reports the reply. Header keys, post data and headers come from that object when the base class
 * calls the Add overrides. A reply enters either through Parse, which returns null on success or a
 * NetworkError, or through SetJsonData, which only fills the object and notifies handlers.
 */
namespace VELBEVEX.Network
{
	using System;

	// フレンド申請取消し
	public class NwCmdFriendCancelRequest : NwCmdBase
	{
		/// <summary>
		/// Handlers run synchronously inside Parse or SetJsonData, and an exception thrown by one
		/// during Parse is caught there and reported as a ParseError.
		/// </summary>
		public Action<NwDataFriendCancelRequest.OutParameter> SucceededEvent = delegate {};

		NwDataFriendCancelRequest data;

		#region Constructors

		public NwCmdFriendCancelRequest() {
			data = new NwDataFriendCancelRequest();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendCancelRequest(string user_code) {
			data = new NwDataFriendCancelRequest(user_code);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendCancelRequest(NwDataFriendCancelRequest data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataFriendCancelRequest Data {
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

		/// <summary>
		/// No error check on this path: once SetJsonData returns, the handlers fire and receive
		/// OutParam whatever it holds.
		/// </summary>
		public override void SetJsonData(string json) {
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
