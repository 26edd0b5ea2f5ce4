/*
 * Describes the "/user/entry/" request with API number 101. It holds the seven header key names to
 * sign, in order, and the three string fields expected in the reply. SetOutParam copies both data
 * and error from a Result-wrapped body. SetJsonData reads the bare OutParameter and leaves Error
 * untouched.
 */
using UnityEngine;

public class NwDataUserEntry : NwDataBase
{
	private InParameter inParam;
	private OutParameter outParam;

	public NwDataUserEntry()
	{
		Initialize();
	}

	public override string ApiName
	{
		get { return "/user/entry/"; }
	}

	public override int ApiNumber
	{
		get { return 101; }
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
	/// Appends to the inherited list, so the names keep exactly this order only if it runs once, as
	/// the constructor does. A second call repeats all seven.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();
		hkeyNames.Add("tkey");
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

	/// <summary>
	/// Copies data and error together even when one of them is null. The shown command classes
	/// treat a null Error as success.
	/// </summary>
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
		outParam = JsonUtility.FromJson<NwDataUserEntry.OutParameter>(json);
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
		public string uid;
		public string pwd;
		public string token;

		public OutParameter()
		{
		}

	}

}
