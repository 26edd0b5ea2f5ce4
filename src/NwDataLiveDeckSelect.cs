using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// AP of each deck for the chosen music (/live/deck_select/).
/// </summary>
public class NwDataLiveDeckSelect : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataLiveDeckSelect()
	{
		Initialize();
	}

	public NwDataLiveDeckSelect(int select_master_id)
	{
		Initialize();

		this.inParam.select_master_id = select_master_id;
	}

	public override string ApiName
	{
		get{ return "/live/deck_select/";}
	}

	public override int ApiNumber
	{
		get{ return 802;}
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

		hkeyNames.Add("select_master_id");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("select_master_id", inParam.select_master_id);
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
		public int select_master_id;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public string bonus_series_ids;
		public int main_deck_id;
		public int myroom_bonus_ap;
		public int birthday_bonus_ap;
		public Deck[] deck_list;
		public LimitedApData limited_ap_data;

		[System.Serializable]
		public class Deck
		{
			public int total_ap;
			public int deck_ap;
			public int stage_bonus_ap;
			public int series_bonus_ap;
			public int brand_bonus_ap;
			public int genre_bonus_ap;
			public int event_costume_bonus_ap;
			public int oshimen_bonus_ap;
			public int weekly_bonus_type;
			public float weekly_bonus_count;
			public int discordance_total_ap;
			public string limited_ap_attention;
		}

		[System.Serializable]
		public class LimitedApData
		{
			public bool has_nongenre_limited;
			public string topsbottoms_rate;
			public LimitedAp[] limited_ap_list;

			[System.Serializable]
			public class LimitedAp
			{
				public int rarity;
				public int limited_ap;
			}
		}
	}
}
