/*
 * Sends a my-room badge update, built from room, position and badge ids, and reports the outcome.
 * An NwDataMyroomBadgeUpdate holds the request fields and the parsed reply, and the hkeys, post
 * and header hooks all defer to it. A reply is parsed into that object, then Result either raises
 * SucceededEvent or returns a NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomBadgeUpdate : NwCmdBase
	{
		public Action<NwDataMyroomBadgeUpdate.OutParameter> SucceededEvent;
		NwDataMyroomBadgeUpdate data;

		public NwCmdMyroomBadgeUpdate() :
			base()
		{
			// A no-op default lets Result and SetJsonData invoke the handler without a null check,
			// and callers assign their own.
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomBadgeUpdate();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomBadgeUpdate(int room_id, int position_id, int badge_id) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomBadgeUpdate(room_id, position_id, badge_id);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomBadgeUpdate(NwDataMyroomBadgeUpdate data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			// The caller's instance is kept, not copied, and a null one throws when the next line
			// reads ApiName.
			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomBadgeUpdate Data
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
			    err = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			
			return err;
		}
		/// <summary>
		/// Null means success. SucceededEvent fires only when Error is null and OutParam is set,
		/// and a missing OutParam yields WWWError.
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
