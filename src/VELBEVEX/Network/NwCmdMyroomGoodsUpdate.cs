/*
 * Sends a goods update for a my-room slot, identified by room, position, goods type and goods id,
 * via an NwDataMyroomGoodsUpdate that also stores the parsed reply. The request hooks defer to
 * that object. Each Parse overload fills it and hands off to Result, which fires SucceededEvent or
 * builds a NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomGoodsUpdate : NwCmdBase
	{
		public Action<NwDataMyroomGoodsUpdate.OutParameter> SucceededEvent;
		NwDataMyroomGoodsUpdate data;

		public NwCmdMyroomGoodsUpdate() :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomGoodsUpdate();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomGoodsUpdate(int room_id, int position_id, int goods_type, int goods_id) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			// urlData reads ApiName and ApiNumber from data, so data must be assigned first.
			data = new NwDataMyroomGoodsUpdate(room_id, position_id, goods_type, goods_id);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomGoodsUpdate(NwDataMyroomGoodsUpdate data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomGoodsUpdate Data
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
			    // Same flow as the byte overload, with the text handed to SetOutParam.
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
		/// A handler is run only on full success. Otherwise the returned error comes from
		/// data.Error, or, if OutParam is missing, it is WWWError.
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
			// Raises the handler directly from JSON, skipping the Error and null checks that
			// Result makes.
			SucceededEvent(data.OutParam);
		}
	}
}
