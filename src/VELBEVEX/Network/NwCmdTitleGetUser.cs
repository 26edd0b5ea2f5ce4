/*
 * Sends the get-user request by delegating to an NwDataTitleGetUser. urlData comes from its API
 * name and number, and hkeys, post data and headers come from it through the request hooks. Parsed
 * replies land in that object, and Result decides between success and a NetworkError.
 */
namespace VELBEVEX.Network{
	public class NwCmdTitleGetUser : NwCmdBase{

		public System.Action<NwDataTitleGetUser.OutParameter> SucceededEvent;
		/// <summary>
		/// This object is the one store for request input and parsed output. Every hook, parse and
		/// the Data getter use it.
		/// </summary>
		NwDataTitleGetUser data;

		public NwCmdTitleGetUser(){
			SucceededEvent = (a)=>{};
			data = new NwDataTitleGetUser();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdTitleGetUser(NwDataTitleGetUser data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataTitleGetUser Data{
			get{ return this.data;}
		}

		protected override void AddHkeys(){
			hkeys = data.HkeyNames;
		}

		protected override void AddPost(){
			data.SetPostData (this);
		}

		protected override void AddHeader(){
			data.SetHeaderData (this);
		}

		public override NetworkError Parse(byte[]bytes){
			NetworkError error = null;
			try{
				data.SetOutParam(Parser,bytes);
				error=Result();
			}catch(System.Exception e){
			error=new NetworkError(NetworkError.ClientType.ParseError,data.ApiNumber);
			}
			return error;
		}

		public override NetworkError Parse(string text){
			NetworkError error = null;
			try{
				data.SetOutParam(Parser,text);
				error = Result();
			}catch{
				error = new NetworkError(NetworkError.ClientType.ParseError,data.ApiNumber);
			}
			return error;
		}

		/// <summary>
		/// A worked case: Error is null and OutParam is null. That yields a WWWError with the API
		/// number, and no handler call.
		/// </summary>
		private NetworkError Result(){
			NetworkError error = null;
			if(data.Error==null){
				if(data.OutParam!=null){
					SucceededEvent(data.OutParam);
				}else{
					error=new NetworkError(NetworkError.ClientType.WWWError,data.ApiNumber);
				}
			}else{
				error=new NetworkError(data.Error,data.ApiNumber);
			}
			return error;
		}

		/// <summary>
		/// Fires SucceededEvent even when OutParam ends up null, with no error mapping. Exceptions
		/// reach the caller.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
