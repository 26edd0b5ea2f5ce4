/*
 * Issues the card-release request for a code_ids string and turns the reply into either a
 * NwDataCardRelease output passed to SucceededEvent or a NetworkError. The data object supplies
 * URL, hkeys, post body and headers through the Add hooks and receives the parsed result, so the
 * same instance carries the request in and the response out.
 */
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdCardRelease : NwCmdBase
	{
		public System.Action<NwDataCardRelease.OutParameter> SucceededEvent;
		
		private NwDataCardRelease data;
		public NwDataCardRelease Data{ get { return data; } }

		public NwCmdCardRelease()
		{
			// Starting from an empty handler means an unsubscribed command still parses; setting
			// the field to null would make a successful Parse return a ParseError and SetJsonData
			// throw.
			SucceededEvent = (a) =>
			{};
			data = new NwDataCardRelease();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardRelease(string code_ids)
		{
			SucceededEvent = (a) =>
			{};
			data = new NwDataCardRelease(code_ids);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdCardRelease(NwDataCardRelease data)
		{
			SucceededEvent = (a) =>
			{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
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
            NetworkError workErr = null;
            try
            {
			    // Because Result runs inside the try, an exception from a subscriber is also
			    // reported as a ParseError.
			    data.SetOutParam(Parser, bytes);
			    workErr = Result();
            }
            catch (System.Exception e)
            {
				workErr = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
			return workErr;
		}

		public override NetworkError Parse(string text)
		{
            NetworkError workErr = null;
            try
            {
			    data.SetOutParam(Parser, text);
			    workErr = Result();
            }
            catch
            {
				workErr = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
			return workErr;
		}

		private NetworkError Result()
		{
			NetworkError workErr = null;
			if (data.Error == null)
			{
				if (data.OutParam != null)
				{
					SucceededEvent(data.OutParam);
				}
				else
				{
					// 必要なデータが無かった....
					workErr = new NetworkError(NetworkError.ClientType.WWWError,
						                       data.ApiNumber);
				}
			}
			else
			{
				// エラーだった
				    workErr = new NetworkError(data.Error,
				                               data.ApiNumber);
			}
			return workErr;
		}
		
		public override void SetJsonData(string json) 
		{
			data.SetJsonData(json);
			// Fires the handler directly, without the Error and null checks that Result applies.
			SucceededEvent(data.OutParam);
		}
	}
}
