/*
 * Requests the result of one vote by vote_id and receives a list of entries, each a unit_id_list
 * string with its vote_count; the shape matches the history reply but is decoded as its own type.
 * The constructor calls Initialize before writing vote_id, SetHeaderData sends it as an integer
 * header, and a SetOutParam overload stores both data and error.
 */
using System;
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// 投票結果
/// </summary>
public class NwDataVoteResult : NwDataBase
{
	#region Fileds
	//送信用パラメータ
	private InParameter inParam;

	//受信用パラメータ
	private OutParameter outParam;
	#endregion

	#region Constructor
	public NwDataVoteResult()
	{
		Initialize();
	}

	public NwDataVoteResult(
		int vote_id
	)
	{
		Initialize();
		inParam.vote_id = vote_id;
	}
    #endregion
    #region Properties
    public override string ApiName
    {
		get { return "/vote/result/"; }
	}

    public override int ApiNumber
    {
        get { return 1603; }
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
		this.hkeyNames.Add("vote_id");
	}

    public void SetPostData(NwCmdBase cmd)
    {
    }

    /// <summary>
    /// Only vote_id is sent; the key list built in Initialize ends with the same name.
    /// </summary>
    public void SetHeaderData(NwCmdBase cmd)
    {
        cmd.SetHeaderIntParam("vote_id", inParam.vote_id);
    }
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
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

    /// <summary>
    /// Unlike SetOutParam, this parses an unwrapped OutParameter and does not change error, so an
    /// earlier error value remains.
    /// </summary>
    public void SetJsonData(string json)
	{
		outParam = JsonUtility.FromJson<OutParameter>(json);
	}
	#endregion

	#region Input/Output
	public class InParameter
	{
		public int vote_id;
	}

	[Serializable]
	public class OutParameter
	{
		public VoteResult[] vote_result_list;

		[Serializable]
		public class VoteResult
		{
			public string unit_id_list;
			public int vote_count;
		}
	}
	#endregion
}
