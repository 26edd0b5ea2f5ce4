/*
 * Ends the tutorial for API 1200 by sending a nickname and a gacha_card_index, and reads back an
 * integer status_code. The two-argument constructor fills inParam, Initialize registers both names
 * after the shared hash names, and SetHeaderData sends the nickname as a string header and the
 * index as an integer header. The reply is unwrapped by either SetOutParam overload or read from
 * bare JSON by SetJsonData.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 1200: チュートリアルを終了させる -------

public class NwDataTutorialEnd : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataTutorialEnd()
	{
		// パラメータの初期化
		Initialize();
	}

	// 主にURL送信時に指定するパラメータありの場合
	public NwDataTutorialEnd(string nickname, int gacha_card_index)
	{
		// パラメータの初期化
		Initialize();

		// パラメータを紐づける
		inParam.nickname = nickname;
		// Both values are stored as given; the index has no range check here.
		inParam.gacha_card_index = gacha_card_index;
	}

	// APIパス
	public override string ApiName {get{return "/tutorial/end/";}}
	// APIコード
	public override int ApiNumber {get{return 1200;}}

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
		hkeyNames.Add("nickname");
		// Registered after sid with no api_version entry, in the same order as the headers written
		// below.
		hkeyNames.Add("gacha_card_index");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
	    cmd.SetHeaderStrParam("nickname", inParam.nickname);
	    // The nickname goes through the string setter and the index through the int setter; a
	    // default instance sends an empty nickname and index 0.
	    cmd.SetHeaderIntParam("gacha_card_index", inParam.gacha_card_index);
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
        // Reads bare JSON and leaves error unchanged; status_code stays 0 if absent.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{
		public string nickname = string.Empty;
		public int gacha_card_index;

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// Kept as the raw int from the server; no values are interpreted here.
		/// </summary>
		public int status_code;

		public OutParameter()
		{
		}
	}
}
