using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Searches users by id or name (/friend/search/).
/// </summary>
public class NwDataFriendSearch : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataFriendSearch()
	{
		Initialize();
	}

	public NwDataFriendSearch(string search_id, string search_name, int page_count)
	{
		Initialize();

		this.inParam.search_id = search_id;
		this.inParam.search_name = search_name;
		this.inParam.page_count = page_count;
	}

	public override string ApiName
	{
		get{ return "/friend/search/";}
	}

	public override int ApiNumber
	{
		get{ return 1403;}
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

		hkeyNames.Add("search_id");
		hkeyNames.Add("search_name");
		hkeyNames.Add("page_count");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderStrParam("search_id", inParam.search_id);
		cmd.SetHeaderStrParam("search_name", inParam.search_name);
		cmd.SetHeaderIntParam("page_count", inParam.page_count);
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
		public string search_id;
		public string search_name;
		public int page_count;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public SearchUser[] search_user_list;
		public int hit_user_count;
		public int show_count;
		public int friend_count;

		[System.Serializable]
		public class SearchUser
		{
			public string user_code;
			public string user_name;
			public int user_level;
			public string illust_card_id;
			public int oshimen_id;
			public bool is_requesting;
		}
	}
}
