/*
 * Places a badge at a position in a room and returns the room as it stands right after. The
 * three-argument constructor runs Initialize and then copies room_id, position_id and badge_id
 * into InParam. SetHeaderData later writes those three as integer header values on the command,
 * under the same names Initialize registered in hkeyNames. The reply is unwrapped by SetOutParam
 * into OutParam.room_data, with badges and posters in separate lists, and into the base error
 * field.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomBadgeUpdate : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    /// <summary>
    /// Leaves all three inputs at 0. They can still be set through InParam before SetHeaderData
    /// runs, since InParam returns the live object.
    /// </summary>
    public NwDataMyroomBadgeUpdate()
    {
        Initialize();
    }

    public NwDataMyroomBadgeUpdate(int room_id, int position_id, int badge_id)
    {
        // Initialize comes first because it creates inParam; writing the fields before it would
        // hit a null reference.
        Initialize();
        inParam.room_id = room_id;
        inParam.position_id = position_id;
        inParam.badge_id = badge_id;
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/badge_update/";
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
        // These three names are the same keys SetHeaderData writes, so renaming one means changing
        // both places.
        hkeyNames.Add("room_id");
        hkeyNames.Add("position_id");
        hkeyNames.Add("badge_id");
    }

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
        // Example: after new NwDataMyroomBadgeUpdate(3, 1, 42), SetHeaderData sends room_id 3,
        // position_id 1 and badge_id 42 as headers, and nothing goes into the post body.
        cmd.SetHeaderIntParam("room_id", inParam.room_id);
        cmd.SetHeaderIntParam("position_id", inParam.position_id);
        cmd.SetHeaderIntParam("badge_id", inParam.badge_id);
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
        // 備品ID（ゲーム側でもセッする前に再取得させる。変更直前に更新されているかもしれないので)
        public int badge_id;
    }
    [System.Serializable]
    public class OutParameter
    {
        // 備品セット直後のルーム情報
        public RoomData room_data;
        /// <summary>
        /// Unlike the room list reply, which mixes badges and posters in one goods_list, this reply
        /// returns them separately in badge_list and poster_list.
        /// </summary>
        [System.Serializable]
        public class RoomData {
            // ルームID
            public int room_id;
            // 合計AP
            public int total_ap;
            // 合計ボーナスAP　※アイテムダブルキャンペーンによって増減するので合計と別途明示しておく
            public int bonus_ap;
            // ルームにセットしいてるバッジ一覧
            public Badge[] badge_list;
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
            // ルームにセットしているポスター一覧
            public Poster[] poster_list;
            [System.Serializable]
            public class Poster {
                // ポスターID
                public int poster_id;
                // ポスター名
                public string poster_name;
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
