using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// The news list (current or past) and its banners (/home/news_list/).
/// </summary>
public class NwDataHomeNewsList : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataHomeNewsList()
	{
		Initialize();
	}

	public NwDataHomeNewsList(bool is_history)
	{
		Initialize();

		this.inParam.is_history = is_history;
	}

	public override string ApiName
	{
		get{ return "/home/news_list/";}
	}

	public override int ApiNumber
	{
		get{ return 301;}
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

		hkeyNames.Add("is_history");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderBoolParam("is_history", inParam.is_history);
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
		public bool is_history;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public News[] news_list;
		public EventBanner[] event_banner_list;

		[System.Serializable]
		public class News
		{
			public int news_id;
			public string caption;
			public string update_at;
		}

		[System.Serializable]
		public class EventBanner
		{
			public int banner_id;
			public string resource_path;
			public string resource_hash;
			public string link_name;
			public int link_type;
		}
	}
}
