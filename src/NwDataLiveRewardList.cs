/*
 * Requests "/live/reward_list/" for one master id, sent as a header, and receives an array of
 * reward name strings. It overrides only ApiName, so ApiNumber is whatever NwDataBase supplies.
 * Replies arrive only through the two SetOutParam overloads.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataLiveRewardList : NwDataBase
{
	public override string ApiName { get { return "/live/reward_list/"; } }

	/// <summary>
	/// Unlike the other reply types here, this class carries no [System.Serializable] mark, and
	/// parsing goes through the NwParseBase parser.
	/// </summary>
	public class OutParameter
	{
		public string[] reward_name_list;
	}

	public class InParameter
	{
		public int select_master_id = 0;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataLiveRewardList()
	{
		Initialize();
	}

	public NwDataLiveRewardList(int select_master_id)
	{
		Initialize();
		// Set after Initialize, which replaces inParam with a fresh object holding 0.
		inParam.select_master_id = select_master_id;
	}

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
		hkeyNames.Add("select_master_id");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("select_master_id", inParam.select_master_id);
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
}
