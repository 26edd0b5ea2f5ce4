/*
 * Sends a my-room Oshimen change for an oshimen_id using an NwDataMyroomOshimenChange. That object
 * also provides the API name and number, hkeys, post and header data, and it keeps the parsed
 * reply. A reply is decoded into it, and Result then either calls SucceededEvent or returns a
 * NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomOshimenChange : NwCmdBase
	{
		public Action<NwDataMyroomOshimenChange.OutParameter> SucceededEvent;
		NwDataMyroomOshimenChange data;

		public NwCmdMyroomOshimenChange() :
			base()
		{
			// Empty default handler, so SucceededEvent can be called without a subscriber.
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomOshimenChange();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomOshimenChange(int oshimen_id) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			// data is created before urlData because urlData reads its ApiName and ApiNumber.
			data = new NwDataMyroomOshimenChange(oshimen_id);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomOshimenChange(NwDataMyroomOshimenChange data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomOshimenChange Data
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
			NetworkError err = null;
		
			try
			{
			    data.SetOutParam(Parser, bytes);
			    err = Result();
			}
			catch(Exception)
			{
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
			    // Any exception from decoding the text or from Result is turned into a ParseError.
			    err = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			
			return err;
		}
		/// <summary>
		/// A null return means success and that the handler has run. A set Error is wrapped, and an
		/// absent OutParam gives WWWError.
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
