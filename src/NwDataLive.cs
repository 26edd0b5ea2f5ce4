/*
 * Wraps six live-mode server requests, one class per request, each built on NwDataBase with the
 * same lifecycle. A constructor calls Initialize, which creates the input holder and appends
 * header key names to the inherited hkeyNames list, and the constructor then copies its arguments
 * into that holder. SetHeaderData writes the request-specific inputs to the command as header
 * parameters, while SetPostData writes nothing. A response reaches OutParam through one of the two
 * SetOutParam overloads, which also copy the shared error field, or through SetJsonData, which
 * deserializes a bare OutParameter with Unity's JsonUtility.
 */
using System.Collections.Generic;
using VELBEVEX.Network;

/// <summary>
/// Request for event ranking data by event id: the reply holds the requesting side's ranking block
/// plus a separate list of border entries, and the path and number below are the NwDataBase
/// overrides that identify it.
/// </summary>
public class NwDataLiveEventRankingInfo : NwDataBase
{
    /// <summary>
    /// Created by Initialize, so it is non-null once any constructor has run; the public InParam
    /// getter hands out this same instance.
    /// </summary>
    private InParameter inParam;
    /// <summary>
    /// Stays null until SetOutParam or SetJsonData assigns it, so OutParam returns null before a
    /// response has been handled.
    /// </summary>
    private OutParameter outParam;

    /// <summary>
    ///     コンストラクタ
    /// </summary>
    public NwDataLiveEventRankingInfo()
    {
        // With this constructor event_id keeps its int default of 0 unless the caller sets it
        // through InParam.
        Initialize();
    }

    public NwDataLiveEventRankingInfo(int event_id)
    {
        // Initialize has to run first because inParam is null until it does; assigning event_id
        // before that call would throw.
        Initialize();
        inParam.event_id = event_id;
    }

    /// <summary>
    /// Carries no Serializable attribute: it is never deserialized here, only read by
    /// SetHeaderData.
    /// </summary>
    public class InParameter
    {
        public int event_id;
    }

    /// <summary>
    /// JsonUtility fills only fields whose types are marked Serializable, so every nested class in
    /// this tree carries the attribute; without it, that nested object would be left unfilled.
    /// </summary>
    [System.Serializable]
    public class OutParameter
    {
        public EventRankingData event_ranking_data;
        /// <summary>
        /// Deserialized as a separate object from event_ranking_data; either one can be absent from
        /// a response independently of the other.
        /// </summary>
        public RankingBorderData ranking_border_data;
        [System.Serializable]
        public class EventRankingData
        {
            public int ranking;
            public string last_update_ranking_date;
            /// <summary>
            /// Array of per-user rows, each carrying its own ranking, so this list's order is
            /// whatever the response sends; nothing here sorts it.
            /// </summary>
            public UserRankingInfo[] user_ranking_info_list;
            [System.Serializable]
            public class UserRankingInfo
            {
                public string user_code;
                public string user_name;
                public int ranking;
                public int event_point;
                public int level;
                public int oshimen_id;
                public string illust_card_id;
                /// <summary>
                /// Taken as sent by the server; no code in this class compares user_code to decide
                /// it.
                /// </summary>
                public bool is_my_account;
            }
        }
        [System.Serializable]
        public class RankingBorderData
        {
            /// <summary>
            /// BorderPlayerInfo has the same fields as UserRankingInfo but is a distinct type, so
            /// entries cannot be assigned between the two lists without copying field by field.
            /// </summary>
            public BorderPlayerInfo[] border_player_info_list;
            [System.Serializable]
            public class BorderPlayerInfo
            {
                public string user_code;
                public string user_name;
                public int ranking;
                public int event_point;
                public int level;
                public int oshimen_id;
                public string illust_card_id;
                public bool is_my_account;
            }
        }
    }

