/*
 * Fetches the my-room goods list, optionally for a goods_type, through an NwDataMyroomGoodsList.
 * That object supplies the API name and number, hkeys, post and header data, and receives the
 * parsed reply. Result then turns that reply into either a SucceededEvent call or a NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomGoodsList : NwCmdBase
	{
		public Action<NwDataMyroomGoodsList.OutParameter> SucceededEvent;
		NwDataMyroomGoodsList data;

		public NwCmdMyroomGoodsList() :
			base()
		{
			// Empty default handler, so invoking it with no subscriber does nothing.
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomGoodsList();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomGoodsList(int goods_type) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomGoodsList(goods_type);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomGoodsList(NwDataMyroomGoodsList data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomGoodsList Data
		{
			get
			{
				return data;
			}
		}


		protected override void AddHkeys()
		{
			// Assigns data's HkeyNames to the base field as is.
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
			NetworkError err = null;
		
			try
			{
			    data.SetOutParam(Parser, bytes);
			    err = Result();
			}
			catch(Exception)
			{
			    // Whatever SetOutParam or Result throws is reported as a ParseError for this API
			    // number instead of propagating.
			    err = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			
			return err;
		}
		
		public override NetworkError Parse(string text)
		{
			NetworkError err = null;
			
			try
			{
			    data.SetOutParam(Parser, text);
			    err = Result();
			}
			catch
			{
			    err = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			
			return err;
		}
		/// <summary>
		/// Returns null, after the handler ran, when the reply carried no Error and a non-null
		/// OutParam. A reply with neither yields WWWError.
		/// </summary>
		private NetworkError Result()
		{
			NetworkError err = null;
		
			if (data.Error == null)
			{
			    if (data.OutParam != null)
			    {
			        SucceededEvent(data.OutParam);
			    }
			    else
			    {
			        err = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
			    }
			}
			else
			{
			    err = new NetworkError(data.Error, data.ApiNumber);
			}
			
			return err;
		}
		
		public override void SetJsonData(string json)
		{
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
