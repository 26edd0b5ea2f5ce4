/*
 * Runs one server call whose request parts and reply both live in an NwDataExchangeInfo object.
 * The three Add overrides take header keys, post values and header values from it, and Parse or
 * SetJsonData fill its output. On a good reply the SucceededEvent handlers get that output, while
 * Parse returns a NetworkError when something went wrong.
 */
namespace VELBEVEX.Network
{
	using System;

	// 交換品情報取得
	public class NwCmdExchangeInfo : NwCmdBase
	{
		/// <summary>
		/// Begins as an empty delegate so invoking it needs no null check; setting this public
		/// field to null would make the invocations throw.
		/// </summary>
		public Action<NwDataExchangeInfo.OutParameter> SucceededEvent = delegate {};

		NwDataExchangeInfo data;

		#region Constructors

		public NwCmdExchangeInfo() {
			data = new NwDataExchangeInfo();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdExchangeInfo(NwDataExchangeInfo data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataExchangeInfo Data {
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
		/// Checks Error first, so a server error is reported even if OutParam is filled; no error
		/// and no OutParam gives WWWError.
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
