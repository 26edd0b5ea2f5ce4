/*
 * Fetches the badges the player owns and holds them as OutParam.badge_list. Initialize, run from
 * the constructor, gives the request an empty input and the standard header names, and no
 * per-request value is sent. The reply goes through SetOutParam, which reads the Result envelope
 * into OutParam and the base error. SetJsonData instead parses a bare OutParameter.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomBadgeList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    public NwDataMyroomBadgeList()
    {
        Initialize();
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/badge_list/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 906;
        }
    }

    /// <summary>
    /// Each entry added here names a header value for the request. This list has no entries beyond
    /// the ones shared with the other room requests.
    /// </summary>
    public void Initialize()
    {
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

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
    }

    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        NwParseBase.Result<OutParameter> retType = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = retType.data;
        error = retType.error;
    }
    public override void SetOutParam(NwParseBase parser, string text)
    {
        NwParseBase.Result<OutParameter> retType = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = retType.data;
        error = retType.error;
    }

    public void SetJsonData(string json)
    {
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }

    public class InParameter
    {
    }
    [System.Serializable]
    public class OutParameter
    {
        // 所持バッジ一覧
        public Badge[] badge_list;
        /// <summary>
        /// A badge entry carries the same fields as a goods entry in the room replies, with
        /// badge_id and badge_name in place of goods_id and goods_name, and no goods_type.
        /// </summary>
        [System.Serializable]
        public class Badge {
            // バッジID
            public int badge_id;
            // バッジ名
            public string badge_name;
            // 所属タイトルID　(ゲーム側で、じーこかツムラインを表示するタイミングに使う)
            public int series_id;
            // 所属タイトル名　(ゲーム側で、じーこかツムラインを表示するタイミングに使う)
            public string series_name;
            // 推しメンID(所属キャラ)
            public string oshimen_ids;
            // 追加AP
            public int ap;
            // 希少度
            public int rare;
            // 所持数
            public int possession_count;
        }
    }
}
