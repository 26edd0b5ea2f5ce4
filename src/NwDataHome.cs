using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Home screen: user state, banners, messages and login bonuses (/home/index/).
/// </summary>
public class NwDataHome : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	/// <summary>
	/// Sends is_first_access as false.
	/// </summary>
	public NwDataHome()
	{
		Initialize();
	}

	public NwDataHome(bool is_first_access)
	{
		// Initialize has to run first: it creates inParam, which is null until then.
		Initialize();

		this.inParam.is_first_access = is_first_access;
	}

	public override string ApiName
	{
		get{ return "/home/index/";}
	}

	public override int ApiNumber
	{
		get{ return 300;}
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
		// Calling this again replaces inParam, so is_first_access falls back to false, and every
		// header name is added a second time.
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

		// This is the one name specific to this request; it must match the key written in
		// SetHeaderData.
		hkeyNames.Add("is_first_access");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderBoolParam("is_first_access", inParam.is_first_access);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// outParam and error are both overwritten from the parsed envelope, so a reused instance
		// keeps nothing of its last reply.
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
		// The field names below must equal the reply's JSON keys, since JsonUtility binds by name.
		// A key with no field is skipped, and a field with no key keeps its default. error is not
		// touched here.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	/// <summary>
	/// Request parameters, sent as headers of the same names.
	/// </summary>
	public class InParameter
	{
		public bool is_first_access;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// Each bonus data class declares its own Bonus and NextBonusData types, and they differ.
		/// LoginBonusData.Bonus has no is_received, and only the new-user and premium ones have
		/// rarity, so one can't stand in for another.
		/// </summary>
		public int event_id;
		public bool is_event_initial;
		public string force_home_cardid;
		public string comeback_item_message;
		public int approval_count;
		public UserData user_data;
		public MessageData message_data;
		public EventBanner[] event_banner_list;
		public LoginBonusData login_bonus_data;
		public EventLoginBonus[] event_login_bonus_list;
		public NewUserLoginBonusData new_user_login_bonus_data;
		public PremiumLoginBonusData premium_login_bonus_data;
		public Notification[] notification_list;

		[System.Serializable]
		public class UserData
		{
			public int card_count;
			public int present_count;
			public int stamina;
			public int stamina_recovery_second;
			public int stamina_recovery_per_second;
			public int live_ticket;
			public int fan_club_point;
			public int carddass_ticket;
			public int premium_ticket;
		}

		[System.Serializable]
		public class MessageData
		{
			public int first_voice_id;
			public string first_message;
			public Timer[] timer_list;

			[System.Serializable]
			public class Timer
			{
				public int voice_id;
				public string message;
			}
		}

		[System.Serializable]
		public class EventBanner
		{
			public int banner_id;
			public string resource_path;
			public string resource_hash;
			public string link_name;
			public int link_type;
		}

		[System.Serializable]
		public class LoginBonusData
		{
			public int bonus_id;
			public string description;
			public Bonus[] bonus_list;

			[System.Serializable]
			public class Bonus
			{
				public int bonus_id;
				public int item_type;
				public string item_id;
				public int item_count;
			}
		}

		[System.Serializable]
		public class EventLoginBonus
		{
			public int bonus_id;
			public int event_id;
			public string title;
			public string description;
			public Bonus[] bonus_list;

			[System.Serializable]
			public class Bonus
			{
				public int bonus_id;
				public bool is_received;
				public int item_type;
				public string item_id;
				public int item_count;
			}
		}

		[System.Serializable]
		public class NewUserLoginBonusData
		{
			public int bonus_id;
			public int image_id;
			public Bonus[] bonus_list;
			public NextBonusData next_bonus_data;

			[System.Serializable]
			public class Bonus
			{
				public int bonus_id;
				public bool is_received;
				public int item_type;
				public string item_id;
				public int item_count;
				public int rarity;
			}

			[System.Serializable]
			public class NextBonusData
			{
				public int bonus_id;
				public string item_name;
			}
		}

		[System.Serializable]
		public class PremiumLoginBonusData
		{
			public int bonus_id;
			public int image_id;
			public Bonus[] bonus_list;
			public NextBonusData next_bonus_data;

			[System.Serializable]
			public class Bonus
			{
				public int bonus_id;
				public bool is_received;
				public int item_type;
				public string item_id;
				public int item_count;
				public int rarity;
			}

			[System.Serializable]
			public class NextBonusData
			{
				public int bonus_id;
				public string item_name;
			}
		}

		[System.Serializable]
		public class Notification
		{
			public string message;
		}
	}
}
