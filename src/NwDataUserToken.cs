/*
 * Describes the "/user/token/" request with API number 102, whose reply carries a single token
 * field. NwCmdUserToken uses the HkeyNames list built here as its signing order. It reads OutParam
 * and Error once SetOutParam has parsed the body.
 */
using UnityEngine;

public class NwDataUserToken : NwDataBase
{
	private InParameter inParam;
	private OutParameter outParam;

	public NwDataUserToken()
	{
		Initialize();
	}

	public override string ApiName
	{
		get { return "/user/token/"; }
	}

	public override int ApiNumber
	{
		get { return 102; }
	}

	public InParameter InParam
	{
		get { return inParam; }
	}

	public OutParameter OutParam
	{
		get { return outParam; }
	}

	/// <summary>
	/// Seven names, added once by the constructor. Any further call appends all of them again to
	/// the same inherited list.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();
		hkeyNames.Add("uid");
		hkeyNames.Add("hkeys");
		hkeyNames.Add("atime");
		hkeyNames.Add("device");
		hkeyNames.Add("User-Agent");
		hkeyNames.Add("apstage");
		hkeyNames.Add("hash");
	}

	public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
	{
	}

	public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
	{
	}

	public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
	{
		var ret = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<OutParameter>>(bytes);
		outParam = ret.data;
		error = ret.error;
	}

	public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
	{
		var ret = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<OutParameter>>(text);
		outParam = ret.data;
		error = ret.error;
	}

	public void SetJsonData(string json)
	{
		outParam = JsonUtility.FromJson<NwDataUserToken.OutParameter>(json);
	}

	public class InParameter
	{

		public InParameter()
		{
		}

	}

	[System.Serializable]
	public class OutParameter
	{
		public string token;

		public OutParameter()
		{
		}

	}

}
