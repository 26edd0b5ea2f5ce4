using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// One page of the friend requests sent (/friend/request_list/).
/// </summary>
public class NwDataFriendRequestList : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataFriendRequestList()
	{
		Initialize();
	}

	public NwDataFriendRequestList(int page_count)
	{
		Initialize();

		this.inParam.page_count = page_count;
	}

	public override string ApiName
	{
		get{ return "/friend/request_list/";}
	}

	public override int ApiNumber
	{
		get{ return 1406;}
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
		public int page_count;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public Request[] request_list;
		public int show_count;
		public int friend_count;
		public int request_count;

		[System.Serializable]
		public class Request
		{
			public string user_code;
			public string user_name;
			public int user_level;
			public string illust_card_id;
			public int oshimen_id;
		}
	}
}
