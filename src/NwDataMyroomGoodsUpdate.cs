/*
 * Sets one piece of goods, given by type and id, at a position in a room, and receives the room
 * right after the change. The four-argument constructor calls Initialize before filling room_id,
 * position_id, goods_type and goods_id. SetHeaderData writes those four as integer headers under
 * the same names Initialize added to hkeyNames. Through SetOutParam, the reply's data lands in
 * OutParam.room_data and its error in the base field.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomGoodsUpdate : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    /// <summary>
    /// All four inputs start at 0 until they are set through InParam.
    /// </summary>
    public NwDataMyroomGoodsUpdate()
    {
        Initialize();
    }

    public NwDataMyroomGoodsUpdate(int room_id, int position_id, int goods_type, int goods_id)
    {
        // Initialize creates inParam, so it has to run before the four assignments.
        Initialize();
        inParam.room_id = room_id;
        inParam.position_id = position_id;
        inParam.goods_type = goods_type;
        inParam.goods_id = goods_id;
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/goods_update/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 907;
        }
    }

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
        // These four names are the keys SetHeaderData writes, so they must change together.
        hkeyNames.Add("room_id");
        hkeyNames.Add("position_id");
        hkeyNames.Add("goods_type");
        hkeyNames.Add("goods_id");
    }

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
        // Example: after new NwDataMyroomGoodsUpdate(1, 4, 1, 20), this sends room_id 1,
        // position_id 4, goods_type 1 and goods_id 20. Each value is written as it stands, with no
        // range check here.
        cmd.SetHeaderIntParam("room_id", inParam.room_id);
        cmd.SetHeaderIntParam("position_id", inParam.position_id);
        cmd.SetHeaderIntParam("goods_type", inParam.goods_type);
        cmd.SetHeaderIntParam("goods_id", inParam.goods_id);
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
        // ルームID
        public int room_id;
        // 部位ID
        public int position_id;
        // 備品タイプ
        public int goods_type;
        // 備品ID（ゲーム側でもセッする前に再取得させる。変更直前に更新されているかもしれないので)
        public int goods_id;
    }
    [System.Serializable]
    public class OutParameter
    {
        // 備品セット直後のルーム情報
        public RoomData room_data;
        /// <summary>
        /// Unlike the badge update reply, badges and posters come back together in goods_list, told
        /// apart by goods_type.
        /// </summary>
        [System.Serializable]
        public class RoomData {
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
