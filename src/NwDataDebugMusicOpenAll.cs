using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Debug: opens every music (/debug/music_open_all/).
/// </summary>
public class NwDataDebugMusicOpenAll : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataDebugMusicOpenAll()
	{
		Initialize();
	}

	public override string ApiName
	{
		get{ return "/debug/music_open_all/";}
	}

	public override int ApiNumber
	{
		get{ return 100007;}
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
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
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
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
	}
}
