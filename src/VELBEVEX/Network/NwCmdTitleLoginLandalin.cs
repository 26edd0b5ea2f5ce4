/*
 * Sends the login request that takes an approval code, through an NwDataTitleLoginLandalin. Each
 * constructor sets urlData from that object's API name and number. AddHkeys, AddPost and AddHeader
 * let the object supply hkeys, post fields and headers. A reply is parsed into it, and Result
 * returns a NetworkError or hands OutParam to SucceededEvent.
 */
namespace VELBEVEX.Network{
	public class NwCmdTitleLoginLandalin : NwCmdBase{

		public System.Action<NwDataTitleLoginLandalin.OutParameter> SucceededEvent;
		NwDataTitleLoginLandalin data;

		public NwCmdTitleLoginLandalin(){
			SucceededEvent = (a)=>{};
			data = new NwDataTitleLoginLandalin();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		/// <summary>
		/// approval_code goes unchanged to the data constructor, and this command does no checks on
		/// it.
		/// </summary>
		public NwCmdTitleLoginLandalin(string approval_code){
			SucceededEvent = (a)=>{};
			data = new NwDataTitleLoginLandalin(approval_code);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdTitleLoginLandalin(NwDataTitleLoginLandalin data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataTitleLoginLandalin Data{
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
		/// Returns a ParseError for any exception thrown by SetOutParam or by a SucceededEvent
		/// handler. Otherwise it returns whatever Result gives, which is null on success.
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

		/// <summary>
		/// The server-side error in data.Error takes priority over output. Only when it is null and
		/// OutParam is set does the handler run.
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
