using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　401
/// プレゼント受取(サーバ14:00完成)
/// </summary>
public class NwDataPresentGet : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataPresentGet()
	{
		Initialize();
	}

	public NwDataPresentGet(int present_id)
	{
		// Set present_id after Initialize, which creates a fresh inParam.
		Initialize();

		// プレゼントID
		this.inParam.present_id = present_id;
	}

	public override string ApiName
	{
		get{ return "/present/get/";}
	}

	public override int ApiNumber
	{
		get{ return 401;}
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
		inParam = new InParameter();

		// HKEYリストの作成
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

		hkeyNames.Add("present_id");
	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	/// <summary>
	/// The present id is sent as an int header value.
	/// </summary>
	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
		cmd.SetHeaderIntParam("present_id", inParam.present_id);	// プレゼントID
	}

	/// <summary>
	/// Both outParam and error are overwritten from the parsed result.
	/// </summary>
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// レスポンスの設定
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		this.outParam = result.data;
		this.error = result.error;
	}

	public override void SetOutParam(NwParseBase parser, string text)
	{
		// レスポンスの設定
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
		this.outParam = result.data;
		this.error = result.error;
	}

	// JSONからレスポンスの設定
	// デバッグ用に使用しています
	public void SetJsonData(string json)
	{
		// Sets outParam only; error keeps its previous value.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	// 要求パラメータ
	public class InParameter
	{
		public int present_id; // プレゼントID	int型
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// Carries the updated counters after claiming, so local totals can be replaced from it.
		/// </summary>
		public UserData user_data; // ユーザーデータ				外部参照
		public PresentData present_data; // プレゼントデータ				外部参照
		/// <summary>
		/// Filled for a card gift; for other item types callers should not rely on it.
		/// </summary>
		public GetCardData get_card_data; // 獲得カードデータ				外部参照

		[System.Serializable]
		public class UserData
		{
			public int card_count; // カード所持上限	int型
			public int present_count; // プレゼントBOX上限	int型
			public int fan_club_point; // FAN倶楽部ポイント	int型
			public int stamina; // Stamina	int型
			public int live_ticket; // ライブチケット	int型
			public int carddass_ticket; // バトカスチケット	int型
			public int premium_ticket; // プレミアムチケット	int型
		}

		[System.Serializable]
		public class PresentData
		{
			public string present_name; // プレゼント名 		string型 
			public string item_id; // アイテムID	string型
			public int item_type; // アイテム種別	int型
			public int item_count; // アイテム数	int型
		}

		[System.Serializable]
		public class GetCardData
		{
			public string card_id; // カードID	string型
			public int version; // バージョン	int型
			public int category; // カードタイプ　1：キャラクターカード　2：楽曲カード　3：SPECIALカード	int型
			public int genre; // ジャンル　1：歌　2：演技　3：トーク　4：学業　　5：スポーツ　6：特技　Special：１１	int型
			public int brand_id; // ブランドID　1：セクトラ　2：バスターズ　3：スリンガーズ	int型
			public int rare; // レア度　1～5：Sまでの5段階 7：限定SPECIAL 9：限定RARE	int型
			public int ap; // Cカードで使うAP	int型
			public string compatibility; // Cカードで使う相性(∀、F、Y、P)	string型
			public int level; // LV
			public int max_level; // 最大LV
			public int series_id; // SP・限定カード１～：アニメォーリーズ７～：特別記念カード	int型
			public string create_at; // 登録日時であり最終使用日時ではない	string型
			public int pile_count; // カードの有効枚数	int型
			public int costume_id; // 衣装　0～：衣装あるカードの衣装の違い	int型
			/// <summary>
			/// A formatted id string, not a number; keep it as text.
			/// </summary>
			public string illust_chara_id; // カードイラストに表示されているキャラクターのID YYYdXXX 更新時はドメインのキャラクターIDも同時に	string型
			public int evolution_type; // 進化出来るSPECIALカードの場合の進化パターンの種類　進化しないは１８　９　２２　２６　２７　３４　３７　４２　４６　	int型
			public SkillData skill_data; // スキルデータ				外部参照
			/// <summary>
			/// Present only in the single-claim card shape; the bulk-claim card class has no such
			/// field.
			/// </summary>
			public bool is_initial_entry; // TAPタイプの初期入力 　初期入力はtrue		bool型
			public int bp; // Cカードで使う技数値	int型
			public DressData dress_data; // ドレスデータ				外部参照

			[System.Serializable]
			public class SkillData
			{
				public int skill_id; // スキルID	int型
				public int skill_level; // レベル	int型
				public int max_skill_level; // 最大レベル	int型
			}

			[System.Serializable]
			public class DressData
			{
				public int style1_id; // スタイルID 1	int型
				public int style2_id; // スタイルID 2	int型
				public string theme1_name; // テーマ 1 名称	string型 
				public string theme2_name; // テーマ 2 名称	string型 
			}

		}

	}

}
