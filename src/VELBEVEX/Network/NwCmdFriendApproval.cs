/*
 * Sends a friend approve-or-reject call described by an NwDataFriendApproval object and turns the
 * reply into either a SucceededEvent call or a NetworkError. The data object owns the request
 * parts and the parsed output. This class only forwards the base class's Add calls to it and sorts
 * the parsed result into success or error.
 */
namespace VELBEVEX.Network
{
	using System;

	// フレンド承認/拒否
	public class NwCmdFriendApproval : NwCmdBase
	{
		public Action<NwDataFriendApproval.OutParameter> SucceededEvent = delegate {};

		NwDataFriendApproval data;

		#region Constructors

		public NwCmdFriendApproval() {
			data = new NwDataFriendApproval();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// is_approval and user_code pass unchanged to NwDataFriendApproval; a null or empty
		/// user_code is not rejected here.
		/// </summary>
		public NwCmdFriendApproval(string user_code, bool is_approval) {
			data = new NwDataFriendApproval(user_code, is_approval);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendApproval(NwDataFriendApproval data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataFriendApproval Data {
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
		/// Unlike Parse, this path neither checks Error nor returns anything, and handlers get
		/// OutParam without a null check.
		/// </summary>
		public override void SetJsonData(string json) {
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
