/*
 * Carries a vote submission: five integer fields go out as header parameters, and the reply holds
 * an item_id and a vote_item_count. Initialize builds InParam and lists the header keys, the
 * five-argument constructor fills InParam, SetHeaderData copies it onto a command through the
 * integer overload, and SetOutParam or SetJsonData fills OutParam.
 */
using System;
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// 投票送信
/// </summary>
public class NwDataVoteCast : NwDataBase
{
	#region Fileds
	//送信用パラメータ
	private InParameter inParam;

	//受信用パラメータ
	private OutParameter outParam;
	#endregion

	#region Constructor
	public NwDataVoteCast()
	{
		Initialize();
	}

	public NwDataVoteCast(
		int vote_id,
		int select_one_id,
		int select_two_id,
		int vote_count,
		int possession_vote_item_count
	)
	{
		// Runs before the assignments because it creates the InParameter they write into.
		Initialize();
		inParam.vote_id = vote_id;
		inParam.select_one_id = select_one_id;
		inParam.select_two_id = select_two_id;
		inParam.vote_count = vote_count;
		inParam.possession_vote_item_count = possession_vote_item_count;
	}
    #endregion
    #region Properties
    public override string ApiName
    {
		get { return "/vote/cast/"; }
	}

    public override int ApiNumber
    {
        get { return 1601; }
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
	/// Appends to the inherited key list on every call, so each constructor calls it exactly once;
	/// the trailing five names must stay in step with the keys in SetHeaderData.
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
		this.hkeyNames.Add("vote_id");
		this.hkeyNames.Add("select_one_id");
		this.hkeyNames.Add("select_two_id");
		this.hkeyNames.Add("vote_count");
		this.hkeyNames.Add("possession_vote_item_count");
	}

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
        cmd.SetHeaderIntParam("vote_id", inParam.vote_id);
        cmd.SetHeaderIntParam("select_one_id", inParam.select_one_id);
        cmd.SetHeaderIntParam("select_two_id", inParam.select_two_id);
        cmd.SetHeaderIntParam("vote_count", inParam.vote_count);
        cmd.SetHeaderIntParam("possession_vote_item_count", inParam.possession_vote_item_count);
    }
    /// <summary>
    /// Both overloads parse the same wrapper type and overwrite outParam and error together,
    /// differing only in whether the reply arrives as bytes or text.
    /// </summary>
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

    public void SetJsonData(string json)
	{
		outParam = JsonUtility.FromJson<OutParameter>(json);
	}
	#endregion

	#region Input/Output
	public class InParameter
	{
		public int vote_id;
		public int select_one_id;
		public int select_two_id;
		public int vote_count;
		public int possession_vote_item_count;
	}

	/// <summary>
	/// Serializable lets JsonUtility in SetJsonData fill this class by field name.
	/// </summary>
	[Serializable]
	public class OutParameter
	{
		public int item_id;
		public int vote_item_count;
	}
	#endregion
}
