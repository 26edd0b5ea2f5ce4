/*
 * Sends the vote-cast request with vote and selection ids and counts held in an NwDataVoteCast.
 * Each constructor sets urlData from that object's API name and number. The hooks let the object
 * fill in hkeys, post fields and headers for this command. Replies are parsed into it, and Result
 * yields a NetworkError or passes OutParam to SucceededEvent.
 */
namespace VELBEVEX.Network{
	public class NwCmdVoteCast : NwCmdBase{

		public System.Action<NwDataVoteCast.OutParameter> SucceededEvent;
		NwDataVoteCast data;

		public NwCmdVoteCast(){
			SucceededEvent = (a)=>{};
			data = new NwDataVoteCast();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		/// <summary>
		/// All five arguments are int and are passed to the data constructor in this order. The
		/// compiler cannot catch swapped ids or counts.
		/// </summary>
		public NwCmdVoteCast(int vote_id, int select_one_id, int select_two_id, int vote_count, int possession_vote_item_count){
			SucceededEvent = (a)=>{};
			data = new NwDataVoteCast(vote_id, select_one_id, select_two_id, vote_count, possession_vote_item_count);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdVoteCast(NwDataVoteCast data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataVoteCast Data{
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
		/// SetOutParam and the handler call share this try. An exception from either becomes a
		/// ParseError with the API number.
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
		/// A worked case: Error set gives an error built from it, and the handler is skipped even
		/// if OutParam is non-null.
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
		/// Fires the handler without checking Error or a null OutParam. Exceptions propagate to the
		/// caller.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
