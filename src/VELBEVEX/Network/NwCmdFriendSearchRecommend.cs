/*
 * Wraps a single request whose contents come from a NwDataFriendSearchRecommend. The data is
 * either created empty or adopted from the caller. Through the Add overrides the data writes
 * hkeys, post fields and headers. Parse gives it the response, and Result then inspects the Error
 * and OutParam it holds.
 */
namespace VELBEVEX.Network
{
	public class NwCmdFriendSearchRecommend : NwCmdBase
	{
		public System.Action<NwDataFriendSearchRecommend.OutParameter> SucceededEvent;
		private NwDataFriendSearchRecommend data;

		public NwCmdFriendSearchRecommend()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataFriendSearchRecommend();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdFriendSearchRecommend(NwDataFriendSearchRecommend data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		/// <summary>
		/// Exposes the command's data, for example to read OutParam or Error after Parse.
		/// </summary>
		public NwDataFriendSearchRecommend Data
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
			// Passes this command so the data can add its own post fields to it.
			this.data.SetPostData(this);
		}

		protected override void AddHeader()
		{
			this.data.SetHeaderData(this);
		}

		/// <summary>
		/// A null return means the reply parsed and SucceededEvent ran. Anything thrown along the
		/// way, the handler included, becomes a ParseError.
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
		/// Bypasses Result: the handler runs even if OutParam stayed null, and exceptions are not
		/// caught here.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
