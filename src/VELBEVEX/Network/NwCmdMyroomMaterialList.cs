/*
 * Requests the my-room material list. The NwDataMyroomMaterialList instance decides the URL,
 * hkeys, post and header data and holds the reply. The Parse overloads decode into it, and Result
 * reports either success through SucceededEvent or failure as a NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomMaterialList : NwCmdBase
	{
		public Action<NwDataMyroomMaterialList.OutParameter> SucceededEvent;
		NwDataMyroomMaterialList data;

		public NwCmdMyroomMaterialList() :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomMaterialList();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomMaterialList(NwDataMyroomMaterialList data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			// The passed object becomes this command's data and is what Data returns.
			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomMaterialList Data
		{
			get
			{
				return data;
			}
		}


		protected override void AddHkeys()
		{
			// Hands over data's HkeyNames directly to the base field.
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
			    // Any throw from SetOutParam or the handler turns into a ParseError for this API
			    // number.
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
		/// Yields null only after the handler ran. WWWError covers a reply with no Error yet no
		/// OutParam.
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