    /// <summary>
    /// APIパス取得
    /// </summary>
    public override string ApiName { get { return "/live/event_ranking_info/"; } }
    /// <summary>
    /// API番号取得
    /// </summary>
    public override int ApiNumber { get { return 812; } }
    /// <summary>
    /// Returns the live instance, so a caller can change event_id after construction and
    /// SetHeaderData will send the new value.
    /// </summary>
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Replaces any earlier holder, so calling Initialize again resets event_id to 0.
        inParam = new InParameter();
        // The first ten names are the same in all six classes; only the trailing names differ per
        // request.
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
        // The same string as the key SetHeaderData writes, so the two stay identical.
        hkeyNames.Add("event_id");
    }

    /// <summary>
    /// ポストデータ設定
    /// </summary>
    /// <param name="cmd">ポストデータ設定先</param>
    public void SetPostData(NwCmdBase cmd)
    {
    }
    /// <summary>
    /// ヘッダ情報設定
    /// </summary>
    /// <param name="cmd">ヘッダ情報設定先</param>
    public void SetHeaderData(NwCmdBase cmd)
    {
        // Sent as an int header; if nothing set it, 0 goes out.
        cmd.SetHeaderIntParam("event_id", inParam.event_id);
    }

    /// <summary>
    /// レスポンスデータパース
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">古いパーサ</param>
    /// <param name="bytes">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        // The parser returns a Result wrapper that carries both the payload and the common error
        // information.
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        // Data and error are both copied as received; this method does not check the error before
        // taking the data.
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// レスポンスデータパース[新パーサ対応]
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">新パーサー</param>
    /// <param name="text">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        // Same steps as the byte overload; only the form of the response passed to the parser
        // differs.
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// JSONデータを設定する
    /// </summary>
    public void SetJsonData(string json)
    {
        // Goes straight through JsonUtility rather than the parser and does not touch error, so an
        // error from an earlier response stays in place.
        outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
    }
}


/// <summary>
/// Request for per-music score rankings of an event, keyed by event id and built the same way as
/// the event ranking request, but with score in place of event_point.
/// </summary>
public class NwDataLiveEventScoreRankingInfo : NwDataBase
{
    /// <summary>
    /// Non-null after construction; shared with callers through InParam.
    /// </summary>
    private InParameter inParam;
    /// <summary>
    /// Null until a response is applied.
    /// </summary>
    private OutParameter outParam;

    /// <summary>
    ///     コンストラクタ
    /// </summary>
    public NwDataLiveEventScoreRankingInfo()
    {
        // Leaves event_id at 0 unless set later through InParam.
        Initialize();
    }

    public NwDataLiveEventScoreRankingInfo(int event_id)
    {
        // Must precede the assignment below, since inParam does not exist before it.
        Initialize();
        inParam.event_id = event_id;
    }

    public class InParameter
    {
        public int event_id;
    }

    [System.Serializable]
    public class OutParameter
    {
        /// <summary>
        /// One element per music and level_type pair, each with its own ranking block and border
        /// list.
        /// </summary>
        public ScoreRanking[] score_ranking_list;
        [System.Serializable]
        public class ScoreRanking
        {
            public string music_name;
            public int level_type;
            public ScoreRankingData score_ranking_data;
            /// <summary>
            /// Nested inside ScoreRanking, so these types are distinct from the same-named ones in
            /// the event ranking request and cannot be used in their place.
            /// </summary>
            public RankingBorderData ranking_border_data;
            [System.Serializable]
            public class ScoreRankingData
            {
                public int ranking;
                public int score;
                public string last_update_ranking_date;
                /// <summary>
                /// Rows come in response order; no sorting happens here.
                /// </summary>
                public UserRankingInfo[] user_ranking_info_list;
                [System.Serializable]
                public class UserRankingInfo
                {
                    public string user_code;
                    public string user_name;
                    public int ranking;
                    public int score;
                    public int level;
                    public int oshimen_id;
                    public string illust_card_id;
                    public bool is_my_account;
                }
            }
            [System.Serializable]
            public class RankingBorderData
            {
                public BorderPlayerInfo[] border_player_info_list;
                [System.Serializable]
                public class BorderPlayerInfo
                {
                    public string user_code;
                    public string user_name;
                    public int ranking;
                    /// <summary>
                    /// Border rows carry score rather than event_point, matching the score ranking
                    /// block above.
                    /// </summary>
                    public int score;
                    public int level;
                    public int oshimen_id;
                    public string illust_card_id;
                    public bool is_my_account;
                }
            }
        }
    }

