/*
 * Requests the my-room item list through an NwDataMyroomItemList that names the API, provides
 * hkeys, post and header data, and keeps the decoded reply. Parsing a reply fills it, and Result
 * converts its state into a SucceededEvent call or a NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomItemList : NwCmdBase
	{
		public Action<NwDataMyroomItemList.OutParameter> SucceededEvent;
		NwDataMyroomItemList data;

		public NwCmdMyroomItemList() :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomItemList();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomItemList(NwDataMyroomItemList data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			// Keeps the given object by reference, and passing null throws at the urlData line.
			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomItemList Data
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
			    // Failures while decoding, and failures while the success handler runs, are both
			    // caught and returned as ParseError.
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
		/// Precedence: an Error in data wins, then a missing OutParam, and only then the handler.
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
			// Invokes the handler even if OutParam stayed null.
			SucceededEvent(data.OutParam);
		}
	}
}
