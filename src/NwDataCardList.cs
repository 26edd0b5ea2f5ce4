/*
 * Sends a list of card IDs to the card list endpoint and holds the card records it returns.
 * Initialize creates the input holder and names the headers, including card_id_list, which
 * SetHeaderData sends as a header array. SetPostData adds nothing. Either SetOutParam overload
 * unwraps the parser's Result envelope into OutParam and the inherited error field, while
 * SetJsonData reads OutParam from bare JSON. OutParam is null until one of them runs.
 */
using System.Collections.Generic;
using System.Linq;
using VELBEVEX.Network;
using UnityEngine;

/// <summary>
/// 「カード一覧送信」用の通信 API クラス
/// </summary>
public class NwDataCardList : NwDataBase
{
    /// <summary>
    /// Created by Initialize; card_id_list stays null unless the list constructor sets it or a
    /// caller assigns it through InParam.
    /// </summary>
    private InParameter inParam = null;
    private OutParameter outParam = null;

    public override string ApiName { get { return "/card/list/"; } }
    public override int ApiNumber { get { return 601; } }
    public InParameter InParam { get { return this.inParam; } }
    public OutParameter OutParam { get { return outParam; } }
    
    public NwDataCardList()
    {
        Initialize();
    }

    /// <summary>
    /// Stores the caller's list by reference. Initialize must come first, or the assignment would
    /// hit a null inParam.
    /// </summary>
    public NwDataCardList(List<string> card_id_list)
    {
        Initialize();

        inParam.card_id_list = card_id_list;
    }
    
    /// <summary>
    /// Each call replaces inParam and appends the header names again; each constructor calls it
    /// once.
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

        // Must match the key passed to SetHeaderArrayParam in SetHeaderData.
        hkeyNames.Add("card_id_list");
    }

    /// <summary>
    /// The body stays empty because the ID list is sent as a header.
    /// </summary>
    public void SetPostData(NwCmdBase cmd) {}

    public void SetHeaderData(NwCmdBase cmd)
    {
        // card_id_list has to be set before this call, or ToArray fails on null; an empty list
        // sends an empty array.
        cmd.SetHeaderArrayParam("card_id_list", inParam.card_id_list.ToArray());
    }

    /// <summary>
    /// Unwraps Result&lt;OutParameter&gt;; data and error overwrite whatever an earlier reply left.
    /// </summary>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = result.data;
        error = result.error;
    }

    public override void SetOutParam(NwParseBase parser, string text)
    {
        NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = result.data;
        error = result.error;
    }

    /// <summary>
    /// Parses a bare OutParameter with JsonUtility, without the Result envelope, so error keeps its
    /// previous value.
    /// </summary>
    public void SetJsonData(string json)
    {
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }
    
    public class InParameter
    {
        /// <summary>
        /// カードIDリスト
        /// </summary>
        public List<string> card_id_list;
    }

    /// <summary>
    /// Field names must match the reply's JSON keys for JsonUtility to fill them, and each
    /// card_list entry maps to one Card.
    /// </summary>
    [System.Serializable]
    public class OutParameter
    {
        /// <summary>
        /// 現在の所持カード情報
        /// </summary>
        public UserData user_data;

        /// <summary>
        /// 現在のカード情報リスト
        /// </summary>
        public Card[] card_list;
        
        
        [System.Serializable]
        public class UserData
        {
            /// <summary>
            /// 現在の所持カード数
            /// </summary>
            public int card_count;
        }

        [System.Serializable]
        public class Card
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
            /// The fields from here on have no notes, but JsonUtility fills them by exact key name
            /// like the rest.
            /// </summary>
            public bool is_lock;

            public string illust_chara_id;
            public int evolution_type;
            public int bp;
            public DressData dress_data;

            /// <summary>
            /// [Serializable] lets JsonUtility read the skill_data and dress_data objects inside
            /// each card.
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
