/*
 * Wraps one purchase call around an NwDataExchangeShopBuy object that owns the URL name and
 * number, the header keys, the post and header values and the parsed reply. Every constructor ends
 * by building urlData from that object, so the object must exist first. Replies pass through Parse
 * or SetJsonData into it, and callers read the result through SucceededEvent or the Data property.
 */
namespace VELBEVEX.Network
{
	using System;

	// 交換品購入
	public class NwCmdExchangeShopBuy : NwCmdBase
	{
		public Action<NwDataExchangeShopBuy.OutParameter> SucceededEvent = delegate {};

		NwDataExchangeShopBuy data;

		#region Constructors

		public NwCmdExchangeShopBuy() {
			data = new NwDataExchangeShopBuy();
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// The three values go straight to the NwDataExchangeShopBuy constructor with no check
		/// here, so zero or negative counts reach it unchanged.
		/// </summary>
		public NwCmdExchangeShopBuy(int exchange_shop_id, int possession_count, int buy_count) {
			data = new NwDataExchangeShopBuy(exchange_shop_id, possession_count, buy_count);
			this.urlData = new NwCmdBase.UrlData (data.ApiName, data.ApiNumber);
		}

		public NwCmdExchangeShopBuy(NwDataExchangeShopBuy data) {
			this.data = data;
			this.urlData = new NwCmdBase.UrlData (this.data.ApiName, this.data.ApiNumber);
		}

		#endregion

		public NwDataExchangeShopBuy Data {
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
		/// Any exception from SetOutParam, from Result or from a SucceededEvent handler becomes a
		/// ParseError, so a handler that throws looks like a bad reply; null means success.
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
