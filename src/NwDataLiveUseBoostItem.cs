/*
 * Sends a "/live/use_boost_item/" request carrying an item id, a count and two flags as headers,
 * and reads back the remaining boost item count and a boost time in seconds. Each constructor must
 * call Initialize before assigning, because that is where inParam is created and the header names
 * are registered. The four names Initialize adds last match the four SetHeaderData calls.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataLiveUseBoostItem : NwDataBase
{
	public override string ApiName { get { return "/live/use_boost_item/"; } }
	public override int ApiNumber { get { return 816; } }

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class UserData
		{
			public int after_boost_item_count;
			public int boost_time_second;
		}

		public UserData user_data;
	}

	public class InParameter
	{
		/// <summary>
		/// These fields have no initializers, so the parameterless constructor leaves 0, 0, false
		/// and false.
		/// </summary>
		public int use_item_id;
		public int boost_item_count;
		public bool is_use_boost_item;
		public bool is_window_disable;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataLiveUseBoostItem() {
		Initialize();
	}

	public NwDataLiveUseBoostItem( int use_item_id, int boost_item_count, bool is_use_boost_item, bool is_window_disable ) {
		Initialize();
		inParam.use_item_id = use_item_id;
		inParam.boost_item_count = boost_item_count;
		inParam.is_use_boost_item = is_use_boost_item;
		inParam.is_window_disable = is_window_disable;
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
		hkeyNames.Add( "boost_item_count" );
		hkeyNames.Add( "is_use_boost_item" );
		hkeyNames.Add( "is_window_disable" );
	}

	public void SetPostData( NwCmdBase cmd ) {
	}

	public void SetHeaderData( NwCmdBase cmd ) {
		cmd.SetHeaderIntParam( "use_item_id", inParam.use_item_id );
		cmd.SetHeaderIntParam( "boost_item_count", inParam.boost_item_count );
		// The two flags go through SetHeaderBoolParam, and NwCmdBase decides how a bool is written
		// into the header.
		cmd.SetHeaderBoolParam( "is_use_boost_item", inParam.is_use_boost_item );
		cmd.SetHeaderBoolParam( "is_window_disable", inParam.is_window_disable );
	}

	public override void SetOutParam( NwParseBase parser, byte[] bytes ) {
		// Both data and error are taken from the parsed Result, replacing what a previous parse
		// stored.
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
		this.outParam = JsonUtility.FromJson<OutParameter>( json );
	}
}
