/*
 * Sends the title migration-info request through an NwDataTitleBnmigrationInfo. The constructors
 * take urlData from its API name and number, and the three request hooks delegate hkeys, post data
 * and headers to it. Response text or bytes are parsed into it. Result then reports an error or
 * passes OutParam to SucceededEvent.
 */
namespace VELBEVEX.Network{
	public class NwCmdTitleBnmigrationInfo : NwCmdBase{

		public System.Action<NwDataTitleBnmigrationInfo.OutParameter> SucceededEvent;
		NwDataTitleBnmigrationInfo data;

		public NwCmdTitleBnmigrationInfo(){
			SucceededEvent = (a)=>{};
			data = new NwDataTitleBnmigrationInfo();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdTitleBnmigrationInfo(NwDataTitleBnmigrationInfo data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataTitleBnmigrationInfo Data{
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

		/// <summary>
		/// The handler call happens inside the try. If a subscriber throws, that is reported as a
		/// ParseError, even though parsing itself worked.
		/// </summary>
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
		/// Unlike Parse, this checks neither Error nor a null OutParam and catches nothing. The
		/// event fires with whatever SetJsonData left in OutParam.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
