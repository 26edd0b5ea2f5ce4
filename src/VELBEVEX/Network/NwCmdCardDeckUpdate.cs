/*
 * Sends a deck update built from a list of strings through NwCmdBase. The NwDataCardDeckUpdate
 * object provides the URL parts, hkeys, and post and header data, and it holds the reply that
 * SucceededEvent receives.
 */
using System;
using System.Collections.Generic;

namespace VELBEVEX.Network
{
	public class NwCmdCardDeckUpdate : NwCmdBase
	{
		/// <summary>
		/// The no-op default keeps the invoke calls below from hitting a null delegate before a
		/// handler is assigned.
		/// </summary>
		public Action<NwDataCardDeckUpdate.OutParameter> SucceededEvent = (a) => {};
		
		private NwDataCardDeckUpdate data;

		public NwCmdCardDeckUpdate()
		{
			data = new NwDataCardDeckUpdate();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardDeckUpdate(List<string> update_deck_list)
		{
			data = new NwDataCardDeckUpdate(update_deck_list);
			// urlData is read from data, so data has to be assigned first.
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardDeckUpdate(NwDataCardDeckUpdate data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardDeckUpdate Data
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
				data.SetOutParam(Parser, bytes);
				// Result runs inside the try, so a failure in parsing or in the success handler
				// returns ParseError instead of propagating.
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
			
			// There are three outcomes. A set Error gives a NetworkError wrapping it, no Error and
			// no OutParam gives WWWError, and otherwise SucceededEvent fires and null is returned.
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
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
