/*
 * Holds the request and reply of an error-report call, whose six error fields travel as string
 * header parameters rather than a post body. A constructor runs Initialize, which creates InParam
 * and registers the header key names in the inherited hkeyNames list, and then fills InParam.
 * SetHeaderData copies InParam onto a command, and a SetOutParam overload or SetJsonData stores
 * the parsed reply in OutParam.
 */
using System;
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// エラー通知
/// </summary>
public class NwDataUserErrorNotification : NwDataBase
{
	#region Fileds
	//送信用パラメータ
	private InParameter inParam;

	//受信用パラメータ
	private OutParameter outParam;
	#endregion

	#region Constructor
	public NwDataUserErrorNotification()
	{
		Initialize();
	}

	public NwDataUserErrorNotification(
		string error_time,
		string error_type,
		string error_id,
		string api_number,
		string device_name,
		string os_version
	)
	{
		// Initialize must come first because it creates inParam; writing the fields before it
		// would hit a null reference.
		Initialize();
		inParam.error_time = error_time;
		inParam.error_type = error_type;
		inParam.error_id = error_id;
		inParam.api_number = api_number;
		inParam.device_name = device_name;
		inParam.os_version = os_version;
	}
    #endregion
    #region Properties
    public override string ApiName
    {
		get { return "/user/error_notification/"; }
	}

    public override int ApiNumber
    {
        get { return 104; }
    }
	
    public InParameter InParam
	{
		get { return inParam; }
	}
	
    public OutParameter OutParam
	{
		get { return outParam; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// Each call appends the full key list again, so it runs once per instance from a constructor;
	/// the last six names match the keys written by SetHeaderData.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();
		this.hkeyNames.Add("uid");
		this.hkeyNames.Add("cver");
		this.hkeyNames.Add("hkeys");
		this.hkeyNames.Add("atime");
		this.hkeyNames.Add("device");
		this.hkeyNames.Add("User-Agent");
		this.hkeyNames.Add("apstage");
		this.hkeyNames.Add("hash");
		this.hkeyNames.Add("sid");
		this.hkeyNames.Add("api_version");
		this.hkeyNames.Add("error_time");
		this.hkeyNames.Add("error_type");
		this.hkeyNames.Add("error_id");
		this.hkeyNames.Add("api_number");
		this.hkeyNames.Add("device_name");
		this.hkeyNames.Add("os_version");
	}

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
        cmd.SetHeaderStrParam("error_time", inParam.error_time);
        cmd.SetHeaderStrParam("error_type", inParam.error_type);
        cmd.SetHeaderStrParam("error_id", inParam.error_id);
        cmd.SetHeaderStrParam("api_number", inParam.api_number);
        cmd.SetHeaderStrParam("device_name", inParam.device_name);
        cmd.SetHeaderStrParam("os_version", inParam.os_version);
    }
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
        // Expects a wrapper with data and error parts; both outParam and the inherited error field
        // are replaced on every call.
        var ret = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = ret.data;
        error = ret.error;
	}

    public override void SetOutParam(NwParseBase parser, string text)
    {
        var ret = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = ret.data;
        error = ret.error;
    }

    public void SetJsonData(string json)
	{
		// Reads a bare OutParameter object rather than the wrapper and leaves error untouched;
		// JsonUtility matches JSON keys to field names.
		outParam = JsonUtility.FromJson<OutParameter>(json);
	}
	#endregion

	#region Input/Output
	public class InParameter
	{
		public string error_time = string.Empty;
		public string error_type = string.Empty;
		public string error_id = string.Empty;
		public string api_number = string.Empty;
		public string device_name = string.Empty;
		public string os_version = string.Empty;
	}

	[Serializable]
	public class OutParameter
	{
		public string status_code;
	}
	#endregion
}
