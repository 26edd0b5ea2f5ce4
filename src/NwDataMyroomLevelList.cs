/*
 * Fetches unit levels: for each unit, its level and its experience progress. The constructor's
 * Initialize creates an empty input and registers only the shared header names. SetOutParam reads
 * the Result envelope from bytes or text, storing data in OutParam and error in the base field.
 * SetJsonData sets OutParam from a bare object.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomLevelList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    public NwDataMyroomLevelList()
    {
        Initialize();
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/level_list/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 905;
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
        // Both fields are replaced on each call, whether or not error is set.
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
        // ユニットレベル一覧
        public Unit[] unit_list;
        /// <summary>
        /// Because exp_percent is an int, progress arrives in whole percent. For example, 45 means
        /// 45 out of the 100 that marks completion.
        /// </summary>
        [System.Serializable]
        public class Unit {
            // ユニットID
            public int unit_id;
            // ユニットレベル
            public int level;
            // 経験値獲得率 100が満期
            public int exp_percent;
        }
    }
}
