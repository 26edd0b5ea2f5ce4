/*
 * Requests the shop list through an NwDataExchangeShopList object and reports the parsed reply.
 * The base class asks for header keys, post data and headers through the Add overrides, and each
 * is handed to the data object. A reply then goes either through Parse, which fills the object and
 * returns null or a NetworkError, or through SetJsonData, which fills it and calls the handlers
 * directly.
 */
namespace VELBEVEX.Network
{
	using System;

	// 交換所一覧取得
	public class NwCmdExchangeShopList : NwCmdBase
	{
		public Action<NwDataExchangeShopList.OutParameter> SucceededEvent = delegate {};

		NwDataExchangeShopList data;

		#region Constructors

		public NwCmdExchangeShopList() {
			data = new NwDataExchangeShopList();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// shop_type and page_count are forwarded unchecked to the data object's constructor.
		/// </summary>
		public NwCmdExchangeShopList(int shop_type, int page_count) {
			data = new NwDataExchangeShopList(shop_type, page_count);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdExchangeShopList(NwDataExchangeShopList data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataExchangeShopList Data {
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
		/// Returns null only after the handlers ran; a set Error beats a present OutParam, and a
		/// missing OutParam without Error is WWWError.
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
