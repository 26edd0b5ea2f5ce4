using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Locks or unlocks a card (/card/lock/).
/// </summary>
public class NwDataCardLock : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataCardLock()
	{
		Initialize();
	}

	public NwDataCardLock(string card_id, bool is_lock)
	{
		Initialize();

		this.inParam.card_id = card_id;
		this.inParam.is_lock = is_lock;
	}

	public override string ApiName
	{
		get{ return "/card/lock/";}
	}

	public override int ApiNumber
	{
		get{ return 609;}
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

		hkeyNames.Add("card_id");
		hkeyNames.Add("is_lock");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderStrParam("card_id", inParam.card_id);
		cmd.SetHeaderBoolParam("is_lock", inParam.is_lock);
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
		public string card_id;
		public bool is_lock;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public LockCard lock_card;

		[System.Serializable]
		public class LockCard
		{
			public string card_id;
			public bool is_lock;
		}
	}
}
