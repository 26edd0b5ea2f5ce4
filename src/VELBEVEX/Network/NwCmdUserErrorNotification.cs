/*
 * Sends the user error-notification request, whose report fields are held in an
 * NwDataUserErrorNotification. Constructors derive urlData from that object's API name and number.
 * The three request hooks delegate hkeys, post fields and headers to the object. Parsed replies
 * are stored in it, and Result maps its error and output to a NetworkError or a SucceededEvent
 * call.
 */
namespace VELBEVEX.Network{
	public class NwCmdUserErrorNotification : NwCmdBase{

		public System.Action<NwDataUserErrorNotification.OutParameter> SucceededEvent;
		NwDataUserErrorNotification data;

		public NwCmdUserErrorNotification(){
			SucceededEvent = (a)=>{};
			data = new NwDataUserErrorNotification();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		/// <summary>
		/// All six values are strings passed in this order to the data constructor. urlData uses
		/// data.ApiNumber, whatever that constructor sets it to, not api_number directly.
		/// </summary>
		public NwCmdUserErrorNotification(string error_time, string error_type, string error_id, string api_number, string device_name, string os_version){
			SucceededEvent = (a)=>{};
			data = new NwDataUserErrorNotification(error_time, error_type, error_id, api_number, device_name, os_version);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdUserErrorNotification(NwDataUserErrorNotification data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataUserErrorNotification Data{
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
		/// A throwing SucceededEvent handler is caught here as well. It is reported as a
		/// ParseError.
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
		/// Checks data.Error first, then OutParam. A missing OutParam with no error is reported as
		/// WWWError, not as success.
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
		/// Bypasses Result: it does no error checks and lets exceptions reach the caller.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
