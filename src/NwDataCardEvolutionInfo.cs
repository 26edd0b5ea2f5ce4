using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// What evolving a card needs and what it gives (/card/evolution_info/).
/// </summary>
public class NwDataCardEvolutionInfo : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataCardEvolutionInfo()
	{
		Initialize();
	}

	public NwDataCardEvolutionInfo(string card_id)
	{
		Initialize();

		this.inParam.card_id = card_id;
	}

	public override string ApiName
	{
		get{ return "/card/evolution_info/";}
	}

	public override int ApiNumber
	{
		get{ return 614;}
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

		hkeyNames.Add("card_id");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderStrParam("card_id", inParam.card_id);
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
		public string card_id;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public EvolutionCardData evolution_card_data;

		[System.Serializable]
		public class UserData
		{
			public int fan_club_point;
		}

		[System.Serializable]
		public class EvolutionCardData
		{
			public int need_fan_club_point;
			public Material[] material_list;
			public int level;
			public int max_level;
			public int ap;
			public SkillData skill_data;

			[System.Serializable]
			public class Material
			{
				public int material_id;
				public string material_name;
				public int possession_count;
				public int need_count;
			}

			[System.Serializable]
			public class SkillData
			{
				public string skill_name;
				public string skill_description;
			}
		}
	}
}
