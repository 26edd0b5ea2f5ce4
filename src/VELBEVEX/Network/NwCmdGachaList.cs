/*
 * Handles one request whose URL, hkeys, body and headers all come from a NwDataGachaList, built
 * empty or supplied by the caller. When the response arrives, a Parse overload hands it to the
 * data. Result then maps the data's Error and OutParam to one of two outcomes: a SucceededEvent
 * call with a null return, or a NetworkError.
 */
namespace VELBEVEX.Network
{
	public class NwCmdGachaList : NwCmdBase
	{
		public System.Action<NwDataGachaList.OutParameter> SucceededEvent;
		private NwDataGachaList data;

		public NwCmdGachaList()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataGachaList();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdGachaList(NwDataGachaList data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataGachaList Data
		{
			get
			{
				return this.data;
			}
		}

		protected override void AddHkeys()
		{
			// This is an assignment, not an append, so any hkeys set earlier on the base are
			// dropped.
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
		/// Failures in SetOutParam or Result all collapse into one ParseError with ApiNumber, so
		/// the original exception is not kept.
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
			global::VELBEVEX.Network.NetworkError networkError = null;
			// An error from the data takes precedence over any OutParam.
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
		/// Fires the handler straight after loading JSON, without Result's Error and OutParam
		/// checks.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
