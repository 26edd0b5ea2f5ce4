/*
 * Wraps one request whose details live in a NwDataHomeNewsInfo, and the int constructor passes
 * news_id through to the data. The data supplies hkeys, post fields and headers when the Add
 * overrides run, and the Parse overloads load the reply into it. Result then either fires
 * SucceededEvent with OutParam and returns null, or returns a NetworkError.
 */
namespace VELBEVEX.Network
{
	public class NwCmdHomeNewsInfo : NwCmdBase
	{
		/// <summary>
		/// This is a plain delegate field, so assignment replaces the no-op default rather than
		/// adding to it.
		/// </summary>
		public System.Action<NwDataHomeNewsInfo.OutParameter> SucceededEvent;
		private NwDataHomeNewsInfo data;

		public NwCmdHomeNewsInfo()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHomeNewsInfo();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdHomeNewsInfo(int news_id)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataHomeNewsInfo(news_id);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdHomeNewsInfo(NwDataHomeNewsInfo data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataHomeNewsInfo Data
		{
			get
			{
				return this.data;
			}
		}

		protected override void AddHkeys()
		{
			// Replaces hkeys with the data's HkeyNames.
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
		/// Exceptions from parsing and from the success handler are caught together and reported as
		/// a ParseError.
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
		/// Example: if the data's Error is non-null, that error wrapped with ApiNumber is returned
		/// and OutParam is ignored.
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
		/// Unlike Parse, this path has no Error check, no null check and no catch.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
