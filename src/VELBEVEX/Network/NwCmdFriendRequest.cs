/*
 * Sends a friend request to the user named by a code, through an NwDataFriendRequest object that
 * owns the request parts and the parsed reply. The Add overrides hand header keys, post data and
 * headers from that object to the base class. After a reply, Result turns the object's Error and
 * OutParam into either a SucceededEvent call or a NetworkError.
 */
namespace VELBEVEX.Network
{
	using System;

	// フレンド申請
	public class NwCmdFriendRequest : NwCmdBase
	{
		public Action<NwDataFriendRequest.OutParameter> SucceededEvent = delegate {};

		NwDataFriendRequest data;

		#region Constructors

		public NwCmdFriendRequest() {
			data = new NwDataFriendRequest();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// user_code is forwarded unchecked; null or empty values are left for NwDataFriendRequest
		/// to handle.
		/// </summary>
		public NwCmdFriendRequest(string user_code) {
			data = new NwDataFriendRequest(user_code);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendRequest(NwDataFriendRequest data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataFriendRequest Data {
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
		/// Order matters: Error is checked before OutParam, and handlers run only when there is no
		/// error and OutParam is non-null.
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
