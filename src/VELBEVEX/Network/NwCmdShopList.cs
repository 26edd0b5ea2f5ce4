/*
 * Sends the shop list request through an NwDataShopList object. Each constructor builds urlData
 * from that object's API name and number. The AddHkeys, AddPost and AddHeader hooks pass this
 * command to the same object so it can supply hkey names, post fields and headers. A reply, given
 * as bytes or text, is parsed into that object. Result then turns its error and output into either
 * a NetworkError or one call of SucceededEvent.
 */
namespace VELBEVEX.Network{
	public class NwCmdShopList : NwCmdBase{

		public System.Action<NwDataShopList.OutParameter> SucceededEvent;
		NwDataShopList data;

		public NwCmdShopList(){
			// Starts as a no-op handler so that Result and SetJsonData can invoke it without
			// checking for null.
			SucceededEvent = (a)=>{};
			data = new NwDataShopList();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdShopList(int shop_type, int page_count){
			SucceededEvent = (a)=>{};
			data = new NwDataShopList(shop_type, page_count);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdShopList(NwDataShopList data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataShopList Data{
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
		/// An exception from the parse and an exception from a SucceededEvent handler both come
		/// back as a ParseError carrying the API number. A null return means success.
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

		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
