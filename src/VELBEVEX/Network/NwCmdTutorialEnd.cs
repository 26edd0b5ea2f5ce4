/*
 * Sends the tutorial-end request with a nickname and gacha card index, held in an
 * NwDataTutorialEnd. The constructors build urlData from that object's API name and number. The
 * request hooks give the object this command so it can set hkeys, post data and headers. Replies
 * are parsed into the object, and Result maps them to a NetworkError or a SucceededEvent call.
 */
namespace VELBEVEX.Network{
	public class NwCmdTutorialEnd : NwCmdBase{

		public System.Action<NwDataTutorialEnd.OutParameter> SucceededEvent;
		NwDataTutorialEnd data;

		public NwCmdTutorialEnd(){
			SucceededEvent = (a)=>{};
			data = new NwDataTutorialEnd();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		/// <summary>
		/// Both values go unchanged to the data constructor. This command does not range-check
		/// gacha_card_index.
		/// </summary>
		public NwCmdTutorialEnd(string nickname, int gacha_card_index){
			SucceededEvent = (a)=>{};
			data = new NwDataTutorialEnd(nickname, gacha_card_index);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdTutorialEnd(NwDataTutorialEnd data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataTutorialEnd Data{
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
		/// Any exception, from the parse or from a handler, is reported as a ParseError tagged with
		/// data.ApiNumber.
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
		/// There are three outcomes. An error from data gives that error. No error and no output
		/// gives WWWError. Output gives a handler call and null.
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
		/// Does not catch or map errors. The handler gets OutParam even if it is null.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
