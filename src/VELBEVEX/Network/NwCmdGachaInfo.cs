/*
 * Wraps one request defined by NwDataGachaInfo, with the int constructor passing gacha_id straight
 * to the data. Request content comes from the data through the Add overrides. The reply flows
 * through Parse into Result, which fires SucceededEvent or returns a NetworkError. SetJsonData
 * fires the handler from JSON without that check.
 */
namespace VELBEVEX.Network
{
	public class NwCmdGachaInfo : NwCmdBase
	{
		public System.Action<NwDataGachaInfo.OutParameter> SucceededEvent;
		/// <summary>
		/// Holds everything specific to this request: ApiName and ApiNumber for the URL, hkeys,
		/// post and header content, and the parsed Error and OutParam.
		/// </summary>
		private NwDataGachaInfo data;

		public NwCmdGachaInfo()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataGachaInfo();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdGachaInfo(int gacha_id)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataGachaInfo(gacha_id);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdGachaInfo(NwDataGachaInfo data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataGachaInfo Data
		{
			get
			{
				return this.data;
			}
		}

		protected override void AddHkeys()
		{
			base.hkeys = this.data.HkeyNames;
		}

		protected override void AddPost()
		{
			this.data.SetPostData(this);
		}

		protected override void AddHeader()
		{
			this.data.SetHeaderData(this);
		}

		/// <summary>
		/// The catch also covers Result, so an exception thrown by a SucceededEvent handler is
		/// reported as a ParseError rather than propagating.
		/// </summary>
		public override global::VELBEVEX.Network.NetworkError Parse(byte[] bytes)
		{
			global::VELBEVEX.Network.NetworkError networkError = null;
			try
			{
				this.data.SetOutParam(base.Parser, bytes);
				networkError = this.Result();
			}
			catch (System.Exception)
			{
				networkError = new global::VELBEVEX.Network.NetworkError(global::VELBEVEX.Network.NetworkError.ClientType.ParseError, this.data.ApiNumber);
			}
			return networkError;
		}

		/// <summary>
		/// Mirrors the byte overload for text replies.
		/// </summary>
		public override global::VELBEVEX.Network.NetworkError Parse(string text)
		{
			global::VELBEVEX.Network.NetworkError networkError = null;
			try
			{
				this.data.SetOutParam(base.Parser, text);
				networkError = this.Result();
			}
			catch
			{
				networkError = new global::VELBEVEX.Network.NetworkError(global::VELBEVEX.Network.NetworkError.ClientType.ParseError, this.data.ApiNumber);
			}
			return networkError;
		}

		private global::VELBEVEX.Network.NetworkError Result()
		{
			// Stays null unless one of the error branches below assigns it.
			global::VELBEVEX.Network.NetworkError networkError = null;
			if (this.data.Error == null)
			{
				if (this.data.OutParam != null)
				{
					this.SucceededEvent(this.data.OutParam);
				}
				else
				{
					networkError = new global::VELBEVEX.Network.NetworkError(global::VELBEVEX.Network.NetworkError.ClientType.WWWError, this.data.ApiNumber);
				}
			}
			else
			{
				networkError = new global::VELBEVEX.Network.NetworkError(this.data.Error, this.data.ApiNumber);
			}
			return networkError;
		}

		/// <summary>
		/// This path has no error check and no exception handling.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
