/*
 * Represents the gacha play request: it holds four integer request values, sends them as headers,
 * and turns the server reply into the nested serializable result classes below. Both constructors
 * run Initialize, which creates a fresh input holder and registers the header key names. The
 * four-argument constructor then fills that holder. SetHeaderData copies the values onto a
 * command. The reply arrives either through a SetOutParam overload, which unwraps a result holding
 * data and error, or through SetJsonData, which reads bare result JSON.
 */
using UnityEngine;
using System;
using VELBEVEX.Network;

/// <summary>　ガチャプレイAPIデータクラス　</summary>
public class NwDataGachaPlay : NwDataBase
{
	/// <summary>　引数データ構造体　</summary>
	public class InParameter
	{
        /// <summary>
        /// Each value is sent as an integer header of the same name in SetHeaderData; with the
        /// parameterless constructor all four stay zero.
        /// </summary>
        public int premium_ticket;
        public int premium_ten_pack_ticket;
        public int gacha_id;
        public int pack_id;
    }

    /// <summary>　結果データ構造体　</summary>
    [Serializable]
	public class OutParameter
	{
        /// <summary>ユーザーデータ</summary>
        [Serializable]
        public class UserData
        {
            /// <summary>
            /// Server-reported counts for the user; for JsonUtility in SetJsonData, field names
            /// must match the JSON keys exactly.
            /// </summary>
            public int card_count;
            public int carddass_ticket;
            public int premium_ticket;
            public int premium_ten_pack_ticket;
        }
        /// <summary>更新カード（レベルアップとか）</summary>
        [Serializable]
        public class UpdateCard
        {
            /// <summary>
            /// This SkillData is distinct from the one nested in GetCard, which carries name and
            /// description instead of max_skill_level.
            /// </summary>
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
            public SkillData skill_data;
            public int bp;
            public DressData dress_data;
        }
        /// <summary>獲得カード</summary>
        [Serializable]
        public class GetCard
        {
            /// <summary>
            /// Separate from UpdateCard.SkillData, so the two card kinds can deserialize different
            /// skill fields under the same name.
            /// </summary>
            [System.Serializable]
            public class SkillData
            {
                public int skill_id;
                public int skill_level;
                public string skill_name;
                public string skill_description;
            }
            [System.Serializable]
            public class EvolutionData
            {
                /// <summary>
                /// Each material pairs what the user holds (possession_count) with what the next
                /// evolution step requires (need_count).
                /// </summary>
                [System.Serializable]
                public class Material
                {
                    public int material_id;
                    public string material_name;
                    public int possession_count;
                    public int need_count;
                }
                public int next_evolution_type;
                public Material[] material_list;
            }

            public string card_id;
            public string card_name;
            public int category;
            public int genre;
            public int brand_id;
            public int rare;
            public int ap;
            public int max_level;
            public string compatibility;
            public SkillData skill_data;
            public string illust_chara_id;
            public int evolution_type;
            public EvolutionData evolution_data;
            public bool has_voice;
            public bool is_new;
        }
        /// <summary>
        /// These three fields are the whole payload of the result's data part.
        /// </summary>
        public UserData user_data;
        public GetCard[] get_card_list;
        public UpdateCard[] update_card_list;
    }

    /// <summary>
    /// inParam is created by Initialize; outParam stays null until SetOutParam or SetJsonData runs.
    /// </summary>
    private InParameter inParam;
    private OutParameter outParam;

	//==========================================
	// Public メソッド
	//==========================================

	/// <summary>　コンストラクタ　</summary>
	public NwDataGachaPlay() { Initialize(); }
    public NwDataGachaPlay( int premium_ticket, int premium_ten_pack_ticket, int gacha_id, int pack_id )
    {
        // Must come first, because the assignments below write into the InParameter that
        // Initialize creates.
        Initialize();

        inParam.premium_ticket = premium_ticket;
        inParam.premium_ten_pack_ticket = premium_ten_pack_ticket;
        inParam.gacha_id = gacha_id;
        inParam.pack_id = pack_id;
    }
	/// <summary>　APIパス名取得　</summary>
	public override string ApiName { get {return "/gacha/play/";} }
    /// <summary>　通信種別番号取得　</summary>
	public override int ApiNumber { get {return 701;} }
	/// <summary>　アクセサ　引数取得　</summary>
	public InParameter InParam { get { return inParam; } }
	/// <summary>　アクセサ　結果取得　</summary>
	public OutParameter OutParam { get { return outParam; } }

	/// <summary>　各変数の初期化　</summary>
	public void Initialize()
	{
		inParam = new InParameter();
        // The last four names match the keys written in SetHeaderData; the others are registered
        // alongside them.
        hkeyNames.Add("uid");
        hkeyNames.Add("cver");
        hkeyNames.Add("hkeys");
        hkeyNames.Add("atime");
        hkeyNames.Add("device");
        hkeyNames.Add("User-Agent");
        hkeyNames.Add("apstage");
        hkeyNames.Add("hash");
        hkeyNames.Add("sid");
        hkeyNames.Add("premium_ticket");
        hkeyNames.Add("premium_ten_pack_ticket");
        hkeyNames.Add("gacha_id");
        hkeyNames.Add("pack_id");
    }
    /// <summary>　ポストパラメータデータ設定　</summary>
    public void SetPostData(NwCmdBase cmd)
    {
    }
    /// <summary>　ヘッダパラメータ設定　</summary>
    public void SetHeaderData(NwCmdBase cmd)
    {
        // The request values travel only as headers, since SetPostData adds nothing to the
        // command.
        cmd.SetHeaderIntParam("premium_ticket", inParam.premium_ticket);
        cmd.SetHeaderIntParam("premium_ten_pack_ticket", inParam.premium_ten_pack_ticket);
        cmd.SetHeaderIntParam("gacha_id", inParam.gacha_id);
        cmd.SetHeaderIntParam("pack_id", inParam.pack_id);
    }
	/// <summary>　パーサに結果データをセットする　</summary>
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
        // The parser returns a wrapper whose data and error each replace the current values, so a
        // reply with an error can leave outParam null.
        var temp = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = temp.data;
        error = temp.error;
    }
	/// <summary>
	/// Same unwrapping as the byte overload, but for text input.
	/// </summary>
	public override void SetOutParam(NwParseBase parser, string text)
	{
        var temp = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = temp.data;
        error = temp.error;
    }
    public void SetJsonData(string json)
	{
		// The JSON must be an OutParameter object itself rather than the wrapper, and error is
		// left unchanged here.
		outParam = JsonUtility.FromJson<OutParameter>(json);
	}
}
