/*
 * Wraps the "/live/result/" call that reports a finished live. The constructor's seven values
 * (master id, deck id, score, combo count, fan service id and two strings) go into InParam,
 * SetHeaderData writes each one as a header, and the parsed reply lands in OutParam. The reply
 * nests a user_data block with before and after level and experience, and a result_data block
 * holding item, card, unit, target and event-point lists. Initialize must run before any InParam
 * assignment because it creates that object and registers the header names.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataLiveResult : NwDataBase
{
	public override string ApiName { get { return "/live/result/"; } }
	public override int ApiNumber { get { return 806; } }

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class UserData
		{
			public int card_count;
			public int before_level;
			public int before_exp;
			public int before_max_exp;
			public int after_level;
			public int after_exp;
			public int after_max_exp;
			public int get_exp;
			public int stamina;
			public int stamina_recovery_second;
			public int stamina_recovery_per_second;
			public int live_ticket;
			public int max_stamina;
			public int fan_club_point;
		}

		[System.Serializable]
		public class ResultData
		{
			[System.Serializable]
			public class GetItem
			{
				public string item_name;
				public string item_id;
				public int item_type;
				public int item_count;
			}
			[System.Serializable]
			public class UpdateCard
			{
				public string card_id;
				public int ap;
				public int bp;
				public int get_exp;
				public int before_level;
				public int before_exp_percent;
				public int after_level;
				public int after_exp_percent;
			}
			[System.Serializable]
			public class AddDeckData
			{
				public int deck_id;
				/// <summary>
				/// A single string, not an array; splitting it into card ids is left to the caller.
				/// </summary>
				public string card_id_list;
			}
			[System.Serializable]
			public class UnitExp
			{
				public int unit_id;
				public int get_exp;
				public int before_level;
				public int before_exp_percent;
				public int after_level;
				public int after_exp_percent;
				public bool is_open_scenario;
			}
			[System.Serializable]
			public class ScoreTarget
			{
				public int score;
				public int status_code;
			}
			[System.Serializable]
			public class ComboTarget
			{
				public int combo;
				public int status_code;
			}
			[System.Serializable]
			public class ClearTarget
			{
				public int clear_count;
				public int status_code;
			}
			/// <summary>
			/// TargetReward, TargetCompletedRewardData, GetItem and EventReward repeat the same
			/// item fields as separate types, so a change to one shape does not carry over. Their
			/// field order differs, but JSON fields are matched by name.
			/// </summary>
			[System.Serializable]
			public class TargetReward
			{
				public string item_name;
				public int item_type;
				public string item_id;
				public int item_count;
			}
			[System.Serializable]
			public class TargetCompletedRewardData
			{
				public string item_name;
				public string item_id;
				public int item_type;
				public int item_count;
			}
			[System.Serializable]
			public class EventReward
			{
				public string item_name;
				public string item_id;
				public int item_type;
				public int item_count;
				/// <summary>
				/// Holds JSON text as a plain string; nothing in this class parses it.
				/// </summary>
				public string option_json;
				public int event_point;
			}
			[System.Serializable]
			public class ExchangePointData
			{
				public int total_point;
				public int bonus_rate;
			}

			[System.Serializable]
			public class GetCard
			{
				[System.Serializable]
				public class SkillData
				{
					public int skill_id;
					public int skill_level;
					public int max_skill_level;
				}

				public string card_id;
				public int version;
				public int category;
				public int genre;
				public int brand_id;
				public int rare;
				public int ap;
				public string compatibility;
				public int level;
				public int max_level;
				public int series_id;
				public string create_at;
				public int pile_count;
				public int costume_id;
				public SkillData skill_data;
			}

			public int high_score;
			public int high_combo;
			public int clear_count;
			public GetItem[] get_item_list;
			public UpdateCard[] update_card_list;
			public AddDeckData add_deck_data;
			public UnitExp[] unit_exp_list;
			public ScoreTarget[] score_target_list;
			public ComboTarget[] combo_target_list;
			public ClearTarget[] clear_target_list;
			public TargetReward[] target_reward_list;
			public TargetCompletedRewardData target_completed_reward_data;
			public EventReward[] event_reward_list;
			public string open_music_name;
			public bool is_open_main_scenario;
			public bool is_open_event_scenario;
			public int base_event_point;
			public int bonus_event_point;
			public int boost_event_point;
			public int event_point_rate;
			public ExchangePointData exchange_point_data;
			public GetCard[] get_card_list;
		}

		public UserData user_data;
		public ResultData result_data;
		public bool is_transit_review;
		public bool is_clear_campaign;
	}

	public class InParameter
	{
		public int master_id = 0;
		public int select_deck_id = 0;
		public int score = 0;
		public int combo_count = 0;
		public int fan_service_id = 0;
		/// <summary>
		/// result_at and boost_rate stay empty strings unless the caller sets them, and they are
		/// sent as text with no format check here.
		/// </summary>
		public string result_at = string.Empty;
		public string boost_rate = string.Empty;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataLiveResult()
	{
		Initialize();
	}

	public NwDataLiveResult(int master_id, int select_deck_id, int score, int combo_count, int fan_service_id, string result_at, string boost_rate)
	{
		Initialize();
		inParam.master_id = master_id;
		inParam.select_deck_id = select_deck_id;
		inParam.score = score;
		inParam.combo_count = combo_count;
		inParam.fan_service_id = fan_service_id;
		inParam.result_at = result_at;
		inParam.boost_rate = boost_rate;
	}

	public void Initialize()
	{
		inParam = new InParameter();
		// Registers sixteen names: the first nine are not filled by SetHeaderData, while the last
		// seven match its calls one to one.
		hkeyNames.Add("uid");
		hkeyNames.Add("cver");
		hkeyNames.Add("hkeys");
		hkeyNames.Add("atime");
		hkeyNames.Add("device");
		hkeyNames.Add("User-Agent");
		hkeyNames.Add("apstage");
		hkeyNames.Add("hash");
		hkeyNames.Add("sid");
		hkeyNames.Add("master_id");
		hkeyNames.Add("select_deck_id");
		hkeyNames.Add("score");
		hkeyNames.Add("combo_count");
		hkeyNames.Add("fan_service_id");
		hkeyNames.Add("result_at");
		hkeyNames.Add("boost_rate");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// Each name written here also appears in Initialize's list, so renaming a header means
		// changing both places.
		cmd.SetHeaderIntParam("master_id", inParam.master_id);
		cmd.SetHeaderIntParam("select_deck_id", inParam.select_deck_id);
		cmd.SetHeaderIntParam("score", inParam.score);
		cmd.SetHeaderIntParam("combo_count", inParam.combo_count);
		cmd.SetHeaderIntParam("fan_service_id", inParam.fan_service_id);
		cmd.SetHeaderStrParam("result_at", inParam.result_at);
		cmd.SetHeaderStrParam("boost_rate", inParam.boost_rate);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// The parser returns a Result wrapper, and both its data and its error are stored,
		// overwriting whatever an earlier response left on this object.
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
		// Parses a bare OutParameter with Unity's JsonUtility, which needs the
		// [System.Serializable] mark on every nested class; error is left as it was.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}
}