    /// <summary>
    /// APIパス取得
    /// </summary>
    public override string ApiName { get { return "/live/event_score_ranking_info/"; } }
    /// <summary>
    /// API番号取得
    /// </summary>
    public override int ApiNumber { get { return 814; } }
    /// <summary>
    /// Live reference; edits to event_id before SetHeaderData are what get sent.
    /// </summary>
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // A repeat call discards any event_id already set.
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
        // Matches the header key written in SetHeaderData.
        hkeyNames.Add("event_id");
    }

    /// <summary>
    /// ポストデータ設定
    /// </summary>
    /// <param name="cmd">ポストデータ設定先</param>
    public void SetPostData(NwCmdBase cmd)
    {
    }
    /// <summary>
    /// ヘッダ情報設定
    /// </summary>
    /// <param name="cmd">ヘッダ情報設定先</param>
    public void SetHeaderData(NwCmdBase cmd)
    {
        // Int header; 0 when never assigned.
        cmd.SetHeaderIntParam("event_id", inParam.event_id);
    }

    /// <summary>
    /// レスポンスデータパース
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">古いパーサ</param>
    /// <param name="bytes">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        // Payload and error are both taken from the wrapper without either being checked first.
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// レスポンスデータパース[新パーサ対応]
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">新パーサー</param>
    /// <param name="text">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        // Identical to the byte overload apart from the input type handed to the parser.
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// JSONデータを設定する
    /// </summary>
    public void SetJsonData(string json)
    {
        // Skips the parser and leaves error as it was.
        outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
    }
}


/// <summary>
/// Request for the score ranking reward table of an event: per level_type, a list of ranking bands,
/// each with its rewards.
/// </summary>
public class NwDataLiveEventScoreRankingReward : NwDataBase
{
    /// <summary>
    /// Non-null after any constructor.
    /// </summary>
    private InParameter inParam;
    /// <summary>
    /// Null before a response has been handled.
    /// </summary>
    private OutParameter outParam;

    /// <summary>
    ///     コンストラクタ
    /// </summary>
    public NwDataLiveEventScoreRankingReward()
    {
        // event_id stays 0 here.
        Initialize();
    }

    public NwDataLiveEventScoreRankingReward(int event_id)
    {
        // Creates inParam before the field below is written.
        Initialize();
        inParam.event_id = event_id;
    }

    public class InParameter
    {
        public int event_id;
    }

    [System.Serializable]
    public class OutParameter
    {
        /// <summary>
        /// One entry per level_type, each listing its own reward bands.
        /// </summary>
        public ScoreReward[] score_reward_list;
        [System.Serializable]
        public class ScoreReward
        {
            public int level_type;
            public RankingReward[] ranking_reward_list;
            [System.Serializable]
            public class RankingReward
            {
                /// <summary>
                /// A band is described only by these two bounds as sent; no code here checks that
                /// start_ranking is at most end_ranking or that bands do not overlap.
                /// </summary>
                public int start_ranking;
                public int end_ranking;
                /// <summary>
                /// Each band can hold several rewards; an empty array means the band lists none.
                /// </summary>
                public Reward[] reward_list;
                [System.Serializable]
                public class Reward
                {
                    public string item_name;
                    public string item_id;
                    public int item_type;
                    public int item_count;
                    /// <summary>
                    /// Kept as a raw string; nothing in this class parses it.
                    /// </summary>
                    public string option_json;
                }
            }
        }
    }

    /// <summary>
    /// APIパス取得
    /// </summary>
    public override string ApiName { get { return "/live/event_score_ranking_reward/"; } }
    /// <summary>
    /// API番号取得
    /// </summary>
    public override int ApiNumber { get { return 815; } }
    /// <summary>
    /// Same instance as the private field, so changes made through it reach SetHeaderData.
    /// </summary>
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Calling this again resets event_id to 0.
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
        // Must match the key written in SetHeaderData.
        hkeyNames.Add("event_id");
    }

    /// <summary>
    /// ポストデータ設定
    /// </summary>
    /// <param name="cmd">ポストデータ設定先</param>
    public void SetPostData(NwCmdBase cmd)
    {
    }
    /// <summary>
    /// ヘッダ情報設定
    /// </summary>
    /// <param name="cmd">ヘッダ情報設定先</param>
    public void SetHeaderData(NwCmdBase cmd)
    {
        // Sent as an int header; 0 if unset.
        cmd.SetHeaderIntParam("event_id", inParam.event_id);
    }

    /// <summary>
    /// レスポンスデータパース
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">古いパーサ</param>
    /// <param name="bytes">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        // The error is copied regardless of whether data came back.
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// レスポンスデータパース[新パーサ対応]
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">新パーサー</param>
    /// <param name="text">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        // Same as the byte overload except for the parser's input type.
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// JSONデータを設定する
    /// </summary>
    public void SetJsonData(string json)
    {
        // Bypasses the parser; error is left untouched.
        outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
    }
}


