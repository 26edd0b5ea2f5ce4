using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Debug: sends a present (/debug/present/).
/// </summary>
public class NwDataDebugPresent : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataDebugPresent()
	{
		Initialize();
	}

	public NwDataDebugPresent(int item_type, string item_id, int item_count)
	{
		Initialize();

		this.inParam.item_type = item_type;
		this.inParam.item_id = item_id;
		this.inParam.item_count = item_count;
	}

	public override string ApiName
	{
		get{ return "/debug/present/";}
	}

	public override int ApiNumber
	{
		get{ return 100008;}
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

		hkeyNames.Add("item_type");
		hkeyNames.Add("item_id");
		hkeyNames.Add("item_count");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("item_type", inParam.item_type);
		cmd.SetHeaderStrParam("item_id", inParam.item_id);
		cmd.SetHeaderIntParam("item_count", inParam.item_count);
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
		public int item_type;
		public string item_id;
		public int item_count;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
	}
}
