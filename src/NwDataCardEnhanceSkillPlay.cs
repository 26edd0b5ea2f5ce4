using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Raises a card's skill level (/card/enhance_skill_play/).
/// </summary>
public class NwDataCardEnhanceSkillPlay : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataCardEnhanceSkillPlay()
	{
		Initialize();
	}

	public NwDataCardEnhanceSkillPlay(string enhance_card_id, int enhance_card_skill_level)
	{
		Initialize();

		this.inParam.enhance_card_id = enhance_card_id;
		this.inParam.enhance_card_skill_level = enhance_card_skill_level;
	}

	public override string ApiName
	{
		get{ return "/card/enhance_skill_play/";}
	}

	public override int ApiNumber
	{
		get{ return 616;}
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

		hkeyNames.Add("enhance_card_id");
		hkeyNames.Add("enhance_card_skill_level");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderStrParam("enhance_card_id", inParam.enhance_card_id);
		cmd.SetHeaderIntParam("enhance_card_skill_level", inParam.enhance_card_skill_level);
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
		public string enhance_card_id;
		public int enhance_card_skill_level;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public EnhanceCardData enhance_card_data;

		[System.Serializable]
		public class UserData
		{
			public int fan_club_point;
		}

		[System.Serializable]
		public class EnhanceCardData
		{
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
