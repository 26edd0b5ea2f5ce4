/*
 * Requests the player's room list and keeps the parsed answer: for each room, its id, its AP
 * totals and the goods placed in it. Construction calls Initialize, which sets an empty input and
 * the header names; the request needs no extra parameters, so SetHeaderData and SetPostData add
 * nothing. A response reaches OutParam in one of two ways. A parser can read a Result envelope,
 * filling OutParam and the inherited error together, or SetJsonData can use Unity's JsonUtility on
 * a bare object.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroom : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    public NwDataMyroom()
    {
        Initialize();
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 900;
        }
    }

    /// <summary>
    /// Calling this a second time replaces inParam with a new empty one and adds every name to
    /// hkeyNames again.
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
        // ToObject is given the envelope type, so a reply whose data key holds a room_info array
        // fills OutParam. Error is copied whatever data holds.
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
    /// <summary>
    /// Field names match the JSON keys one for one. The nested classes carry System.Serializable,
    /// so JsonUtility in SetJsonData fills them as well.
    /// </summary>
    [System.Serializable]
    public class OutParameter
    {
        // ルーム一覧
        public RoomInfo[] room_info;
        [System.Serializable]
        public class RoomInfo {
            // ルームID
            public int room_id;
            // 合計AP
            public int total_ap;
            // 合計ボーナスAP　※アイテムダブルキャンペーンによって増減するので合計と別途明示しておく
            public int bonus_ap;
            // ルームに設定している備品一覧　※アイテムは除く
            public Goods[] goods_list;
            [System.Serializable]
            public class Goods {
                // 備品タイプ　1:バッジ 2:ポスター
                public int goods_type;
                // 備品ID
                public int goods_id;
                // 備品名
                public string goods_name;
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
}
