/*
 * Requests the details of one vote by vote_id, sent as an integer header, and receives a
 * vote_set_id plus a list of votes. Each vote carries its start and end time, open_type,
 * description, a vote item record and a list of decided units. Construction runs Initialize, which
 * makes InParam and registers the header keys; SetHeaderData sends vote_id, and SetOutParam or
 * SetJsonData fill OutParam.
 */
using System;
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// 投票情報取得
/// </summary>
public class NwDataVoteInfo : NwDataBase
{
	#region Fileds
	//送信用パラメータ
	private InParameter inParam;

	//受信用パラメータ
	private OutParameter outParam;
	#endregion

	#region Constructor
	public NwDataVoteInfo()
	{
		Initialize();
	}

	public NwDataVoteInfo(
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
		get { return "/vote/info/"; }
	}

    public override int ApiNumber
    {
        get { return 1600; }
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

    public void SetHeaderData(NwCmdBase cmd)
    {
        cmd.SetHeaderIntParam("vote_id", inParam.vote_id);
    }
    /// <summary>
    /// The wrapper's error part goes into the inherited error field, so callers can check it after
    /// parsing the same reply.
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
	}

	[Serializable]
	public class OutParameter
	{
		public int vote_set_id;
		public Vote[] vote_list;

		[Serializable]
		public class Vote
		{
			public int asset_id;
			public int select_unit_count;
			/// <summary>
			/// Times stay as strings; this class does no date parsing.
			/// </summary>
			public string start_time;
			public string end_time;
			public int open_type;
			public string about_description;
			public VoteItemData vote_item_data;
			public DecidedUnit[] decided_unit_list;

			/// <summary>
			/// Each nested type needs Serializable, or JsonUtility leaves the field holding it
			/// unfilled.
			/// </summary>
			[Serializable]
			public class VoteItemData
			{
				public int item_id;
				public int possession_item_count;
			}
			[Serializable]
			public class DecidedUnit
			{
				public string unit_id_list;
				public string description;
				public bool is_show;
			}
		}
	}
	#endregion
}