/// <summary>
/// Request for the live item list together with stamina values; it takes no input, so only the
/// parameterless constructor exists.
/// </summary>
public class NwDataLiveItemList : NwDataBase
{
    /// <summary>
    /// Holds an empty InParameter; it exists so this class has the same shape as the others.
    /// </summary>
    private InParameter inParam;
    /// <summary>
    /// Null until a response is applied.
    /// </summary>
    private OutParameter outParam;

    /// <summary>
    ///     コンストラクタ
    /// </summary>
    public NwDataLiveItemList()
    {
        Initialize();
    }

    /// <summary>
    /// No fields, so SetHeaderData below has nothing to send.
    /// </summary>
    public class InParameter
    {
    }

    [System.Serializable]
    public class OutParameter
    {
        /// <summary>
        /// Its own UserData type with three stamina fields, distinct from the larger UserData in
        /// the live list response.
        /// </summary>
        public UserData user_data;
        public Item[] item_list;
        [System.Serializable]
        public class UserData
        {
            public int stamina;
            public int stamina_recovery_second;
            public int stamina_recovery_per_second;
        }
        [System.Serializable]
        public class Item
        {
            /// <summary>
            /// An int here, while the reward and drop item records in this file carry item_id as a
            /// string.
            /// </summary>
            public int item_id;
            public string item_name;
            public int item_count;
            public string description;
            public int effect_value;
        }
    }

    /// <summary>
    /// APIパス取得
    /// </summary>
    public override string ApiName { get { return "/live/item_list/"; } }
    /// <summary>
    /// API番号取得
    /// </summary>
    public override int ApiNumber { get { return 808; } }
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Only the ten common names; this request adds no key of its own.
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
    }

    /// <summary>
    /// ポストデータ設定
    /// </summary>
    /// <param name="cmd">ポストデータ設定先</param>
    public void SetPostData(NwCmdBase cmd)
    {
    }
    /// <summary>
    /// ヘッダ情報設定
    /// </summary>
    /// <param name="cmd">ヘッダ情報設定先</param>
    public void SetHeaderData(NwCmdBase cmd)
    {
    }

    /// <summary>
    /// レスポンスデータパース
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">古いパーサ</param>
    /// <param name="bytes">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        // Data and error are both taken from the wrapper as received.
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// レスポンスデータパース[新パーサ対応]
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">新パーサー</param>
    /// <param name="text">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        // Differs from the byte overload only in the parser input.
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// JSONデータを設定する
    /// </summary>
    public void SetJsonData(string json)
    {
        // JsonUtility path; error keeps its previous value.
        outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
    }
}


/// <summary>
/// Request for the live music list: the reply carries user stamina and ticket values, the current
/// event id and per-music level details; it takes no input.
/// </summary>
public class NwDataLiveList : NwDataBase
{
    /// <summary>
    /// Empty holder, non-null after construction.
    /// </summary>
    private InParameter inParam;
    /// <summary>
    /// Null before a response is handled.
    /// </summary>
    private OutParameter outParam;

    /// <summary>
    ///     コンストラクタ
    /// </summary>
    public NwDataLiveList()
    {
        Initialize();
    }

    public class InParameter
    {
    }

