/*
 * Request and response holder for /reward/preregist/. The constructor stores a string code after
 * Initialize creates the InParameter, Initialize lists code among the header key names, and
 * SetHeaderData sends it as a string header. SetOutParam fills OutParam and error, while
 * SetJsonData fills OutParam alone.
 */
using System;
using UnityEngine;

using VELBEVEX;


///////////////////////////////////////////////////////////////////////////////
/// /reward/preregist/
///////////////////////////////////////////////////////////////////////////////
public class NwDataRewardPreregist : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    public NwDataRewardPreregist() { Initialize(); }
    /// <summary>
    /// The parameterless form leaves code as string.Empty, so the header gets an empty string
    /// rather than null.
    /// </summary>
    public NwDataRewardPreregist(string code)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.code = code;
    }

    public override string ApiName { get { return "/reward/preregist/"; } }
    public override int ApiNumber { get { return 1300; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public void Initialize()
    {
        // 送信データの初期化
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
        // This list has no api_version entry; code is listed because SetHeaderData writes it.
        hkeyNames.Add("code");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        cmd.SetHeaderStrParam("code", inParam.code);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataRewardPreregist.OutParameter>>(
            bytes
            );
        // Both outParam and error are replaced on every call.
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataRewardPreregist.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        // Sets only outParam; error keeps whatever value it had.
        outParam = UnityEngine.JsonUtility.FromJson<NwDataRewardPreregist.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public string code = string.Empty;
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// The entire response is this one integer, taken as sent.
        /// </summary>
        public int status_code = default(int);
    }
}
