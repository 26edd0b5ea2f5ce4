/*
 * Describes a request with an empty input object and a reply of one boolean, result. The
 * constructor runs Initialize to create inParam and register header key names. After a reply
 * arrives, one of the SetOutParam overloads or SetJsonData fills OutParam, and only the overloads
 * also set the inherited error.
 */
using UnityEngine;


public class NwDataDebugDressRecoveryCount : NwDataBase
{
    public NwDataDebugDressRecoveryCount()
    {
        Initialize();
    }

    public override string ApiName
    {
        get { return "/debug/dress_recovery_count/"; }
    }

    public override int ApiNumber
    {
        get { return 100000; }
    }

    InParameter inParam;
    public InParameter InParam
    {
        get { return inParam; }
    }

    OutParameter outParam;
    public OutParameter OutParam
    {
        get { return outParam; }
    }


    //InParameter
    public class InParameter
    {
    }

    
    //OutParameter
    [System.Serializable]
    public class OutParameter
    {
        public bool result;
    }


    //Initialize
    public void Initialize()
    {
        inParam = new InParameter();
        // Names are appended to the inherited hkeyNames collection, and every call of Initialize
        // appends the full set again.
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


    //SetPostData
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }


    //SetHeaderData
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }

    //SetOutParam 
    override public void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        // The reply is read as a Result wrapper around OutParameter, so data and error come from
        // one parse. The string overload below does the same from text.
        var res = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<OutParameter>>(bytes);

        outParam = res.data;
        error = res.error;

    }

    //SetOutParam 
    override public void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var res = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<OutParameter>>(text);

        outParam = res.data;
        error = res.error;

    }


    //SetJsonData   
    public void SetJsonData(string json)
    {
        // Unlike SetOutParam, this reads the JSON as a bare OutParameter with no wrapper and
        // leaves error unchanged.
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }
}
