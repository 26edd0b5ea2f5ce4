namespace VELBEVEX.Network{
	/// <summary>
	/// Command to migrate an account with an approval code held in NwDataTitleMigrationLandalin.
	/// </summary>
	public class NwCmdTitleMigrationLandalin : NwCmdBase{

		/// <summary>
		/// Initialised to a no-op in every constructor. Assigning null would make the handler call
		/// throw, and inside Parse that would surface as a ParseError.
		/// </summary>
		public System.Action<NwDataTitleMigrationLandalin.OutParameter> SucceededEvent;
		NwDataTitleMigrationLandalin data;

		public NwCmdTitleMigrationLandalin(){
			SucceededEvent = (a)=>{};
			data = new NwDataTitleMigrationLandalin();
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		public NwCmdTitleMigrationLandalin(string approval_code){
			SucceededEvent = (a)=>{};
			data = new NwDataTitleMigrationLandalin(approval_code);
			urlData = new UrlData(data.ApiName,data.ApiNumber);
		}

		/// <summary>
		/// Keeps the caller's object. Parsing through this command changes that same instance,
		/// which Data also returns.
		/// </summary>
		public NwCmdTitleMigrationLandalin(NwDataTitleMigrationLandalin data){
			SucceededEvent = (a)=>{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
		}

		public NwDataTitleMigrationLandalin Data{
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

		/// <summary>
		/// Same error mapping as the byte overload. It differs only in the input passed to
		/// SetOutParam.
		/// </summary>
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
		/// Returns null only when data.Error is null and OutParam is non-null, after the handler
		/// has run.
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
		/// Skips Result entirely: no Error check, no null check and no catch. A null OutParam is
		/// passed straight to the handler.
		/// </summary>
		public override void SetJsonData(string json){
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