    [System.Serializable]
    public class OutParameter
    {
        public UserData user_data;
        /// <summary>
        /// A single int for the whole response, separate from the per-music event_data blocks.
        /// </summary>
        public int event_id;
        public bool is_open_exchange_campaign;
        /// <summary>
        /// Returned in response order; the play_mode and priority fields below hold the values the
        /// list is ordered by.
        /// </summary>
        public Music[] music_list;
        public int next_music_clear_count;
        [System.Serializable]
        public class UserData
        {
            public int stamina;
            public int stamina_recovery_second;
            public int stamina_recovery_per_second;
            /// <summary>
            /// The same shape as ItemList's UserData with extra ticket and boost fields, but a
            /// separate type, so values must be copied field by field.
            /// </summary>
            public int live_ticket;
            public int event_ticket;
            public int event_boost_item;
            public int event_boost_second;
            public bool is_window_disable;
            public int event_boost_max_effect_second;
        }
        [System.Serializable]
        public class Music
        {
            public int music_id;
            public int music_type;
            public string name;
            /// <summary>
            /// リストの並び順１
            /// </summary>
            public int play_mode;
            /// <summary>
            /// リストの並び順２（ほぼほぼsort_id 決議：小）
            /// </summary>
            public int priority;
            /// <summary>
            /// ジャンル指定：0は指定しない
            /// </summary>
            public int genre;
            /// <summary>
            /// ブランド指定: 0 は指定しない
            /// </summary>
            public int brand;
            /// <summary>
            /// Each entry pairs a position_id with a unit_id; nothing here checks for duplicate
            /// positions.
            /// </summary>
            public LiveMember[] live_member_list;
            /// <summary>
            /// One entry per playable level of this music; each has its own master_id.
            /// </summary>
            public Level[] level_list;
            public EventData event_data;
            /// <summary>
            /// Stored as sent; no code here derives it from level_list.
            /// </summary>
            public int next_level;
            public int next_level_clear_count;
            public bool is_opened_campaign;
            [System.Serializable]
            public class LiveMember
            {
                public int position_id;
                public int unit_id;
            }
            [System.Serializable]
            public class Level
            {
                public int master_id;
                /// <summary>
                /// 0-通常/1-スペシャル/2-上級編
                /// </summary>
                public int level_type;
                public int level;
                public int use_stamina;
                public int use_live_ticket;
                /// <summary>
                /// スコアランク
	            /// S:3/A:2/B:1/他:0
                /// </summary>
                public int score_rank;
                /// <summary>
                /// コンボランク
	            /// ALL Combo:2/他:0
                /// </summary>
                public int combo_rank;
                /// <summary>
                /// Given no value mapping in this file, unlike score_rank and combo_rank above it.
                /// </summary>
                public int clear_rank;
                public bool has_common_event_data;
                public bool is_new;
                /// <summary>
                /// Kept as one raw string; nothing here splits it into numbers.
                /// </summary>
                public string boost_rates;
                /// <summary>
                /// May be empty when a level shows no event point icons; JsonUtility leaves it as
                /// the array the response gives.
                /// </summary>
                public EventPointIcon[] event_point_icon_list;
                /// <summary>
                /// Each drop entry has its own is_drop flag, so the list can include items that
                /// were not dropped.
                /// </summary>
                public DropItem[] drop_item_list;
                [System.Serializable]
                public class EventPointIcon
                {
                    public string item_id;
                    public int item_type;
                }
                [System.Serializable]
                public class DropItem
                {
                    public string item_name;
                    public string item_id;
                    public int item_type;
                    public bool is_drop;
                }
            }
            [System.Serializable]
            public class EventData
            {
                public int event_type;
                /// <summary>
                /// A raw string of ids; this class does not split or parse it.
                /// </summary>
                public string target_chara_ids;
                public int week_id;
                public string description;
            }
        }
    }

    /// <summary>
    /// APIパス取得
    /// </summary>
    public override string ApiName { get { return "/live/list/"; } }
    /// <summary>
    /// API番号取得
    /// </summary>
    public override int ApiNumber { get { return 800; } }
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Only the common names; no request-specific header keys.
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
    }

    /// <summary>
    /// ポストデータ設定
    /// </summary>
    /// <param name="cmd">ポストデータ設定先</param>
    public void SetPostData(NwCmdBase cmd)
    {
    }
    /// <summary>
    /// ヘッダ情報設定
    /// </summary>
    /// <param name="cmd">ヘッダ情報設定先</param>
    public void SetHeaderData(NwCmdBase cmd)
    {
    }

    /// <summary>
    /// レスポンスデータパース
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">古いパーサ</param>
    /// <param name="bytes">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        // The error is copied whether or not data is present.
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// レスポンスデータパース[新パーサ対応]
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">新パーサー</param>
    /// <param name="text">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        // Same steps as the byte overload with text input.
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// JSONデータを設定する
    /// </summary>
    public void SetJsonData(string json)
    {
        // Parses through JsonUtility directly and keeps the earlier error.
        outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
    }
}


/// <summary>
/// Request to start a live: sends the chosen level master id, boost rate, deck id and event ids as
/// headers, and receives stage, score targets, fan services and skill data for the play.
/// </summary>
public class NwDataLivePlay : NwDataBase
{
    /// <summary>
    /// Non-null after any constructor; event_ids inside it is null unless assigned.
    /// </summary>
    private InParameter inParam;
    /// <summary>
    /// Null until a response is applied.
    /// </summary>
    private OutParameter outParam;

