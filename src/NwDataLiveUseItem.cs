/*
 * Calls "/live/use_item/" with an item id and a use count, both as integer headers, and returns
 * stamina before and after along with two recovery timing values. Each constructor runs Initialize
 * first to create inParam and register the header names. Only the last two of those names are
 * filled by SetHeaderData.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataLiveUseItem : NwDataBase
{
	public override string ApiName { get { return "/live/use_item/"; } }
	public override int ApiNumber { get { return 809; } }

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class UserData
		{
			/// <summary>
			/// Both before and after stamina are returned, so the change is after minus before; for
			/// example, 10 and 40 give 30.
			/// </summary>
			public int before_stamina;
			public int after_stamina;
			public int stamina_recovery_second;
			public int stamina_recovery_per_second;
		}

		public UserData user_data;
	}

	public class InParameter
	{
		/// <summary>
		/// No defaults are written, so unset fields go out as 0.
		/// </summary>
		public int use_item_id;
		public int use_item_count;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataLiveUseItem() {
		Initialize();
	}

	public NwDataLiveUseItem( int use_item_id, int use_item_count ) {
		Initialize();
		inParam.use_item_id = use_item_id;
		inParam.use_item_count = use_item_count;
	}

	public void Initialize() {
		inParam = new InParameter();
		hkeyNames.Add( "uid" );
		hkeyNames.Add( "cver" );
		hkeyNames.Add( "hkeys" );
		hkeyNames.Add( "atime" );
		hkeyNames.Add( "device" );
		hkeyNames.Add( "User-Agent" );
		hkeyNames.Add( "apstage" );
		hkeyNames.Add( "hash" );
		hkeyNames.Add( "sid" );
		hkeyNames.Add( "api_version" );
		hkeyNames.Add( "use_item_id" );
		hkeyNames.Add( "use_item_count" );
	}

	public void SetPostData( NwCmdBase cmd ) {
	}

	public void SetHeaderData( NwCmdBase cmd ) {
		cmd.SetHeaderIntParam( "use_item_id", inParam.use_item_id );
		cmd.SetHeaderIntParam( "use_item_count", inParam.use_item_count );
	}

	public override void SetOutParam( NwParseBase parser, byte[] bytes ) {
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>( bytes );
		this.outParam = result.data;
		this.error = result.error;
	}

	public override void SetOutParam( NwParseBase parser, string text ) {
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>( text );
		this.outParam = result.data;
		this.error = result.error;
	}

	public void SetJsonData( string json ) {
		// Bypasses the Result wrapper, so error keeps its prior value.
		this.outParam = JsonUtility.FromJson<OutParameter>( json );
	}
}
