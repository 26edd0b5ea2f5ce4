/*
 * Sends an approval code for API 204 and reads back a uid, pwd and token. The one-argument
 * constructor stores the code, Initialize registers a tkey-based hash list ending in
 * approval_code, and SetHeaderData sends it as a string header. Either SetOutParam overload
 * unwraps the reply from the parser's data/error result into outParam, or SetJsonData reads it
 * from bare JSON.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 204: BNIDの認証コードを使用して引き継ぎを行う -------

public class NwDataTitleMigrationLandalin : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataTitleMigrationLandalin()
	{
		// パラメータの初期化
		Initialize();
	}

	// 主にURL送信時に指定するパラメータありの場合
	public NwDataTitleMigrationLandalin(string approval_code)
	{
		// パラメータの初期化
		Initialize();

		// パラメータを紐づける
		inParam.approval_code = approval_code;
	}

	// APIパス
	public override string ApiName {get{return "/title/migration_landalin/";}}
	// APIコード
	public override int ApiNumber {get{return 204;}}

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
		hkeyNames.Add("tkey");
		// Like the 203 request, the list starts with tkey and has no uid, cver, sid or
		// api_version.
		hkeyNames.Add("hkeys");
		hkeyNames.Add("atime");
		hkeyNames.Add("device");
		hkeyNames.Add("User-Agent");
		hkeyNames.Add("apstage");
		hkeyNames.Add("hash");
		hkeyNames.Add("approval_code");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
	    // The code goes out as a string header; with the parameterless constructor it is the
	    // empty-string default.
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
        // Both fields are replaced together, so an error reply still overwrites outParam.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // Reads bare JSON and leaves error unchanged; any of the three strings absent from the
        // JSON stays null.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{
		public string approval_code = string.Empty;

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		public string uid;
		public string pwd;
		/// <summary>
		/// All three values are kept as plain strings exactly as the server returns them.
		/// </summary>
		public string token;

		public OutParameter()
		{
		}
	}
}
