/*
 * Fetches the user's state for API 200 and sends no request values, so Initialize registers only
 * the shared hash names and SetHeaderData writes nothing. The reply is the largest in this
 * document. It holds user_data with its home_illust_list, card_list with nested skill_data and
 * dress_data per card, deck_list, and several unread flags and strings. Either SetOutParam
 * overload unwraps it from the parser's data/error result into outParam, or SetJsonData reads it
 * from bare JSON.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 200: ユーザー情報を取得 -------

public class NwDataTitleGetUser : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataTitleGetUser()
	{
		// パラメータの初期化
		Initialize();
	}

	// APIパス
	public override string ApiName {get{return "/title/get_user/";}}
	// APIコード
	public override int ApiNumber {get{return 200;}}

	// パラメータ設定
	public InParameter InParam {get{return inParam;}}

	// 戻り値取得
	public OutParameter OutParam {get{return outParam;}}

	// パラメータの初期化
	public void Initialize()
	{
		// 渡すパラメータの用意
		inParam = new InParameter();

		// ハッシュに含めるパラメータの登録
		hkeyNames.Add("uid");
		hkeyNames.Add("cver");
		hkeyNames.Add("hkeys");
		hkeyNames.Add("atime");
		hkeyNames.Add("device");
		hkeyNames.Add("User-Agent");
		hkeyNames.Add("apstage");
		hkeyNames.Add("hash");
		// sid is the last name here; there is no api_version entry, unlike the 201 request.
		hkeyNames.Add("sid");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
	}

    // パース用の戻り値を登録：Msgpack版
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版
    public override void SetOutParam(NwParseBase parser, string text)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(text);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        // Both fields are replaced together, so any previously loaded cards and decks are dropped
        // even when this reply carries an error.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // Every nested class below carries the Serializable attribute, which JsonUtility needs to
        // fill user_data, card_list, deck_list and their children; error is not changed.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;
		public Card[] card_list;
		public Deck[] deck_list;
		public bool is_unread_main;
		/// <summary>
		/// Unlike the bool fields beside it, is_unread_charas is a string, so it is kept unparsed
		/// here.
		/// </summary>
		public string is_unread_charas;
		public bool is_unread_event;
		public int latest_card_version;
		/// <summary>
		/// product_ids and chara_max_levels are single strings rather than arrays and are not split
		/// here.
		/// </summary>
		public string product_ids;
		public string chara_max_levels;

		[System.Serializable]
		public class UserData
		{
			public string nick_name;
			public string user_code;
			public int card_count;
			public int oshimen_id;
			public int level;
			public int exp;
			public int max_exp;
			public int max_stamina;
			public int max_live_ticket;
			public int product_rank;
			/// <summary>
			/// Each HomeIllust pairs an int idol_id with a string illust_card_id, matching the
			/// string type of Card.card_id.
			/// </summary>
			public HomeIllust[] home_illust_list;

			[System.Serializable]
			public class HomeIllust
			{
				public int idol_id;
				public string illust_card_id;
			}
		}

		[System.Serializable]
		public class Card
		{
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
			public string illust_chara_id;
			public int evolution_type;
			/// <summary>
			/// skill_data and dress_data are nested objects inside each card, each with its own
			/// Serializable class.
			/// </summary>
			public SkillData skill_data;
			public bool is_lock;
			public int bp;
			public DressData dress_data;

			[System.Serializable]
			public class SkillData
			{
				public int skill_id;
				public int skill_level;
				public int max_skill_level;
			}

			[System.Serializable]
			public class DressData
			{
				public int style1_id;
				public int style2_id;
				public string theme1_name;
				public string theme2_name;
			}
		}

		[System.Serializable]
		public class Deck
		{
			public int deck_id;
			/// <summary>
			/// The deck's card ids come as one string, not an array, and are left unsplit.
			/// </summary>
			public string card_id_list;
		}
	}
}
