/*
 * Sends a list of card codes to the card entry endpoint and holds the parsed reply. A constructor
 * runs Initialize, which creates the input holder and lists the header names this request uses.
 * SetHeaderData sends the codes as a header array, and SetPostData adds nothing to the body. After
 * the exchange, either SetOutParam overload unwraps the parser's Result envelope into OutParam and
 * the inherited error field, while SetJsonData fills OutParam from bare JSON. OutParam stays null
 * until one of those runs.
 */
using System.Collections.Generic;
using System.Linq;
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// 「カードの登録・更新」用の通信 API クラス
/// </summary>
public class NwDataCardEntry : NwDataBase
{
    /// <summary>
    /// Created by Initialize; with the parameterless constructor its codes stay null until a caller
    /// assigns InParam.codes.
    /// </summary>
    private InParameter inParam = null;
    /// <summary>
    /// Null until SetOutParam or SetJsonData stores a parsed reply.
    /// </summary>
    private OutParameter outParam = null;

    public override string ApiName { get { return "/card/entry/"; } }
    public override int ApiNumber { get { return 600; } }
    public InParameter InParam { get { return this.inParam; } }
    public OutParameter OutParam { get { return outParam; } }
    
    public NwDataCardEntry()
    {
        Initialize();
    }

    /// <summary>
    /// @note カード登録に必要なカードコードを渡せばそのまま登録する
    /// </summary>
    /// <param name="codes"></param>
    public NwDataCardEntry(List<string> codes)
    {
        // Initialize must run first, because it creates the inParam instance that the next line
        // writes to.
        Initialize();

        // The list is stored by reference, so any changes the caller makes to it before
        // SetHeaderData are what gets sent.
        inParam.codes = codes;
    }
    
    /// <summary>
    /// Each call makes a new InParameter and appends the header names to the inherited list again;
    /// each constructor calls it once.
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

        // The one request-specific header; its name must match the key that SetHeaderData passes
        // to SetHeaderArrayParam.
        hkeyNames.Add("codes");
    }

    /// <summary>
    /// Left empty because every input of this request travels as a header, so there are no body
    /// fields.
    /// </summary>
    public void SetPostData(NwCmdBase cmd) { }

    public void SetHeaderData(NwCmdBase cmd)
    {
        // codes must be non-null here; with the parameterless constructor and no later assignment,
        // ToArray fails on null. An empty list yields an empty array.
        cmd.SetHeaderArrayParam("codes", inParam.codes.ToArray());
    }

    /// <summary>
    /// Parses the reply as a Result envelope and splits it: data goes to OutParam and error to the
    /// inherited field, and both are overwritten on every call.
    /// </summary>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = result.data;
        error = result.error;
    }

    /// <summary>
    /// Same unwrapping as the byte overload, for a reply already decoded to text.
    /// </summary>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = result.data;
        error = result.error;
    }

    /// <summary>
    /// Reads the JSON as a bare OutParameter with Unity's JsonUtility, with no Result envelope, so
    /// error is left unchanged.
    /// </summary>
    public void SetJsonData(string json)
    {
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }
    
    /// <summary>
    /// Not marked Serializable; it is never parsed, only read by SetHeaderData.
    /// </summary>
    public class InParameter
    {
        /// <summary>
        /// ユーザーがゲット済みのカードIDリスト
        /// </summary>
        public List<string> codes;
    }

    /// <summary>
    /// JsonUtility maps JSON keys onto these public fields by exact name, so renaming a field stops
    /// it from being filled.
    /// </summary>
    [System.Serializable]
    public class OutParameter
    {
        /// <summary>
        /// 新登録カード所持情報
        /// </summary>
        public UserData user_data;

        /// <summary>
        /// 新規登録カードリスト（登録済みカードは返却されない）
        /// </summary>
        public Regist[] regist_list;
        
        /// <summary>
        /// 新規入手カードリスト（登録済みカードは返却されない）
        /// </summary>
        public GetCard[] get_card_list;
        
        /// <summary>
        /// JsonUtility needs [Serializable] on each nested class to fill user_data and the
        /// regist_list and get_card_list entries; without it those fields stay unset.
        /// </summary>
        [System.Serializable]
        public class UserData
        {
            /// <summary>
            /// 現在の所持カード数
            /// </summary>
            public int card_count;
        
            /// <summary>
            /// ユーザー取得カード数
            /// </summary>
            public int total_card_count;
        }

        [System.Serializable]
        public class Regist
        {
            /// <summary>
            /// カード読み取りコード
            /// </summary>
            public string code;

            /// <summary>
            /// ユーザー所持カードIDリスト
            /// </summary>
            public string card_id;

            /// <summary>
            /// カード処理ステータスコード
            /// </summary>
            public int status_code;

            /// <summary>
            /// 初期カード登録かどうか
            /// </summary>
            public bool is_initial_entry;
        }

        [System.Serializable]
        public class GetCard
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
            /// スキルデータ
            /// </summary>
            public SkillData skill_data;

            /// <summary>
            /// バトルパラメータ
            /// </summary>
            public int bp;

            /// <summary>
            /// ドレスカラー情報
            /// </summary>
            public DressData dress_data;

            /// <summary>
            /// skill_data and dress_data are nested objects inside each get_card_list entry, so
            /// they need the same attribute to be filled.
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
            
        }
    }
}
