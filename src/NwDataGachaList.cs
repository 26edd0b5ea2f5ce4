using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// The gachas on offer and the user's tickets (/gacha/list/).
/// </summary>
public class NwDataGachaList : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataGachaList()
	{
		Initialize();
	}

	public override string ApiName
	{
		get{ return "/gacha/list/";}
	}

	public override int ApiNumber
	{
		get{ return 700;}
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
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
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
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public Gacha[] gacha_list;

		[System.Serializable]
		public class UserData
		{
			public int carddass_ticket;
			public int premium_ticket;
			public int premium_ten_pack_ticket;
		}

		[System.Serializable]
		public class Gacha
		{
			public int gacha_id;
			public int img_id;
			public int gacha_type;
			public string gacha_name;
			public string description;
			public string start_at;
			public string end_at;
			public bool is_daily_once;
			public Pack[] pack_list;

			[System.Serializable]
			public class Pack
			{
				public int pack_id;
				public string product_id;
				public int use_ticket_count;
				public int get_card_count;
				public string present_name;
			}
		}
	}
}
