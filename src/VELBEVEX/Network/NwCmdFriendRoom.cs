/*
 * Builds and handles one network request whose details all live in a NwDataFriendRoom instance.
 * Every constructor first sets a no-op SucceededEvent. It then takes urlData from the data's
 * ApiName and ApiNumber. Parse gives the response to the data and reports the outcome through
 * Result. SetJsonData loads JSON into the data and fires the handler directly.
 */
namespace VELBEVEX.Network
{
	public class NwCmdFriendRoom : NwCmdBase
	{
		public System.Action<NwDataFriendRoom.OutParameter> SucceededEvent;
		private NwDataFriendRoom data;

		public NwCmdFriendRoom()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataFriendRoom();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdFriendRoom(string user_code)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataFriendRoom(user_code);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdFriendRoom(NwDataFriendRoom data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataFriendRoom Data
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
		/// Any exception from SetOutParam or from Result is swallowed and turned into a ParseError
		/// carrying ApiNumber, and that includes one thrown by a SucceededEvent handler.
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
		/// A null return means success. If Error is set, it is wrapped with ApiNumber and returned.
		/// If Error is null and OutParam is present, the handler runs and null is returned. If both
		/// are null, a WWWError is returned.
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
		/// There is no Error or OutParam check and no try/catch here, so the handler can receive
		/// null and its exceptions reach the caller.
		/// </summary>
		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
