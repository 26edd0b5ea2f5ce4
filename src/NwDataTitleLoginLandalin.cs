/*
 * Sends an approval code for API 202 and reads back whether the request succeeded. The
 * one-argument constructor stores the code, Initialize registers approval_code after the shared
 * hash names, and SetHeaderData sends it as a string header. The reply is unwrapped by either
 * SetOutParam overload or read from bare JSON by SetJsonData into outParam.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 202: BNIDの認証コードを使用して引き継ぎを行う -------

public class NwDataTitleLoginLandalin : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataTitleLoginLandalin()
	{
		// パラメータの初期化
		Initialize();
	}

	// 主にURL送信時に指定するパラメータありの場合
	public NwDataTitleLoginLandalin(string approval_code)
	{
		// パラメータの初期化
		Initialize();

		// パラメータを紐づける
		inParam.approval_code = approval_code;
	}

	// APIパス
	public override string ApiName {get{return "/title/login_landalin/";}}
	// APIコード
	public override int ApiNumber {get{return 202;}}

	// パラメータ設定
	public InParameter InParam {get{return inParam;}}

	// 戻り値取得
	public OutParameter OutParam {get{return outParam;}}

	// パラメータの初期化
	public void Initialize()
	{
		// 渡すパラメータの用意
		inParam = new InParameter();

		// ハッシュに含めるパラメータの登録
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
		// approval_code comes after the shared names, including api_version, which the 204 request
		// does not register.
		hkeyNames.Add("approval_code");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
	    // Sent with the string variant of the header setter; without the constructor argument this
	    // is the empty-string default.
	    cmd.SetHeaderStrParam("approval_code", inParam.approval_code);
	}

    // パース用の戻り値を登録：Msgpack版
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版
    public override void SetOutParam(NwParseBase parser, string text)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(text);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        // error is replaced from the same wrapper, so a failure leaves outParam holding the
        // wrapper's data.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // Reads bare JSON and leaves error as it was; is_succeeded stays false if absent.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{
		/// <summary>
		/// Initialized to an empty string so a default-constructed instance has no null value;
		/// passing null to the constructor still stores null.
		/// </summary>
		public string approval_code = string.Empty;

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		public bool is_succeeded;

		public OutParameter()
		{
		}
	}
}
