/*
 * Describes the "/user/login/" request with API number 103. It holds the nine header key names to
 * sign and the fields expected in the reply. NwCmdUserLogin builds its URL and sorting value from
 * ApiName and ApiNumber. It signs the keys in HkeyNames order and calls SetOutParam with the
 * response body.
 */
using UnityEngine;

public class NwDataUserLogin : NwDataBase
{
	private InParameter inParam;
	private OutParameter outParam;

	public NwDataUserLogin()
	{
		Initialize();
	}

	public override string ApiName
	{
		get { return "/user/login/"; }
	}

	public override int ApiNumber
	{
		get { return 103; }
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
	/// Order matters here. NwCmdUserLogin uses this very list as its signing order, so moving a
	/// name changes both the key list and the hash source.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();
		hkeyNames.Add("uid");
		hkeyNames.Add("cver");
		hkeyNames.Add("pwd");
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
		outParam = JsonUtility.FromJson<NwDataUserLogin.OutParameter>(json);
	}

	public class InParameter
	{

		public InParameter()
		{
		}

	}

	/// <summary>
	/// JsonUtility fills client_statekey from a JSON array. The int and bool fields keep 0 and
	/// false when their keys are absent.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public string uid;
		public string sid;
		public int tutorial_progress;
		public bool is_login_ktid;
		public bool is_login_landalin;
		public string server_date;
		public int asset_version;
		public int api_version;
		public string[] client_statekey;

		public OutParameter()
		{
		}

	}

}
