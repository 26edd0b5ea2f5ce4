/*
 * Describes one request to "/live/recommend/": a master id and a card-id string go into InParam,
 * SetHeaderData writes both as request headers, and a parser later fills OutParam with a deck_data
 * block of AP totals and bonus breakdowns. All inputs travel as headers, and SetPostData adds
 * nothing. Either constructor runs Initialize first, which creates InParam and registers header
 * names in the inherited hkeyNames list.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataLiveRecommend : NwDataBase
{
	public override string ApiName { get { return "/live/recommend/"; } }
	public override int ApiNumber { get { return 807; } }

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class DeckData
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
			/// <summary>
			/// Declared as double, unlike the int counts around it, so the response can carry a
			/// fractional value here.
			/// </summary>
			public double weekly_bonus_count;
			public int discordance_total_ap;
			public string limited_ap_attention;
		}

		public DeckData deck_data;
	}

	public class InParameter
	{
		public int select_master_id = 0;
		public string recommend_card_ids = string.Empty;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataLiveRecommend()
	{
		Initialize();
	}

	public NwDataLiveRecommend(int select_master_id, string recommend_card_ids)
	{
		// Initialize must run first because it creates inParam, so assigning before it would hit a
		// null reference. Example: (12, "x") replaces the defaults 0 and empty string with 12 and
		// "x".
		Initialize();
		inParam.select_master_id = select_master_id;
		inParam.recommend_card_ids = recommend_card_ids;
	}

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
		hkeyNames.Add("recommend_card_ids");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("select_master_id", inParam.select_master_id);
		cmd.SetHeaderStrParam("recommend_card_ids", inParam.recommend_card_ids);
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

	public void SetJsonData(string json)
	{
		// Reads a bare OutParameter rather than a Result wrapper, and leaves error untouched.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}
}
