/*
 * Fetches one page of the approval list through an NwDataFriendApprovalList object. Constructors
 * set up the data object and derive urlData from its ApiName and ApiNumber, and the base class
 * later pulls header keys, post values and headers through the Add overrides. A reply parsed by
 * Parse or SetJsonData lands in the same object, so Data shows the latest result.
 */
namespace VELBEVEX.Network
{
	using System;

	// 承認フレンド一覧取得
	public class NwCmdFriendApprovalList : NwCmdBase
	{
		public Action<NwDataFriendApprovalList.OutParameter> SucceededEvent = delegate {};

		NwDataFriendApprovalList data;

		#region Constructors

		public NwCmdFriendApprovalList() {
			data = new NwDataFriendApprovalList();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// page_count goes unchecked to the data object's constructor.
		/// </summary>
		public NwCmdFriendApprovalList(int page_count) {
			data = new NwDataFriendApprovalList(page_count);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendApprovalList(NwDataFriendApprovalList data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataFriendApprovalList Data {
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
		/// Three outcomes: a set Error gives a NetworkError built from it; no Error and no OutParam
		/// gives WWWError; otherwise the handlers run and null comes back.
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
