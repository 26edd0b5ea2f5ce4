/*
 * Request and response holders for the endpoints /scenario/, /scenario/chara_list/,
 * /scenario/chara_play/, /scenario/event_list/ and /scenario/event_play/. Each constructor runs
 * Initialize, which creates a fresh InParameter and appends header key names, and then stores its
 * integer inputs. SetHeaderData writes those inputs as integer headers, and SetPostData writes
 * nothing in any of these classes. SetOutParam parses a Result wrapper into OutParam and the
 * inherited error member. NwDataScenario has no SetJsonData, so its OutParam is filled only
 * through SetOutParam.
 */
using System;
using UnityEngine;

using VELBEVEX;


///////////////////////////////////////////////////////////////////////////////
/// /scenario/
///////////////////////////////////////////////////////////////////////////////
public class NwDataScenario : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    /// <summary>
    /// Takes no inputs; only the shared header keys are sent.
    /// </summary>
    public NwDataScenario()
    {
        // 初期化
        Initialize();
    }

    /// <summary>
    /// No ApiNumber override here, unlike the other four classes in this file.
    /// </summary>
    public override string ApiName { get { return "/scenario/"; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public void Initialize()
    {
        // 送信データの初期化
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
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        // The only path that fills OutParam in this class. Each call replaces both outParam and
        // error.
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenario.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenario.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    public class OutParameter
    {
        /// <summary>
        /// Three independent flags, each starting as false from its initializer.
        /// </summary>
        public bool is_unread_main = default(bool);
        public bool is_unread_chara = default(bool);
        public bool is_unread_event = default(bool);
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /scenario/chara_list/
///////////////////////////////////////////////////////////////////////////////
public class NwDataScenarioCharaList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    public NwDataScenarioCharaList() { Initialize(); }
    /// <summary>
    /// Example: new NwDataScenarioCharaList(3) makes SetHeaderData write a chara_id header of 3,
    /// while the parameterless form sends 0.
    /// </summary>
    public NwDataScenarioCharaList(int chara_id)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.chara_id = chara_id;
    }

    public override string ApiName { get { return "/scenario/chara_list/"; } }
    public override int ApiNumber { get { return 502; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public void Initialize()
    {
        // 送信データの初期化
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
        // chara_id is listed after the shared names because SetHeaderData writes it as a header;
        // the two must be kept in step.
        hkeyNames.Add("chara_id");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        // The only header specific to this request.
        cmd.SetHeaderIntParam("chara_id", inParam.chara_id);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioCharaList.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioCharaList.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        // Fills only outParam and leaves error as it was.
        outParam = UnityEngine.JsonUtility.FromJson<NwDataScenarioCharaList.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public int chara_id = default(int);
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// The story list sits one level down inside scenario_data, which also repeats chara_id
        /// next to story_list.
        /// </summary>
        public OutParameter.ScenarioData scenario_data = default(OutParameter.ScenarioData);
        [Serializable()]
        public class ScenarioData
        {
            public int chara_id = default(int);
            public OutParameter.ScenarioData.Story[] story_list = default(OutParameter.ScenarioData.Story[]);
            [Serializable()]
            public class Story
            {
                public int story_id = default(int);
                public string story_title = default(string);
                public int opened_count = default(int);
                /// <summary>
                /// A raw integer from the server; no meaning is given to its values here.
                /// </summary>
                public int status_code = default(int);
            }
        }
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /scenario/chara_play/
///////////////////////////////////////////////////////////////////////////////
public class NwDataScenarioCharaPlay : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    public NwDataScenarioCharaPlay() { Initialize(); }
    /// <summary>
    /// Example: new NwDataScenarioCharaPlay(3, 7) makes SetHeaderData write chara_id 3 and story_id
    /// 7 as headers; no post body is sent.
    /// </summary>
    public NwDataScenarioCharaPlay(int chara_id, int story_id)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.chara_id = chara_id;
        inParam.story_id = story_id;
    }

    public override string ApiName { get { return "/scenario/chara_play/"; } }
    public override int ApiNumber { get { return 505; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public void Initialize()
    {
        // 送信データの初期化
        inParam = new InParameter();
        // This list has no api_version entry, unlike the chara_list and event_list classes.
        hkeyNames.Add("uid");
        hkeyNames.Add("cver");
        hkeyNames.Add("hkeys");
        hkeyNames.Add("atime");
        hkeyNames.Add("device");
        hkeyNames.Add("User-Agent");
        hkeyNames.Add("apstage");
        hkeyNames.Add("hash");
        hkeyNames.Add("sid");
        hkeyNames.Add("chara_id");
        hkeyNames.Add("story_id");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        cmd.SetHeaderIntParam("chara_id", inParam.chara_id);
        cmd.SetHeaderIntParam("story_id", inParam.story_id);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioCharaPlay.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioCharaPlay.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        outParam = UnityEngine.JsonUtility.FromJson<NwDataScenarioCharaPlay.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public int chara_id = default(int);
        public int story_id = default(int);
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// Has the same fields as NwDataScenarioEventPlay.OutParameter, but it is a separate type,
        /// so values of one cannot be assigned to the other.
        /// </summary>
        public bool is_open_scenario = default(bool);
        public OutParameter.Reward[] reward_list = default(OutParameter.Reward[]);
        [Serializable()]
        public class Reward
        {
            public string item_name = default(string);
            public int item_type = default(int);
            /// <summary>
            /// item_id is a string here, while item_type and item_count are integers.
            /// </summary>
            public string item_id = default(string);
            public int item_count = default(int);
        }
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /scenario/event_list/
///////////////////////////////////////////////////////////////////////////////
public class NwDataScenarioEventList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    public NwDataScenarioEventList() { Initialize(); }
    /// <summary>
    /// page_count goes out as an integer header; the parameterless form sends 0.
    /// </summary>
    public NwDataScenarioEventList(int page_count)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.page_count = page_count;
    }

    public override string ApiName { get { return "/scenario/event_list/"; } }
    public override int ApiNumber { get { return 503; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public void Initialize()
    {
        // 送信データの初期化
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
        // page_count is listed because SetHeaderData writes it as a header.
        hkeyNames.Add("page_count");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        cmd.SetHeaderIntParam("page_count", inParam.page_count);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioEventList.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioEventList.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        outParam = UnityEngine.JsonUtility.FromJson<NwDataScenarioEventList.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public int page_count = default(int);
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// show_count and scenario_count arrive as separate integers; neither is derived from the
        /// length of scenario_list.
        /// </summary>
        public int show_count = default(int);
        public int scenario_count = default(int);
        /// <summary>
        /// The top-level possession_unlock_item_count and each Story's need_unlock_item_count are
        /// both taken as sent, and nothing in this class compares them.
        /// </summary>
        public int possession_unlock_item_count = default(int);
        public OutParameter.Scenario[] scenario_list = default(OutParameter.Scenario[]);
        [Serializable()]
        public class Scenario
        {
            public int chapter_id = default(int);
            public int corner_id = default(int);
            public string chapter_title = default(string);
            /// <summary>
            /// Arrays sit at two levels, each Scenario with its own story_list, so both Scenario
            /// and Story carry [Serializable] for JsonUtility.
            /// </summary>
            public OutParameter.Scenario.Story[] story_list = default(OutParameter.Scenario.Story[]);
            [Serializable()]
            public class Story
            {
                public int story_id = default(int);
                public string story_title = default(string);
                public string opened_message = default(string);
                public int status_code = default(int);
                public int need_unlock_item_count = default(int);
            }
        }
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /scenario/event_play/
///////////////////////////////////////////////////////////////////////////////
public class NwDataScenarioEventPlay : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    public NwDataScenarioEventPlay() { Initialize(); }
    /// <summary>
    /// Takes chapter_id where the chara_play request takes chara_id; both ids go out as integer
    /// headers.
    /// </summary>
    public NwDataScenarioEventPlay(int chapter_id, int story_id)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.chapter_id = chapter_id;
        inParam.story_id = story_id;
    }

    public override string ApiName { get { return "/scenario/event_play/"; } }
    public override int ApiNumber { get { return 506; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public void Initialize()
    {
        // 送信データの初期化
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
        // Like the chara_play list, this one has no api_version entry and ends with the two header
        // names.
        hkeyNames.Add("chapter_id");
        hkeyNames.Add("story_id");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        cmd.SetHeaderIntParam("chapter_id", inParam.chapter_id);
        cmd.SetHeaderIntParam("story_id", inParam.story_id);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioEventPlay.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataScenarioEventPlay.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        // Replaces only outParam; error keeps its previous value.
        outParam = UnityEngine.JsonUtility.FromJson<NwDataScenarioEventPlay.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public int chapter_id = default(int);
        public int story_id = default(int);
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// The response has the same shape as the chara_play response: a flag plus an array of
        /// Reward entries.
        /// </summary>
        public bool is_open_scenario = default(bool);
        public OutParameter.Reward[] reward_list = default(OutParameter.Reward[]);
        [Serializable()]
        public class Reward
        {
            public string item_name = default(string);
            public int item_type = default(int);
            public string item_id = default(string);
            public int item_count = default(int);
        }
    }
}
