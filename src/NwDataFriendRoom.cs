using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Another user's room: profile, deck and goods (/friend/room/).
/// </summary>
public class NwDataFriendRoom : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataFriendRoom()
	{
		Initialize();
	}

	public NwDataFriendRoom(string user_code)
	{
		Initialize();

		this.inParam.user_code = user_code;
	}

	public override string ApiName
	{
		get{ return "/friend/room/";}
	}

	public override int ApiNumber
	{
		get{ return 1401;}
	}

	public InParameter InParam
	{
		get{ return inParam;}
	}

	public OutParameter OutParam
	{
		get{ return outParam;}
	}

	/// <summary>
	/// Appends to hkeyNames without clearing; run it only once per instance.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();

		hkeyNames.Add("uid");
		hkeyNames.Add("cver");
		hkeyNames.Add("hkeys");
		hkeyNames.Add("atime");
		hkeyNames.Add("device");
		hkeyNames.Add("User-Agent");
		hkeyNames.Add("apstage");
		hkeyNames.Add("hash");
		hkeyNames.Add("sid");
		hkeyNames.Add("api_version");

		hkeyNames.Add("user_code");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderStrParam("user_code", inParam.user_code);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		this.outParam = result.data;
		this.error = result.error;
	}

	public override void SetOutParam(NwParseBase parser, string text)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
		this.outParam = result.data;
		this.error = result.error;
	}

	/// <summary>
	/// Reads a bare OutParameter (no envelope), as the tutorial's stored replies are.
	/// </summary>
	public void SetJsonData(string json)
	{
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	/// <summary>
	/// Request parameters, sent as headers of the same names.
	/// </summary>
	public class InParameter
	{
		public string user_code;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public string user_name;
		public int user_level;
		public string user_comment;
		public int deck_ap;
		public int status_code;
		public bool is_greeting;
		public string illust_card_id;
		public int oshimen_id;
		public int get_fan_club_point;
		public int remain_count;
		public DeckCard[] deck_card_list;
		public RoomInfo[] room_info;
		public ClearData s_rank_clear_data;
		public ClearData full_combo_data;

		[System.Serializable]
		public class DeckCard
		{
			public string card_id;
			public int category;
			public int genre;
			public int brand_id;
			public int rare;
			public int ap;
			public string compatibility;
			public int level;
			public int series_id;
			public int pile_count;
			public int evolution_type;
		}

		[System.Serializable]
		public class RoomInfo
		{
			public Goods[] goods_list;

			[System.Serializable]
			public class Goods
			{
				public int goods_type;
				public int goods_id;
			}
		}

		[System.Serializable]
		public class ClearData
		{
			public int easy_count;
			public int normal_count;
			public int hard_count;
		}
	}
}