    /// <summary>
    ///     コンストラクタ
    /// </summary>
    public NwDataLivePlay()
    {
        // Leaves event_ids null, so a caller using this constructor has to assign it through
        // InParam before SetHeaderData, which calls ToArray on it.
        Initialize();
    }

    public NwDataLivePlay(int select_master_id, string boost_rate, int select_deck_id, List<string> event_ids)
    {
        // Runs first so inParam exists before the four assignments below.
        Initialize();
        inParam.select_master_id = select_master_id;
        inParam.boost_rate = boost_rate;
        inParam.select_deck_id = select_deck_id;
        // Stores the caller's list reference rather than a copy, so changes the caller makes to
        // that list before SetHeaderData are what gets sent.
        inParam.event_ids = event_ids;
    }

    public class InParameter
    {
        public int select_master_id;
        /// <summary>
        /// Starts as an empty string, not null, so the string header below receives a value even
        /// when no rate was given.
        /// </summary>
        public string boost_rate = string.Empty;
        public int select_deck_id;
        /// <summary>
        /// No default instance, unlike boost_rate.
        /// </summary>
        public List<string> event_ids;
    }

    [System.Serializable]
    public class OutParameter
    {
        public int live_stage_id;
        /// <summary>
        /// Kept as a raw string; not split here.
        /// </summary>
        public string back_costume_ids;
        public int full_combo_count;
        public int miss_fan_service_count;
        public int full_combo_bonus_point;
        public int full_perfect_bonus_point;
        /// <summary>
        /// Each element holds a single score value.
        /// </summary>
        public ScoreTarget[] score_target_list;
        public FanService[] fan_service_list;
        public SkillMaster[] skill_master_list;
        public int series_comp_anime_id;
        public string result_at;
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
            public string trigger_types;
            public string trigger_values;
            /// <summary>
            /// The one floating-point field in this response; all the other numbers are ints.
            /// </summary>
            public double effect_time;
            public int fire_timing;
            public string fire_types;
            public string fire_values;
            public int effect_type;
            public int effect_value;
        }
    }

    /// <summary>
    /// APIパス取得
    /// </summary>
    public override string ApiName { get { return "/live/play/"; } }
    /// <summary>
    /// API番号取得
    /// </summary>
    public override int ApiNumber { get { return 805; } }
    /// <summary>
    /// Live reference; edits here are what SetHeaderData sends.
    /// </summary>
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // A repeat call replaces inParam, clearing all four inputs, with event_ids back to null.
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
        // These four names match, in the same order, the keys SetHeaderData writes.
        hkeyNames.Add("select_master_id");
        hkeyNames.Add("boost_rate");
        hkeyNames.Add("select_deck_id");
        hkeyNames.Add("event_ids");
    }

    /// <summary>
    /// ポストデータ設定
    /// </summary>
    /// <param name="cmd">ポストデータ設定先</param>
    public void SetPostData(NwCmdBase cmd)
    {
    }
    /// <summary>
    /// ヘッダ情報設定
    /// </summary>
    /// <param name="cmd">ヘッダ情報設定先</param>
    public void SetHeaderData(NwCmdBase cmd)
    {
        // The three scalar inputs go out as int or string headers according to their field types.
        cmd.SetHeaderIntParam("select_master_id", inParam.select_master_id);
        cmd.SetHeaderStrParam("boost_rate", inParam.boost_rate);
        cmd.SetHeaderIntParam("select_deck_id", inParam.select_deck_id);
        // The list is turned into an array for the array-header call; with event_ids null this
        // line throws, and an empty list goes out as an empty array.
        cmd.SetHeaderArrayParam<string>("event_ids", inParam.event_ids.ToArray());
    }

    /// <summary>
    /// レスポンスデータパース
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">古いパーサ</param>
    /// <param name="bytes">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        // Data and error are copied together as received.
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// レスポンスデータパース[新パーサ対応]
    /// </summary>
    /// サーバからのレスポンスをパースし、outParamへ設定する。
    /// <param name="parser">新パーサー</param>
    /// <param name="text">レスポンス</param>
    public override void SetOutParam(NwParseBase parser, string text)
    {
        // Same as the byte overload apart from the parser input.
        var jsonResult = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = jsonResult.data;

        //共通エラー情報設定
        error = jsonResult.error;
    }

    /// <summary>
    /// JSONデータを設定する
    /// </summary>
    public void SetJsonData(string json)
    {
        // Bypasses the parser, so error keeps its earlier value.
        outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
    }
}
