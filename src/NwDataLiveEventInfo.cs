using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// An event's state, rewards and rankings (/live/event_info/).
/// </summary>
public class NwDataLiveEventInfo : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	/// <summary>
	/// event_id stays 0 unless it is set through InParam afterwards.
	/// </summary>
	public NwDataLiveEventInfo()
	{
		Initialize();
	}

	public NwDataLiveEventInfo(int event_id)
	{
		// Initialize creates inParam, so it has to come before the event_id assignment.
		Initialize();

		this.inParam.event_id = event_id;
	}

	public override string ApiName
	{
		get{ return "/live/event_info/";}
	}

	public override int ApiNumber
	{
		get{ return 811;}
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
		// A repeat call swaps in a new InParameter, which loses event_id, and appends every header
		// name again.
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

		// Must match the key that SetHeaderData writes.
		hkeyNames.Add("event_id");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("event_id", inParam.event_id);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// outParam and error are both replaced from the parsed envelope.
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
		// JsonUtility binds by field name, so the names below must stay equal to the JSON keys.
		// error is left unchanged.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	/// <summary>
	/// Request parameters, sent as headers of the same names.
	/// </summary>
	public class InParameter
	{
		public int event_id;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public EventData event_data;

		[System.Serializable]
		public class UserData
		{
			public int live_ticket;
			public int event_ticket;
			public int event_boost_second;
		}

		[System.Serializable]
		public class EventData
		{
			public int event_id;
			public int event_type;
			public int open_type;
			public int event_point;
			public int ranking;
			public int need_ranking_event_point;
			public bool has_score_ranking;
			public bool is_use_live_ticket;
			public string change_asset_suffix;
			/// <summary>
			/// Dates are kept as the strings received; nothing here parses them.
			/// </summary>
			public string start_date;
			public string end_date;
			public string last_update_ranking_date;
			public ScoreRanking[] score_ranking_list;
			public PointReward[] point_reward_list;
			public RankingReward[] ranking_reward_list;
			public ScenarioData scenario_data;

			[System.Serializable]
			public class ScoreRanking
			{
				public int level_type;
				public int ranking;
				public int score;
			}

			[System.Serializable]
			public class PointReward
			{
				public int event_point;
				public string item_name;
				public string item_id;
				public int item_type;
				public int item_count;
				/// <summary>
				/// option_json holds JSON as text; it is not parsed into an object here.
				/// </summary>
				public string option_json;
			}

			[System.Serializable]
			public class RankingReward
			{
				public int start_ranking;
				public int end_ranking;
				public Reward[] reward_list;

				[System.Serializable]
				public class Reward
				{
					public int item_type;
					public string item_id;
					public string item_name;
					public string option_json;
					public int item_count;
				}
			}

			[System.Serializable]
			public class ScenarioData
			{
				public int corner_id;
				public string story_title;
			}
		}
	}
}
