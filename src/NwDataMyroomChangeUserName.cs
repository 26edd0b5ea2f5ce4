/*
 * Asks the server to change the player's user name and reads back a status and the resulting name.
 * The string constructor stores the new name in InParam after Initialize. SetHeaderData then sends
 * it as a string header under new_user_name, the same name Initialize registered. SetOutParam
 * unwraps the reply into OutParam and the base error.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomChangeUserName : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    /// <summary>
    /// With no argument the name stays string.Empty, so SetHeaderData sends an empty value unless
    /// InParam.new_user_name is set first.
    /// </summary>
    public NwDataMyroomChangeUserName()
    {
        Initialize();
    }

    public NwDataMyroomChangeUserName(string new_user_name)
    {
        Initialize();
        inParam.new_user_name = new_user_name;
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/change_user_name/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 912;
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
        hkeyNames.Add("new_user_name");
    }

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
        cmd.SetHeaderStrParam("new_user_name", inParam.new_user_name);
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
        // 新しいユーザー名
        public string new_user_name = string.Empty;
    }
    /// <summary>
    /// The reply reuses the key new_user_name for the name the server returns, which is separate
    /// from the value sent in InParam.
    /// </summary>
    [System.Serializable]
    public class OutParameter
    {
        // ステータスコード
        public int status_code;
        // ユーザー名
        public string new_user_name;
    }
}
