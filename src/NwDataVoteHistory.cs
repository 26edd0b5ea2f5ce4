/*
 * Requests the vote history for one vote_id, sent as an integer header, and receives an array of
 * entries, each pairing a unit_id_list string with a vote_count. The constructor creates InParam
 * through Initialize before setting vote_id; SetHeaderData writes it to the command, and
 * SetOutParam or SetJsonData stores the decoded reply.
 */
using System;
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// 投票履歴
/// </summary>
public class NwDataVoteHistory : NwDataBase
{
	#region Fileds
	//送信用パラメータ
	private InParameter inParam;

	//受信用パラメータ
	private OutParameter outParam;
	#endregion

	#region Constructor
	public NwDataVoteHistory()
	{
		Initialize();
	}

	public NwDataVoteHistory(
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
		get { return "/vote/history/"; }
	}

    public override int ApiNumber
    {
        get { return 1602; }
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
		// Creates a fresh InParameter, so a second call would also discard a vote_id already set,
		// besides appending the key names twice.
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
		public VoteHistory[] vote_history_list;

		/// <summary>
		/// The nested type is marked Serializable because JsonUtility only fills nested objects of
		/// serializable classes.
		/// </summary>
		[Serializable]
		public class VoteHistory
		{
			public string unit_id_list;
			public int vote_count;
		}
	}
	#endregion
}
