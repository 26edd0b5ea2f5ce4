using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Greets a friend, which gives fan club points (/friend/greeting/).
/// </summary>
public class NwDataFriendGreeting : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataFriendGreeting()
	{
		Initialize();
	}

	public NwDataFriendGreeting(string user_code)
	{
		Initialize();

		this.inParam.user_code = user_code;
	}

	public override string ApiName
	{
		get{ return "/friend/greeting/";}
	}

	public override int ApiNumber
	{
		get{ return 1402;}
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

		hkeyNames.Add("user_code");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderStrParam("user_code", inParam.user_code);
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
		public string user_code;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public int get_fan_club_point;

		[System.Serializable]
		public class UserData
		{
			public int fan_club_point;
		}
	}
}
