/*
 * Requests the values needed for the bnlogin page for API 201. The request sends no headers of its
 * own, so Initialize registers only the shared hash names and SetHeaderData writes nothing. The
 * reply is a single URL string stored in outParam by either SetOutParam overload or by
 * SetJsonData.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 201: bnloginページの表示に必要な情報を所得する。 -------

public class NwDataTitleBnloginInfo : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataTitleBnloginInfo()
	{
		// パラメータの初期化
		Initialize();
	}

	// APIパス
	public override string ApiName {get{return "/title/bnlogin_info/";}}
	// APIコード
	public override int ApiNumber {get{return 201;}}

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
		// This list includes api_version, while the 203 request registers tkey in place of uid and
		// has no cver, sid or api_version.
		hkeyNames.Add("api_version");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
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
        // A reply that reports an error still replaces outParam with the wrapper's data.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // Reads bare JSON into OutParameter; landalin_url stays null if the key is absent, and
        // error is not changed.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// The URL string is stored exactly as received, with no validation.
		/// </summary>
		public string landalin_url;

		public OutParameter()
		{
		}
	}
}
