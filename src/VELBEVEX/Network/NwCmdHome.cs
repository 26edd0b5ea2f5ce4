/*
 * Wraps one request built from a NwDataHome, and the bool constructor passes is_first_access to
 * the data unchanged. All request content and reply parsing are delegated to the data. This class
 * only maps the data's Error and OutParam to a SucceededEvent call or a NetworkError, and reports
 * any exception raised during parsing as a ParseError.
 */
namespace VELBEVEX.Network
{
	public class NwCmdHome : NwCmdBase
	{
		public System.Action<NwDataHome.OutParameter> SucceededEvent;
		private NwDataHome data;

		public NwCmdHome()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHome();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdHome(bool is_first_access)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHome(is_first_access);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		/// <summary>
		/// urlData is read from the supplied data here, so it uses the ApiName and ApiNumber the
		/// data has at this point.
		/// </summary>
		public NwCmdHome(NwDataHome data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataHome Data
		{
			get
			{
				return this.data;
			}
		}

		protected override void AddHkeys()
		{
			// Overwrites hkeys with the data's HkeyNames.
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

		/// <summary>
		/// Same as the byte overload; the bare catch treats every exception alike.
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

		/// <summary>
		/// A null return value signals success, and by then the handler has already run with
		/// OutParam.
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
		/// Skips Result, so a null OutParam still reaches the handler and exceptions are not
		/// caught.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
