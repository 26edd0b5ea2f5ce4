/*
 * Builds a purchase request for API 1001 and reads back whether it succeeded. The four-argument
 * constructor copies shop_type, shop_id, possession_count and buy_count into inParam, Initialize
 * registers the same four names after the shared hash names, and SetHeaderData sends each as an
 * integer header. The reply is unwrapped by either SetOutParam overload or read from bare JSON by
 * SetJsonData, leaving only is_succeeded in outParam.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 1001: ファンクラブショップでの購入を行う -------

public class NwDataShopBuy : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataShopBuy()
	{
		// パラメータの初期化
		Initialize();
	}

	// 主にURL送信時に指定するパラメータありの場合
	public NwDataShopBuy(int shop_type, int shop_id, int possession_count, int buy_count)
	{
		// パラメータの初期化
		Initialize();

		// パラメータを紐づける
		inParam.shop_type = shop_type;
		inParam.shop_id = shop_id;
		inParam.possession_count = possession_count;
		// All four values are stored as given, with no range check; a negative or zero buy_count
		// is sent unchanged.
		inParam.buy_count = buy_count;
	}

	// APIパス
	public override string ApiName {get{return "/shop/buy/";}}
	// APIコード
	public override int ApiNumber {get{return 1001;}}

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
		hkeyNames.Add("shop_type");
		hkeyNames.Add("shop_id");
		hkeyNames.Add("possession_count");
		// The four request-specific names appear in the same order as the headers written in
		// SetHeaderData.
		hkeyNames.Add("buy_count");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
	    cmd.SetHeaderIntParam("shop_type", inParam.shop_type);
	    cmd.SetHeaderIntParam("shop_id", inParam.shop_id);
	    cmd.SetHeaderIntParam("possession_count", inParam.possession_count);
	    // possession_count is sent from the value the caller passed in, not read back from any
	    // reply here.
	    cmd.SetHeaderIntParam("buy_count", inParam.buy_count);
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
        // Both fields are taken from the parsed wrapper, so after a failed purchase error holds
        // the server's error and outParam holds whatever data accompanied it.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // Leaves error unchanged; is_succeeded stays false when the JSON omits it.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{
		public int shop_type;
		public int shop_id;
		public int possession_count;
		public int buy_count;

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// Defaults to false, so a reply that lacks this field reads as not succeeded.
		/// </summary>
		public bool is_succeeded;

		public OutParameter()
		{
		}
	}
}
