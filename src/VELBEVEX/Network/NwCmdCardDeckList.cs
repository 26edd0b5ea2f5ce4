/*
 * Wraps one deck-list request. The NwDataCardDeckList object supplies the API name and number,
 * hkeys, and post and header fields, and Parse turns the reply into a SucceededEvent call or a
 * NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardDeckList : NwCmdBase
	{
		/// <summary>
		/// Defaults to a no-op, so Result and SetJsonData can invoke it when no handler is
		/// attached.
		/// </summary>
		public Action<NwDataCardDeckList.OutParameter> SucceededEvent = (a) => {};
		
		private NwDataCardDeckList data;

		public NwCmdCardDeckList()
		{
			data = new NwDataCardDeckList();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardDeckList(bool is_get_series_master)
		{
			data = new NwDataCardDeckList(is_get_series_master);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardDeckList(NwDataCardDeckList data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardDeckList Data
		{
			get
			{
				return data;
			}
		}
		
		protected override void AddHkeys()
		{
			hkeys = data.HkeyNames;
		}

		protected override void AddPost()
		{
			data.SetPostData(this);
		}
		
		protected override void AddHeader()
		{
			data.SetHeaderData(this);
		}

		public override NetworkError Parse(byte[] bytes)
		{
			NetworkError error = null;

			try
			{
				// Any exception here is reported as a ParseError, including one thrown by a
				// SucceededEvent handler inside Result.
				data.SetOutParam(Parser, bytes);
				error = Result();
			}
			catch (Exception)
			{
				error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			return error;
		}

		public override NetworkError Parse(string text)
		{
			NetworkError error = null;

			try
			{
				data.SetOutParam(Parser, text);
				error = Result();
			}
			catch
			{
				error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}

			return error;
		}

		private NetworkError Result()
		{
			NetworkError error = null;
			
			// A server Error takes precedence. With no Error, a null OutParam is a WWWError, and
			// only a non-null OutParam reaches SucceededEvent, with a null return.
			if (data.Error == null)
			{
				if (data.OutParam != null)
				{
					SucceededEvent(data.OutParam);
				}
				else
				{
					error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
				}
			}
			else
			{
				error = new NetworkError(data.Error, data.ApiNumber);
			}

			return error;
		}

		public override void SetJsonData(string json)
		{
			// This path skips Result, so SucceededEvent gets OutParam without any Error or null
			// check.
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
