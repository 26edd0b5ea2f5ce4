/*
 * Issues one request for the NwDataGachaHistory data and reports the outcome. Construction sets a
 * no-op handler and takes urlData from ApiName and ApiNumber. The Add overrides let the data fill
 * hkeys, post fields and headers. The Parse overloads load the reply into the data, and Result
 * chooses between success and a NetworkError.
 */
namespace VELBEVEX.Network
{
	public class NwCmdGachaHistory : NwCmdBase
	{
		/// <summary>
		/// Receives OutParam on success. The empty default keeps the calls from Result and
		/// SetJsonData from throwing when no handler is set.
		/// </summary>
		public System.Action<NwDataGachaHistory.OutParameter> SucceededEvent;
		private NwDataGachaHistory data;

		public NwCmdGachaHistory()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataGachaHistory();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdGachaHistory(NwDataGachaHistory data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataGachaHistory Data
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

		/// <summary>
		/// Example: Error null and OutParam non-null calls the handler and returns null. Error null
		/// and OutParam null yields a WWWError. A non-null Error yields a NetworkError built from
		/// it.
		/// </summary>
		private global::VELBEVEX.Network.NetworkError Result()
		{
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
		/// Nothing here is guarded, so OutParam is passed as is, possibly null.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
