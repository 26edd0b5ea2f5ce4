/*
 * Removes a friend through one server call whose request and reply live in an NwDataFriendDelete
 * object. The class forwards the base class's Add calls to that object. After a reply it either
 * invokes SucceededEvent with the parsed output or hands back a NetworkError describing the
 * failure.
 */
namespace VELBEVEX.Network
{
	using System;

	// フレンド解除
	public class NwCmdFriendDelete : NwCmdBase
	{
		public Action<NwDataFriendDelete.OutParameter> SucceededEvent = delegate {};

		NwDataFriendDelete data;

		#region Constructors

		public NwCmdFriendDelete() {
			data = new NwDataFriendDelete();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// A null or empty user_code is passed on unchanged to NwDataFriendDelete.
		/// </summary>
		public NwCmdFriendDelete(string user_code) {
			data = new NwDataFriendDelete(user_code);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdFriendDelete(NwDataFriendDelete data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataFriendDelete Data {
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

		/// <summary>
		/// Both Parse overloads behave alike: they return null after a successful Result and a
		/// ParseError for any exception, including one thrown by a handler.
		/// </summary>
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
		/// Error is read before OutParam, so a server error is never masked by output that was also
		/// filled.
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
