/*
 * Issues one request held in a NwDataHomeChangeIllust, with illust_card_id passed straight through
 * by the string constructor. Each constructor installs a no-op SucceededEvent and fixes urlData
 * from the data's ApiName and ApiNumber. Parsing fills the data from the reply and Result decides
 * the outcome. SetJsonData loads JSON and fires the handler without that decision.
 */
namespace VELBEVEX.Network
{
	public class NwCmdHomeChangeIllust : NwCmdBase
	{
		/// <summary>
		/// No-op by default, so it can be invoked without a null check.
		/// </summary>
		public System.Action<NwDataHomeChangeIllust.OutParameter> SucceededEvent;
		private NwDataHomeChangeIllust data;

		public NwCmdHomeChangeIllust()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHomeChangeIllust();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdHomeChangeIllust(string illust_card_id)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHomeChangeIllust(illust_card_id);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdHomeChangeIllust(NwDataHomeChangeIllust data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		/// <summary>
		/// Lets callers inspect Error or OutParam after Parse.
		/// </summary>
		public NwDataHomeChangeIllust Data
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
			// The data adds its own post fields to this command.
			this.data.SetPostData(this);
		}

		protected override void AddHeader()
		{
			this.data.SetHeaderData(this);
		}

		/// <summary>
		/// Any exception is converted to a ParseError with ApiNumber, including one from the
		/// handler that Result invokes.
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

		/// <summary>
		/// Error wins over OutParam; if neither is set, the reply is treated as a WWWError.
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
		/// OutParam is handed over unchecked and exceptions propagate.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
