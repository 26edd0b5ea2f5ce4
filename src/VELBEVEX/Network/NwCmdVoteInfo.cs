/*
 * Sends the vote-info request for a vote id, held in an NwDataVoteInfo. Constructors set urlData
 * from its API name and number. The request hooks let the object supply hkeys, post data and
 * headers. A reply parsed into the object is checked by Result, which returns a NetworkError or
 * calls SucceededEvent with OutParam.
 */
namespace VELBEVEX.Network{
	public class NwCmdVoteInfo : NwCmdBase{

		public System.Action<NwDataVoteInfo.OutParameter> SucceededEvent;
		NwDataVoteInfo data;

		public NwCmdVoteInfo(){
			SucceededEvent = (a)=>{};
			data = new NwDataVoteInfo();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdVoteInfo(int vote_id){
			SucceededEvent = (a)=>{};
			data = new NwDataVoteInfo(vote_id);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		/// <summary>
		/// Uses the caller's instance directly, so results parsed here are visible through it and
		/// through Data.
		/// </summary>
		public NwCmdVoteInfo(NwDataVoteInfo data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataVoteInfo Data{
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
		/// Exceptions from SetOutParam or from the handler both map to a ParseError carrying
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
		/// Null means success: the error is null, OutParam is set and the handler has already run.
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
		/// Skips the Error and null checks and has no catch. Callers see any exception thrown.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
