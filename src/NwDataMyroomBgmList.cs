/*
 * Requests a list of BGM entries, each an id and a name. The constructor's Initialize call gives
 * an empty input and the shared header names, and nothing else is sent. SetOutParam fills OutParam
 * and the inherited error from the Result envelope returned by the parser. SetJsonData fills
 * OutParam alone from a bare JSON object.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomBgmList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    public NwDataMyroomBgmList()
    {
        Initialize();
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/bgm_list/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 910;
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
        // The text overload differs from the byte overload only in what it passes to ToObject;
        // both overwrite OutParam and error.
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
        // BGM一覧
        public Bgm[] bgm_list;
        /// <summary>
        /// JsonUtility sets bgm_id and bgm_name by matching these field names to the JSON keys.
        /// </summary>
        [System.Serializable]
        public class Bgm {
            // BGM ID
            public int bgm_id;
            // BGM名
            public string bgm_name;
        }
    }
}
