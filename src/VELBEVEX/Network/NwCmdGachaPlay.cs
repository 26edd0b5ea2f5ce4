/*
 * Sends one request described by a NwDataGachaPlay. The four-int constructor passes
 * premium_ticket, premium_ten_pack_ticket, gacha_id and pack_id unchanged to the data. urlData is
 * fixed at construction from the data's ApiName and ApiNumber. The data writes the request through
 * the Add overrides and receives the reply in Parse. Result then either fires SucceededEvent and
 * returns null, or returns a NetworkError.
 */
namespace VELBEVEX.Network
{
	public class NwCmdGachaPlay : NwCmdBase
	{
		/// <summary>
		/// Starts as a no-op. Because it is a delegate field, a new handler replaces the old one
		/// when assigned instead of being combined with it.
		/// </summary>
		public System.Action<NwDataGachaPlay.OutParameter> SucceededEvent;
		private NwDataGachaPlay data;

		public NwCmdGachaPlay()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataGachaPlay();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdGachaPlay(int premium_ticket, int premium_ten_pack_ticket, int gacha_id, int pack_id)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataGachaPlay(premium_ticket, premium_ten_pack_ticket, gacha_id, pack_id);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdGachaPlay(NwDataGachaPlay data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataGachaPlay Data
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
			// The data receives this command so it can add its post fields.
			this.data.SetPostData(this);
		}

		protected override void AddHeader()
		{
			this.data.SetHeaderData(this);
		}

		/// <summary>
		/// A handler exception inside Result lands in this catch and is returned as a ParseError.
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
					// Reached when the data reports no Error but also produced no OutParam.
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
		/// This path is unchecked: OutParam may be null and exceptions propagate.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
