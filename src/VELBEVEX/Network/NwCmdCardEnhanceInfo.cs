/*
 * Requests enhancement info for a base card. NwDataCardEnhanceInfo provides the API name, number,
 * hkeys and request fields, and Parse fills its OutParam, then either raises SucceededEvent or
 * returns a NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardEnhanceInfo : NwCmdBase
	{
		/// <summary>
		/// This is a public field rather than an event, so callers may replace the no-op or append
		/// to it with +=.
		/// </summary>
		public Action<NwDataCardEnhanceInfo.OutParameter> SucceededEvent = (a) => {};

		private NwDataCardEnhanceInfo data;
		
		public NwCmdCardEnhanceInfo()
		{
			data = new NwDataCardEnhanceInfo();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEnhanceInfo(string base_card_id)
		{
			data = new NwDataCardEnhanceInfo(base_card_id);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEnhanceInfo(NwDataCardEnhanceInfo data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardEnhanceInfo Data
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
			// The data object writes its own post fields onto this command.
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
				error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			return error;
		}

		public override NetworkError Parse(string text)
		{
			NetworkError error = null;

			try
			{
				// The bare catch handles every exception the same way as the byte overload,
				// returning a ParseError with this API's number.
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
			
			// Error is checked before OutParam, so a reply carrying both never triggers
			// SucceededEvent.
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
			// Calls SucceededEvent directly, bypassing the Error and null checks that Result
			// applies.
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
