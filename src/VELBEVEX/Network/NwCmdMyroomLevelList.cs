/*
 * Fetches the my-room level list. An NwDataMyroomLevelList provides the API name and number for
 * urlData and the hkeys, post and header contents, and it receives the parsed reply. Parse fills
 * it from bytes or text and lets Result pick between SucceededEvent and a NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomLevelList : NwCmdBase
	{
		public Action<NwDataMyroomLevelList.OutParameter> SucceededEvent;
		NwDataMyroomLevelList data;

		public NwCmdMyroomLevelList() :
			base()
		{
			// Starts as a no-op, so the unconditional calls in Result and SetJsonData never meet a
			// null delegate unless one is assigned.
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomLevelList();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomLevelList(NwDataMyroomLevelList data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomLevelList Data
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
			    // Exceptions never leave Parse. They are folded into a ParseError carrying
			    // ApiNumber.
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
		/// Worked case: if Error is set, it is returned wrapped. If Error is null and OutParam is
		/// null, WWWError is returned. If both checks pass, the handler runs and null is returned.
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
