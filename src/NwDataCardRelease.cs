using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Releases cards by their codes (/card/release/).
/// </summary>
public class NwDataCardRelease : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataCardRelease()
	{
		Initialize();
	}

	public NwDataCardRelease(string code_ids)
	{
		Initialize();

		this.inParam.code_ids = code_ids;
	}

	public override string ApiName
	{
		get{ return "/card/release/";}
	}

	public override int ApiNumber
	{
		get{ return 607;}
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

		hkeyNames.Add("code_ids");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderStrParam("code_ids", inParam.code_ids);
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
		public string code_ids;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public ReleaseCard[] release_card_list;

		[System.Serializable]
		public class UserData
		{
			public int card_count;
			public int fan_club_point;
			public int dri_fes_point;
		}

		[System.Serializable]
		public class ReleaseCard
		{
			public string card_id;
			public int ap;
			public int pile_count;
		}
	}
}
