using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// One page of the cards that can be released (/card/release_list/).
/// </summary>
public class NwDataCardReleaseList : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	/// <summary>
	/// Leaves every request parameter at 0 or false, and SetHeaderData then sends those values as
	/// they are.
	/// </summary>
	public NwDataCardReleaseList()
	{
		Initialize();
	}

	public NwDataCardReleaseList(int page_count, int sort_id, bool is_asc, int genre_filter_id, int idle_filter_id, int category_filter_id, int brand_filter_id)
	{
		// Must come first. Initialize creates inParam, so before it the assignments below would
		// hit null, and after them it would replace the values.
		Initialize();

		this.inParam.page_count = page_count;
		this.inParam.sort_id = sort_id;
		this.inParam.is_asc = is_asc;
		this.inParam.genre_filter_id = genre_filter_id;
		this.inParam.idle_filter_id = idle_filter_id;
		this.inParam.category_filter_id = category_filter_id;
		this.inParam.brand_filter_id = brand_filter_id;
	}

	public override string ApiName
	{
		get{ return "/card/release_list/";}
	}

	public override int ApiNumber
	{
		get{ return 606;}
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
		// A second call replaces inParam, which drops parameters already set, and adds every
		// header name again.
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

		// These are this request's own names; each matches a header key that SetHeaderData sets.
		hkeyNames.Add("page_count");
		hkeyNames.Add("sort_id");
		hkeyNames.Add("is_asc");
		hkeyNames.Add("genre_filter_id");
		hkeyNames.Add("idle_filter_id");
		hkeyNames.Add("category_filter_id");
		hkeyNames.Add("brand_filter_id");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("page_count", inParam.page_count);
		cmd.SetHeaderIntParam("sort_id", inParam.sort_id);
		cmd.SetHeaderBoolParam("is_asc", inParam.is_asc);
		cmd.SetHeaderIntParam("genre_filter_id", inParam.genre_filter_id);
		cmd.SetHeaderIntParam("idle_filter_id", inParam.idle_filter_id);
		cmd.SetHeaderIntParam("category_filter_id", inParam.category_filter_id);
		cmd.SetHeaderIntParam("brand_filter_id", inParam.brand_filter_id);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// Both outParam and error are overwritten, so nothing from an earlier reply remains.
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
		// JsonUtility matches public field names to JSON keys, so a renamed field below is
		// silently left at its default. error is left as it was.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	/// <summary>
	/// Request parameters, sent as headers of the same names.
	/// </summary>
	public class InParameter
	{
		public int page_count;
		public int sort_id;
		public bool is_asc;
		public int genre_filter_id;
		public int idle_filter_id;
		public int category_filter_id;
		public int brand_filter_id;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public int card_count;
		public int show_count;
		public Card[] card_list;

		[System.Serializable]
		public class Card
		{
			public string card_id;
			public string card_name;
			public string illust_chara_id;
			public int evolution_type;
			public int next_exp;
			public string skill_name;
			public string skill_description;
			public int code_id;
			public string code;
			public bool has_voice;
			public EvolutionData evolution_data;

			[System.Serializable]
			public class EvolutionData
			{
				public int next_evolution_type;
				public Material[] material_list;

				[System.Serializable]
				public class Material
				{
					public int material_id;
					public string material_name;
					public int possession_count;
					public int need_count;
				}
			}
		}
	}
}
