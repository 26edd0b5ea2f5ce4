/*
 * Describes the "/application/boot/" request with API number 100. It holds the eight header key
 * names to sign and the shape of the reply. Replies reach OutParam and Error in one of two ways.
 * SetOutParam parses a Result-wrapped body and copies both its data and its error. SetJsonData
 * reads a bare OutParameter from JSON and leaves Error as it was.
 */
using UnityEngine;

public class NwDataApplicationBoot : NwDataBase
{
	private InParameter inParam;
	private OutParameter outParam;

	public NwDataApplicationBoot()
	{
		Initialize();
	}

	public override string ApiName
	{
		get { return "/application/boot/"; }
	}

	public override int ApiNumber
	{
		get { return 100; }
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
	/// Called by the constructor. It appends to the inherited hkeyNames list instead of replacing
	/// it, so each further call adds all eight names again.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();
		hkeyNames.Add("cver");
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
		outParam = JsonUtility.FromJson<NwDataApplicationBoot.OutParameter>(json);
	}

	public class InParameter
	{

		public InParameter()
		{
		}

	}

	/// <summary>
	/// SetJsonData fills these public fields through JsonUtility, which matches JSON keys to field
	/// names exactly. A key with no matching field is ignored, and a missing key leaves its field
	/// null.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public string server_addr;
		public string ap_stage;
		public string asset_server_addr;
		public string resource_server_addr;

		public OutParameter()
		{
		}

	}

}
