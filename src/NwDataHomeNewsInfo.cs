using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// One news article (/home/news_info/).
/// </summary>
public class NwDataHomeNewsInfo : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataHomeNewsInfo()
	{
		Initialize();
	}

	public NwDataHomeNewsInfo(int news_id)
	{
		Initialize();

		this.inParam.news_id = news_id;
	}

	public override string ApiName
	{
		get{ return "/home/news_info/";}
	}

	public override int ApiNumber
	{
		get{ return 302;}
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

		hkeyNames.Add("news_id");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("news_id", inParam.news_id);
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
		public int news_id;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public string caption;
		public string message;
		public string link_name;
		public EventBannerData event_banner_data;

		[System.Serializable]
		public class EventBannerData
		{
			public int banner_id;
			public string resource_path;
			public string resource_hash;
			public string link_name;
			public int link_type;
		}
	}
}
