/*
 * Describes the /live/event_list/ request. The constructor registers the header key names the
 * request needs, and the empty SetPostData and SetHeaderData leave the body and headers unchanged.
 * SetOutParam unpacks the server's Result envelope into OutParam and error. SetJsonData reads a
 * bare OutParameter and leaves error as it was. NwCmdLiveEventList drives these calls and judges
 * success from Error and OutParam.
 */
using System;
using UnityEngine;
using VELBEVEX.Network;

//
// リクエスト：/live/event_list/
// ●概 要       : 開催中のイベントの獲得ポイント別報酬一覧を取得する
//

public class NwDataLiveEventList : NwDataBase
{
    // Member Variable -------------------

    NwDataLiveEventList.InParameter inParam;    // パラメータ

    NwDataLiveEventList.OutParameter outParam;  // 受け取ったデータ
    // ----------------------------------
    // Property --------------------------
    public override string ApiName { get { return "/live/event_list/"; } }

    public NwDataLiveEventList.InParameter InParam { get { return inParam; } }

    public NwDataLiveEventList.OutParameter OutParam { get { return outParam; } }

    // Method ----------------------------

    public NwDataLiveEventList()
    {
        // Because Initialize runs here, a new instance already has its InParameter and its list of
        // header key names.
        Initialize();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        inParam = new InParameter();

        // Hkey情報を取得しておく
        hkeyNames.Add("uid");
        // The names are only registered here. The command copies them through HkeyNames in its
        // AddHkeys.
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
    /// 送信用のPostデータ設定
    /// Cmdにデータを詰める。
    /// </summary>
    /// <param name="cmd"></param>
    public void SetPostData(NwCmdBase cmd)
    {
    }

    /// <summary>
    /// 送信用のヘッダデータ設定
    /// Cmdにデータを詰める。
    /// </summary>
    /// <param name="cmd"></param>
    public void SetHeaderData(NwCmdBase cmd)
    {
    }

    /// <summary>
    /// パースしたjsonを結果データにセット
    /// </summary>
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        // The payload and the server error come from the same envelope. A parser exception is not
        // caught here, so it reaches the command's Parse, which reports it as a ParseError.
        NwParseBase.Result<OutParameter> param = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = param.data;
        error = param.error;
    }

    public override void SetOutParam(NwParseBase parser, string text)
    {
        NwParseBase.Result<OutParameter> param = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = param.data;
        error = param.error;
    }

    public void SetJsonData(string json)
    {
        // JsonUtility needs the [Serializable] classes below, with public fields named exactly as
        // the JSON keys. The error field is not touched on this path.
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }

    // Class / Struct Define -------------

    // 送り値パラメータ
    public class InParameter
    {
        // 今必要ないから空っぽ
    }

    // 貰い値パラメータ
    [System.Serializable]
    public class OutParameter
    {
        public UserData user_data;
        public Music[] music_list;

        [System.Serializable]
        public class UserData
        {
            public int stamina;
            /// <summary>
            /// Kept as the raw string from the reply, and nothing here parses it into a date.
            /// </summary>
            public string stamina_recovery_date;
            public int stamina_recovery_seconds;
            public int live_ticket;
            public int event_ticket;
        }

        [System.Serializable]
        public class Music
        {
            public int music_id;
            public string name;
            public int priority;
            public int genre;
            public int brand;
            public string series_bonus_name;
            /// <summary>
            /// Each music entry nests its levels, and each level nests its events, matching the
            /// nesting of the reply.
            /// </summary>
            public Level[] level_list;

            [System.Serializable]
            public class Level
            {
                public int master_id;
                public int level_id;
                public int use_ticket;
                public int best_score;
                public int best_combo;
                public int max_combo;
                public int best_rank;
                public bool is_new;
                public Event[] event_list;

                [System.Serializable]
                public class Event
                {
                    public int event_id;
                    public string description;
                    public string end_date;
                    public int point;
                    public int webview_id;
                }
            }
        }
    }
}
