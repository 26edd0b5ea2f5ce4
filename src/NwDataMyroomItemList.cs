/*
 * Fetches the items the player holds, each with an id, name, count and description. Initialize,
 * called by the constructor, sets an empty input and the shared header names, and the request
 * sends no value of its own. SetOutParam copies the data and error of the parsed Result envelope
 * into OutParam and the base error field. SetJsonData instead parses a bare OutParameter.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomItemList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    public NwDataMyroomItemList()
    {
        Initialize();
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/item_list/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 903;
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

    /// <summary>
    /// Unity's JsonUtility fills only public fields whose names match JSON keys. Error keeps the
    /// value from any earlier SetOutParam call.
    /// </summary>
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
        // 所持アイテム一覧
        public Item[] item_list;
        /// <summary>
        /// Items form a separate list from goods, since the goods and room replies exclude them.
        /// </summary>
        [System.Serializable]
        public class Item {
            // アイテムID
            public int item_id;
            // アイテム名
            public string item_name;
            // 所持数
            public int item_count;
            // 説明
            public string description;
        }
    }
}
