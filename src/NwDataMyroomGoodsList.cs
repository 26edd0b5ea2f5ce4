/*
 * Fetches the goods the player owns, other than items, for a goods type given as a header. The int
 * constructor runs Initialize and then stores goods_type. SetHeaderData sends that value as an
 * integer header under the name Initialize added to hkeyNames. The reply is parsed by SetOutParam
 * into OutParam.goods_list and the base error, or by SetJsonData into OutParam only.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomGoodsList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    /// <summary>
    /// Without an argument goods_type stays 0, and 0 is then the value SetHeaderData sends.
    /// </summary>
    public NwDataMyroomGoodsList()
    {
        Initialize();
    }

    public NwDataMyroomGoodsList(int goods_type)
    {
        Initialize();
        inParam.goods_type = goods_type;
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/goods_list/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 906;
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
        hkeyNames.Add("goods_type");
    }

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
        // Example: new NwDataMyroomGoodsList(2) sends goods_type 2 in the header, the value the
        // Goods field comment gives for posters.
        cmd.SetHeaderIntParam("goods_type", inParam.goods_type);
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
        // 備品タイプ
        public int goods_type;
    }
    [System.Serializable]
    public class OutParameter
    {
        // 所持備品(アイテム以外)一覧
        public Goods[] goods_list;
        /// <summary>
        /// Each entry has the same fields as the goods entries in the room list and goods update
        /// replies.
        /// </summary>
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
