/*
 * Requests the values needed for the bnmigration page for API 203. The request carries no values
 * of its own, so SetHeaderData writes nothing, and the hash list begins with tkey rather than uid.
 * The reply is a single URL string stored in outParam by either SetOutParam overload or by
 * SetJsonData.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 203: bnmigrationページの表示に必要な情報を所得する。 -------

public class NwDataTitleBnmigrationInfo : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataTitleBnmigrationInfo()
	{
		// パラメータの初期化
		Initialize();
	}

	// APIパス
	public override string ApiName {get{return "/title/bnmigration_info/";}}
	// APIコード
	public override int ApiNumber {get{return 203;}}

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
		// Only seven names are registered here, with no cver, sid or api_version; the same set
		// appears in the 204 request, which adds approval_code.
		hkeyNames.Add("hkeys");
		hkeyNames.Add("atime");
		hkeyNames.Add("device");
		hkeyNames.Add("User-Agent");
		hkeyNames.Add("apstage");
		hkeyNames.Add("hash");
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
        // Reads bare JSON and leaves error as it was; landalin_url stays null if the key is
        // absent.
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
		/// Same shape as the 201 reply: a single URL string kept as received.
		/// </summary>
		public string landalin_url;

		public OutParameter()
		{
		}
	}
}
