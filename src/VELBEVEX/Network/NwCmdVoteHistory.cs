/*
 * Sends the vote-history request for one vote id, held in an NwDataVoteHistory. Every constructor
 * builds urlData from that object's API name and number. AddHkeys, AddPost and AddHeader delegate
 * to it with this command. A parsed reply is left in the object, and Result turns it into a
 * NetworkError or one SucceededEvent call.
 */
namespace VELBEVEX.Network{
	public class NwCmdVoteHistory : NwCmdBase{

		public System.Action<NwDataVoteHistory.OutParameter> SucceededEvent;
		NwDataVoteHistory data;

		public NwCmdVoteHistory(){
			SucceededEvent = (a)=>{};
			data = new NwDataVoteHistory();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		/// <summary>
		/// vote_id is passed unchanged to the data constructor. No check is made here.
		/// </summary>
		public NwCmdVoteHistory(int vote_id){
			SucceededEvent = (a)=>{};
			data = new NwDataVoteHistory(vote_id);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdVoteHistory(NwDataVoteHistory data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataVoteHistory Data{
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
		/// Returns null only if Result did. Otherwise it returns Result's error, or a ParseError
		/// for any exception thrown during parsing or by a handler.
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
		/// Error takes priority over output. With neither set, the result is WWWError.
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
		/// Has no error path. The handler receives OutParam directly, even if it is null.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
