/*
 * Fetches one page of the list of friend requests through an NwDataFriendRequestList object. Every
 * constructor finishes by building urlData from that object's ApiName and ApiNumber. The base
 * class then asks for header keys, post data and headers through the Add overrides, and replies
 * come back through Parse or SetJsonData into the same object.
 */
namespace VELBEVEX.Network
{
	using System;

	// 申請フレンド一覧取得
	public class NwCmdFriendRequestList : NwCmdBase
	{
		public Action<NwDataFriendRequestList.OutParameter> SucceededEvent = delegate {};

		NwDataFriendRequestList data;

		#region Constructors

		public NwCmdFriendRequestList() {
			data = new NwDataFriendRequestList();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// page_count is passed unchecked to the data object's constructor.
		/// </summary>
		public NwCmdFriendRequestList(int page_count) {
			data = new NwDataFriendRequestList(page_count);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendRequestList(NwDataFriendRequestList data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataFriendRequestList Data {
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

		/// <summary>
		/// The text overload mirrors the byte one: any exception becomes a ParseError for
		/// data.ApiNumber, including one thrown by a handler.
		/// </summary>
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
		/// Handlers get OutParam with no Error or null check, and no NetworkError is returned on
		/// this path.
		/// </summary>
		public override void SetJsonData(string json) {
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
