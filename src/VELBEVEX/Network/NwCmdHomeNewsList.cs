/*
 * Handles one request defined by a NwDataHomeNewsList, with the bool constructor passing
 * is_history through unchanged. urlData comes from the data's ApiName and ApiNumber at
 * construction. The Add overrides let the data write the request. Parse and Result turn the reply
 * into a SucceededEvent call or a NetworkError, while SetJsonData is a shorter route from JSON to
 * the handler.
 */
namespace VELBEVEX.Network
{
	public class NwCmdHomeNewsList : NwCmdBase
	{
		/// <summary>
		/// Starts as a no-op so it can be invoked unconditionally.
		/// </summary>
		public System.Action<NwDataHomeNewsList.OutParameter> SucceededEvent;
		private NwDataHomeNewsList data;

		public NwCmdHomeNewsList()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHomeNewsList();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdHomeNewsList(bool is_history)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHomeNewsList(is_history);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdHomeNewsList(NwDataHomeNewsList data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataHomeNewsList Data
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
			// The data adds its headers to this command.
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
		/// Text counterpart of the byte overload; every failure, the handler's included, becomes a
		/// ParseError.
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
		/// Success returns null only after the handler has run. If both Error and OutParam are
		/// null, a WWWError is returned.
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
		/// This path has no Error check, no null check and no catch.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
