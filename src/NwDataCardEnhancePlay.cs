/*
 * Wraps one enhance request and its reply. A constructor fills InParameter, Initialize registers
 * the header key names, SetHeaderData copies the three id strings into headers, and a SetOutParam
 * overload unpacks the parsed reply envelope into outParam and error. SetPostData adds nothing, so
 * the request carries only headers. SetJsonData is the only path that fills outParam without
 * touching error.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Enhances a card with material cards and items (/card/enhance_play/).
/// </summary>
public class NwDataCardEnhancePlay : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataCardEnhancePlay()
	{
		Initialize();
	}

	public NwDataCardEnhancePlay(string enhance_card_id, string material_card_ids, string material_item_ids)
	{
		// Fields are assigned after Initialize because Initialize replaces inParam with a fresh,
		// empty object.
		Initialize();

		this.inParam.enhance_card_id = enhance_card_id;
		this.inParam.material_card_ids = material_card_ids;
		this.inParam.material_item_ids = material_item_ids;
	}

	public override string ApiName
	{
		get{ return "/card/enhance_play/";}
	}

	public override int ApiNumber
	{
		get{ return 612;}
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
		// A repeated call would drop any values already set on InParam.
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

		// These three names are the same strings SetHeaderData writes as headers.
		hkeyNames.Add("enhance_card_id");
		hkeyNames.Add("material_card_ids");
		hkeyNames.Add("material_item_ids");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// The id lists are passed through as single strings with no splitting or joining, so the
		// caller builds them in the form the server reads.
		cmd.SetHeaderStrParam("enhance_card_id", inParam.enhance_card_id);
		cmd.SetHeaderStrParam("material_card_ids", inParam.material_card_ids);
		cmd.SetHeaderStrParam("material_item_ids", inParam.material_item_ids);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		// Both fields are overwritten on every parse, so nothing from an earlier reply survives a
		// later one.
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
		public string enhance_card_id;
		public string material_card_ids;
		public string material_item_ids;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public UpdateCard[] update_card_list;

		[System.Serializable]
		public class UserData
		{
			public int fan_club_point;
		}

		[System.Serializable]
		public class UpdateCard
		{
			/// <summary>
			/// JsonUtility maps reply keys to fields by exact name, so these names must match the
			/// reply's keys.
			/// </summary>
			public string card_id;
			public int version;
			public int category;
			public int genre;
			public int brand_id;
			public int rare;
			public int ap;
			public string compatibility;
			public int level;
			public int max_level;
			public int series_id;
			public string create_at;
			public int pile_count;
			public int costume_id;
			public int bp;
			public SkillData skill_data;

			[System.Serializable]
			public class SkillData
			{
				public int skill_id;
				public int skill_level;
				public int max_skill_level;
			}
		}
	}
}
