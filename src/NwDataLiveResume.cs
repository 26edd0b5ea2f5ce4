/*
 * Builds the "/live/resume/" request from a master id, a deck id and a list of event ids, all sent
 * as headers, and holds the parsed reply. The reply carries stage and costume data, combo and
 * bonus figures, score targets, fan service entries and per-card skill definitions. Construct the
 * object through the three-argument constructor, or assign InParam.event_ids before SetHeaderData
 * runs.
 */
using VELBEVEX.Network;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class NwDataLiveResume : NwDataBase
{
	public override string ApiName { get { return "/live/resume/"; } }
	public override int ApiNumber { get { return 810; } }

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class ScoreTarget
		{
			public int score;
		}
		[System.Serializable]
		public class FanService
		{
			public int fan_service_id;
			public int rare;
			public int target_ap;
		}
		[System.Serializable]
		public class SkillMaster
		{
			public string card_id;
			public int skill_id;
			public string skill_name;
			public int trigger_timing;
			/// <summary>
			/// Trigger and fire types and values arrive as strings and are stored unparsed.
			/// </summary>
			public string trigger_types;
			public string trigger_values;
			public double effect_time;
			public int fire_timing;
			public string fire_types;
			public string fire_values;
			public int effect_type;
			public int effect_value;
		}

		public int live_stage_id;
		/// <summary>
		/// Costume ids come as one string, and this class does not split it.
		/// </summary>
		public string back_costume_ids;
		public int full_combo_count;
		public int miss_fan_service_count;
		public int full_combo_bonus_point;
		public int full_perfect_bonus_point;
		public ScoreTarget[] score_target_list;
		public FanService[] fan_service_list;
		public SkillMaster[] skill_master_list;
		public int series_comp_anime_id;
		public string result_at;
	}

	public class InParameter
	{
		public int select_master_id = 0;
		public int select_deck_id = 0;
		/// <summary>
		/// Null by default, unlike the other inputs; only the three-argument constructor or a
		/// caller assignment replaces it.
		/// </summary>
		public List<string> event_ids = null;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataLiveResume()
	{
		Initialize();
	}

	public NwDataLiveResume(int select_master_id, int select_deck_id, List<string> event_ids)
	{
		Initialize();
		inParam.select_master_id = select_master_id;
		inParam.select_deck_id = select_deck_id;
		inParam.event_ids = event_ids;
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
		hkeyNames.Add("select_deck_id");
		hkeyNames.Add("event_ids");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("select_master_id", inParam.select_master_id);
		cmd.SetHeaderIntParam("select_deck_id", inParam.select_deck_id);
		// ToArray runs on event_ids directly, so a null list throws a NullReferenceException here,
		// while an empty list yields an empty array.
		cmd.SetHeaderArrayParam("event_ids", inParam.event_ids.ToArray());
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
		// Reads the unwrapped object directly and leaves error unchanged.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}
}
