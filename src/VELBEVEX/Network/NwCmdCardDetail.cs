/*
 * Fetches detail for one card id. NwDataCardDetail holds the request fields and the parsed result,
 * and this command feeds them to NwCmdBase and reports the outcome through SucceededEvent or a
 * returned NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardDetail : NwCmdBase
	{
		public Action<NwDataCardDetail.OutParameter> SucceededEvent = (a) => {};
		
		private NwDataCardDetail data;
		
		public NwCmdCardDetail()
		{
			data = new NwDataCardDetail();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardDetail(string card_id)
		{
			data = new NwDataCardDetail(card_id);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// Takes a ready data object as it is; a null argument fails at the ApiName read on the
		/// next line.
		/// </summary>
		public NwCmdCardDetail(NwDataCardDetail data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardDetail Data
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
				error = Result();
			}
			catch (Exception)
			{
				// Any exception becomes a ParseError tagged with the data's ApiNumber, so callers
				// see one error type for bad bytes and for a throwing handler.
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
		
		/// <summary>
		/// Returns null only after SucceededEvent has run. An Error from the reply or a missing
		/// OutParam yields a NetworkError instead.
		/// </summary>
		private NetworkError Result()
		{
			NetworkError error = null;
			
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
