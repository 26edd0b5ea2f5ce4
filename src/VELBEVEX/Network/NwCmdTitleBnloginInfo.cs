/*
 * Sends the title login-info request through an NwDataTitleBnloginInfo. Constructors derive
 * urlData from its API name and number, and the request hooks let it fill in hkeys, post data and
 * headers for this command. Replies are parsed into it and mapped by Result to either a
 * NetworkError or a SucceededEvent call.
 */
namespace VELBEVEX.Network{
	public class NwCmdTitleBnloginInfo : NwCmdBase{

		public System.Action<NwDataTitleBnloginInfo.OutParameter> SucceededEvent;
		NwDataTitleBnloginInfo data;

		public NwCmdTitleBnloginInfo(){
			SucceededEvent = (a)=>{};
			data = new NwDataTitleBnloginInfo();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdTitleBnloginInfo(NwDataTitleBnloginInfo data){
			// Stores the caller's instance itself, not a copy. Data returns this same object, and
			// parsing writes its results into it.
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataTitleBnloginInfo Data{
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
		/// Checks in this order. A non-null data.Error becomes the returned error. Otherwise a null
		/// OutParam is reported as WWWError. Otherwise the event fires and null is returned.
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

		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
