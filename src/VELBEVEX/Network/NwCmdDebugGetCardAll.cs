using System;
#if UNITY_EDITOR
#else
using MsgPack;
#endif

namespace VELBEVEX.Network
{
	public class NwCmdDebugGetCardAll : NwCmdBase
	{
		public Action<NwDataDebugGetCardAll.OutParameter> SucceededEvent;

		private NwDataDebugGetCardAll data;
		public NwDataDebugGetCardAll Data{ get { return data; } }

		public NwCmdDebugGetCardAll()
		{
			SucceededEvent = (a) => {};
			data = new NwDataDebugGetCardAll();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdDebugGetCardAll(NwDataDebugGetCardAll data)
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
			    data.SetOutParam(Parser, bytes);
			    workErr = Result();
            }
            catch (Exception e)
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
			if(data.Error == null){
				if(data.OutParam != null){
					SucceededEvent(data.OutParam);
				}else{

					// 必要なデータが無かった....
					workErr = new NetworkError(NetworkError.ClientType.WWWError,
					                           data.ApiNumber);
				}
			}else{
				// エラーだった
				workErr = new NetworkError(data.Error,
				                           data.ApiNumber);
			}
			return workErr;
		}
		
		public override void SetJsonData(string json) 
		{
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
