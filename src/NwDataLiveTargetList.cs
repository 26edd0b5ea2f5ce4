/*
 * Fetches the targets for one master id from "/live/target_list/". The id goes out as a header,
 * and the reply gives the current high score, high combo and clear count, together with score,
 * combo and clear target lists and a completion reward. Each target entry pairs its threshold with
 * the item granted for it.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataLiveTargetList : NwDataBase
{
	public override string ApiName { get { return "/live/target_list/"; } }
	public override int ApiNumber { get { return 803; } }

	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// The three target types share the item fields but differ in the name of the threshold
		/// field (score, combo, clear_count), so each list maps to its own class.
		/// </summary>
		[System.Serializable]
		public class ScoreTarget
		{
			public int score;
			public string item_name;
			public string item_id;
			public int item_type;
			public int item_count;
		}
		[System.Serializable]
		public class ComboTarget
		{
			public int combo;
			public string item_name;
			public string item_id;
			public int item_type;
			public int item_count;
		}
		[System.Serializable]
		public class ClearTarget
		{
			public int clear_count;
			public string item_name;
			public string item_id;
			public int item_type;
			public int item_count;
		}
		[System.Serializable]
		public class TargetCompletedData
		{
			public string item_name;
			public string item_id;
			public int item_type;
			public int item_count;
		}

		public int high_score;
		public int high_combo;
		public int clear_count;
		public ScoreTarget[] score_target_list;
		public ComboTarget[] combo_target_list;
		public ClearTarget[] clear_target_list;
		/// <summary>
		/// A single object rather than a list.
		/// </summary>
		public TargetCompletedData target_completed_data;
	}

	public class InParameter
	{
		public int select_master_id = 0;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataLiveTargetList()
	{
		Initialize();
	}

	public NwDataLiveTargetList(int select_master_id)
	{
		Initialize();
		inParam.select_master_id = select_master_id;
	}

	public void Initialize()
	{
		// A fresh InParameter resets select_master_id to 0, and the parameterless constructor
		// leaves that value in place.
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

	public void SetJsonData(string json)
	{
		// Unlike SetOutParam, this expects the reply fields at the top level with no Result
		// wrapper, and it does not touch error.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}
}
