/*
 * Sends one request described by a NwDataFriendSearch and turns its reply into a callback or a
 * NetworkError. The three-argument constructor passes search_id, search_name and page_count
 * unchanged to the data. The others create an empty data object or adopt a given one. In each case
 * urlData is read from the data's ApiName and ApiNumber once, at construction.
 */
namespace VELBEVEX.Network
{
	public class NwCmdFriendSearch : NwCmdBase
	{
		/// <summary>
		/// Defaults to an empty lambda so invoking it needs no null check. Because it is a plain
		/// delegate field, assigning to it replaces any earlier handler.
		/// </summary>
		public System.Action<NwDataFriendSearch.OutParameter> SucceededEvent;
		private NwDataFriendSearch data;

		public NwCmdFriendSearch()
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataFriendSearch();
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdFriendSearch(string search_id, string search_name, int page_count)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = new NwDataFriendSearch(search_id, search_name, page_count);
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwCmdFriendSearch(NwDataFriendSearch data)
		{
			this.SucceededEvent = (_) =>
			{
			};
			this.data = data;
			base.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataFriendSearch Data
		{
			get
			{
				return this.data;
			}
		}

		protected override void AddHkeys()
		{
			// The data's HkeyNames replace hkeys outright rather than being appended.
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
		/// This follows the same flow as the byte overload, and the untyped catch maps every
		/// failure to ParseError.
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
		/// Error is checked before OutParam, so a reply carrying both reports the error and never
		/// calls the handler.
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

		public override void SetJsonData(string json)
		{
			this.data.SetJsonData(json);
			this.SucceededEvent(this.data.OutParam);
		}
	}
}
