/*
 * Sends the request for API 504 for one chapter and story and reads back whether a scenario opened
 * plus a list of rewards. The two-argument constructor fills inParam, Initialize registers the
 * hash names, and SetHeaderData copies both ids into integer headers. The reply arrives through
 * either SetOutParam overload, which unwraps the parser's data/error result, or through
 * SetJsonData, which reads bare JSON. OutParam stays null until one of these has run.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 504: メインシナリオを再生する -------

public class NwDataScenarioMainPlay : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataScenarioMainPlay()
	{
		// パラメータの初期化
		Initialize();
	}

	// 主にURL送信時に指定するパラメータありの場合
	public NwDataScenarioMainPlay(int chapter_id, int story_id)
	{
		// パラメータの初期化
		Initialize();

		// パラメータを紐づける
		inParam.chapter_id = chapter_id;
		// Assigned after Initialize, which creates the InParameter object these fields live in.
		inParam.story_id = story_id;
	}

	// APIパス
	public override string ApiName {get{return "/scenario/main_play/";}}
	// APIコード
	public override int ApiNumber {get{return 504;}}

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
		// Unlike the 507 and 501 requests in this document, no api_version name is registered
		// here; chapter_id and story_id follow sid directly.
		hkeyNames.Add("chapter_id");
		hkeyNames.Add("story_id");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
	    cmd.SetHeaderIntParam("chapter_id", inParam.chapter_id);
	    // A default-constructed instance sends 0 for both headers, since the ints are never set.
	    cmd.SetHeaderIntParam("story_id", inParam.story_id);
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
        // error comes from the same wrapper as data, so outParam is replaced even when the server
        // reports an error.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // Leaves error untouched, so an error from an earlier SetOutParam call stays visible.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{
		public int chapter_id;
		public int story_id;

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		public bool is_open_scenario;
		/// <summary>
		/// Each Reward keeps item_id as a string, whereas ShopItem in the shop list reply holds
		/// item_id as an int.
		/// </summary>
		public Reward[] reward_list;

		public OutParameter()
		{
		}

		[System.Serializable]
		public class Reward
		{
			public string item_name;
			public int item_type;
			public string item_id;
			public int item_count;
		}
	}
}
