/*
 * Sends one card ID and a rank to the card evolution play endpoint and holds the parsed result.
 * Initialize builds the input holder and the header name list. SetHeaderData sends the two inputs
 * as headers through setters typed for string and int, and SetPostData sends nothing. Either
 * SetOutParam overload unwraps the parser's Result envelope into OutParam and the inherited error
 * field, or SetJsonData reads OutParam directly. The reply carries user totals, a short record of
 * the base card and the full record of the resulting card.
 */
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// 「カードの進化再生」用の通信 API クラス
/// </summary>
public class NwDataCardEvolutionPlay : NwDataBase
{
    /// <summary>
    /// Recreated by Initialize; with the parameterless constructor its fields keep their defaults,
    /// an empty ID and rank 0, until they are set through InParam.
    /// </summary>
    private InParameter inParam = null;
    /// <summary>
    /// Null until a reply has been parsed into it.
    /// </summary>
    private OutParameter outParam = null;

    public override string ApiName { get { return "/card/evolution_play/"; } }
    public override int ApiNumber { get { return 615; } }
    public InParameter InParam { get { return this.inParam; } }
    public OutParameter OutParam { get { return outParam; } }
    
    public NwDataCardEvolutionPlay()
    {
        Initialize();
    }

    /// <summary>
    /// @note 使用する情報をそのまま設定
    /// </summary>
    /// <param name="evolution_card_id"></param>
    /// <param name="evolution_rank"></param>
    public NwDataCardEvolutionPlay(string evolution_card_id, int evolution_rank)
    {
        // Runs before the assignments because it creates the inParam they write into.
        Initialize();

        inParam.evolution_card_id = evolution_card_id;
        inParam.evolution_rank = evolution_rank;
    }
    
    /// <summary>
    /// Creates a fresh InParameter and appends the header names to the inherited list; calling it
    /// again would discard the inputs and append the names a second time.
    /// </summary>
    public void Initialize()
    {
        inParam = new InParameter();
       
        // 使用する共通Header引数指定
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

        // These two names must equal the keys used in SetHeaderData, one for each input.
        hkeyNames.Add("evolution_card_id");
        hkeyNames.Add("evolution_rank");
    }

    /// <summary>
    /// Nothing goes in the body; both inputs are sent as headers.
    /// </summary>
    public void SetPostData(NwCmdBase cmd) { }

    public void SetHeaderData(NwCmdBase cmd)
    {
        // The ID is sent as a string and the rank as an int, each through the setter that matches
        // the field's type.
        cmd.SetHeaderStrParam("evolution_card_id", inParam.evolution_card_id);
        cmd.SetHeaderIntParam("evolution_rank", inParam.evolution_rank);
    }

    /// <summary>
    /// Reads the reply bytes as Result&lt;OutParameter&gt;, then stores data in OutParam and error
    /// in the inherited field, replacing any earlier reply.
    /// </summary>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = result.data;
        error = result.error;
    }

    /// <summary>
    /// Text form of the same unwrapping.
    /// </summary>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = result.data;
        error = result.error;
    }

    /// <summary>
    /// Parses bare OutParameter JSON with JsonUtility; no envelope is expected and error is not
    /// touched.
    /// </summary>
    public void SetJsonData(string json)
    {
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }
    
    public class InParameter
    {
        /// <summary>
        /// 進化させるカードのID
        /// </summary>
        public string evolution_card_id = string.Empty;

        /// <summary>
        /// 進化条件のレアリティ（何番目か）
        /// </summary>
        public int evolution_rank;
    }

    /// <summary>
    /// JsonUtility fills these public fields by exact JSON key name, and nested types need
    /// [Serializable] for their objects to be read.
    /// </summary>
    [System.Serializable]
    public class OutParameter
    {
        /// <summary>
        /// 所持情報
        /// </summary>
        public UserData user_data;

        /// <summary>
        /// 進化先の下積みカード
        /// </summary>
        public BaseEvolutionCardData base_evolution_card_data;

        /// <summary>
        /// 進化後のカード情報
        /// </summary>
        public EvolutionCardData evolution_card_data;
        
        [System.Serializable]
        public class UserData
        {
            /// <summary>
            /// 現在の所持カード数
            /// </summary>
            public int card_count;

            /// <summary>
            /// ファンクラブポイント
            /// </summary>
            public int fan_club_point;
        }

        /// <summary>
        /// Holds only four fields of the base card, unlike the full record in evolution_card_data.
        /// </summary>
        [System.Serializable]
        public class BaseEvolutionCardData
        {
            public string card_id;
            public int level;
            public int ap;
            public int pile_count;
        }

        [System.Serializable]
        public class EvolutionCardData
        {
            /// <summary>
            /// ユーザー所持カードID
            /// </summary>
            public string card_id;

            /// <summary>
            /// カードキャラバージョン
            /// </summary>
            public int version;

            /// <summary>
            /// カードカテゴリ番号
            /// </summary>
            public int category;

            /// <summary>
            /// カードジャンル
            /// </summary>
            public int genre;

            /// <summary>
            /// ブランド番号
            /// </summary>
            public int brand_id;

            /// <summary>
            /// カードレア度合い
            /// </summary>
            public int rare;
        
            /// <summary>
            /// カードアピールポイント
            /// </summary>
            public int ap;

            /// <summary>
            /// コンパチビリティ
            /// </summary>
            public string compatibility;
        
            /// <summary>
            /// カードレベル
            /// </summary>
            public int level;

            /// <summary>
            /// マックスレベル
            /// </summary>
            public int max_level;
        
            /// <summary>
            /// シリーズ番号
            /// </summary>
            public int series_id;

            /// <summary>
            /// カード作成時刻
            /// </summary>
            public string create_at;
        
            /// <summary>
            /// 下積みカード枚数
            /// </summary>
            public int pile_count;

            /// <summary>
            /// 立ち絵番号
            /// </summary>
            public int costume_id;

            /// <summary>
            /// キャラ画像名前
            /// </summary>
            public string illust_chara_id;

            /// <summary>
            /// 進化タイプ
            /// </summary>
            public int evolution_type;
            
            /// <summary>
            /// スキルデータ
            /// </summary>
            public SkillData skill_data;

            /// <summary>
            /// Each element is an object holding a deck_id field, so the JSON must be an array of
            /// objects rather than bare numbers.
            /// </summary>
            public DeckId[] deck_id_list;

            /// <summary>
            /// バトルパラメータ
            /// </summary>
            public int bp;

            /// <summary>
            /// ドレスカラー情報
            /// </summary>
            public DressData dress_data;

            [System.Serializable]
            public class SkillData
            {
                public int skill_id;
                public int skill_level;
                public int max_skill_level;
            }

            /// <summary>
            /// A wrapper class, so that each deck_id_list entry maps to a JSON object with a single
            /// deck_id key.
            /// </summary>
            [System.Serializable]
            public class DeckId
            {
                public int deck_id;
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
    }

    
}
