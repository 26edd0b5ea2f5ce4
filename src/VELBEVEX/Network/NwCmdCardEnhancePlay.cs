/*
 * Sends a card enhancement request with one target card id plus material card and item id strings.
 * The NwDataCardEnhancePlay object builds the request for NwCmdBase, and Parse maps its reply to
 * SucceededEvent or a NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardEnhancePlay : NwCmdBase
	{
		public Action<NwDataCardEnhancePlay.OutParameter> SucceededEvent = (a) => {};

		private NwDataCardEnhancePlay data;

		public NwCmdCardEnhancePlay()
		{
			data = new NwDataCardEnhancePlay();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEnhancePlay(string enhance_card_id, string material_card_ids, string material_item_ids)
		{
			// The three ids pass to the data object unchanged, and urlData then reads its ApiName
			// and ApiNumber.
			data = new NwDataCardEnhancePlay(enhance_card_id, material_card_ids, material_item_ids);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEnhancePlay(NwDataCardEnhancePlay data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardEnhancePlay Data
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
				// If SetOutParam throws, Result never runs, no handler is called, and the error
				// returned is ParseError.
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
			
			// For example, no Error with a filled OutParam returns null after the handler runs,
			// while no Error with a null OutParam returns a WWWError for ApiNumber.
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
			// Hands OutParam straight to SucceededEvent after SetJsonData, whether or not it is
			// null.
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
