using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Rates and lineup of a gacha (/gacha/info/).
/// </summary>
public class NwDataGachaInfo : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataGachaInfo()
	{
		Initialize();
	}

	public NwDataGachaInfo(int gacha_id)
	{
		Initialize();

		this.inParam.gacha_id = gacha_id;
	}

	public override string ApiName
	{
		get{ return "/gacha/info/";}
	}

	public override int ApiNumber
	{
		get{ return 702;}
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

		hkeyNames.Add("gacha_id");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("gacha_id", inParam.gacha_id);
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
		public int gacha_id;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public RareRate[] rare_rate_list;
		public SuperRareRate[] super_rare_rate_list;

		[System.Serializable]
		public class RareRate
		{
			public int rare;
			public string rate;
			public Card[] card_list;

			[System.Serializable]
			public class Card
			{
				public string card_id;
				public string card_name;
				public int category;
				public int genre;
				public bool is_pickup;
				public string rate;
			}
		}

		[System.Serializable]
		public class SuperRareRate
		{
			public int rare;
			public string rate;
			public Card[] card_list;

			[System.Serializable]
			public class Card
			{
				public string card_id;
				public string card_name;
				public int category;
				public int genre;
				public bool is_pickup;
				public string rate;
			}
		}
	}
}
