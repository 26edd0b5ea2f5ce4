/*
 * Sends a poster update for a my-room position, built from room, position and poster ids, via an
 * NwDataMyroomPosterUpdate. That object also supplies hkeys, post and header data and keeps the
 * decoded reply. Parsing fills it, and Result then maps its Error and OutParam to either a
 * SucceededEvent call or a returned NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomPosterUpdate : NwCmdBase
	{
		public Action<NwDataMyroomPosterUpdate.OutParameter> SucceededEvent;
		NwDataMyroomPosterUpdate data;

		public NwCmdMyroomPosterUpdate() :
			base()
		{
			// A no-op default lets SucceededEvent be invoked even when nobody has subscribed.
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomPosterUpdate();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomPosterUpdate(int room_id, int position_id, int poster_id) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomPosterUpdate(room_id, position_id, poster_id);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomPosterUpdate(NwDataMyroomPosterUpdate data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			this.data = data;
			// The given object is shared, not copied, so Data hands back the same instance.
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomPosterUpdate Data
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
			    // Whatever fails in SetOutParam or Result, the caller gets a ParseError with
			    // ApiNumber instead of an exception.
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
		/// Example: if data.Error is set, this returns NetworkError(data.Error, ApiNumber) without
		/// firing the handler. If Error is null but OutParam is null, it returns WWWError.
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
