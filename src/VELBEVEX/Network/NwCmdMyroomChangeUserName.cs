/*
 * Asks the server to change the user name. An NwDataMyroomChangeUserName built from the new name
 * supplies hkeys, post and header data and holds the parsed reply. After a byte or text reply is
 * parsed, Result decides between firing SucceededEvent and returning a NetworkError.
 */
using System;
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdMyroomChangeUserName : NwCmdBase
	{
		public Action<NwDataMyroomChangeUserName.OutParameter> SucceededEvent;
		NwDataMyroomChangeUserName data;

		public NwCmdMyroomChangeUserName() :
			base()
		{
			// Every constructor installs an empty handler so the class can invoke SucceededEvent
			// unconditionally.
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomChangeUserName();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomChangeUserName(string new_user_name) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			data = new NwDataMyroomChangeUserName(new_user_name);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdMyroomChangeUserName(NwDataMyroomChangeUserName data) :
			base()
		{
			SucceededEvent = (arg0)=>
			{
			};

			// The passed instance is shared, not copied, so Data returns that same object.
			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		public NwDataMyroomChangeUserName Data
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
			    // The bare catch traps every exception from SetOutParam or Result, so this method
			    // returns an error rather than throwing.
			    err = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			
			return err;
		}
		/// <summary>
		/// Example: with Error null and OutParam set, the handler fires and null is returned. With
		/// Error null and OutParam null, WWWError is returned. Any Error is wrapped.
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
