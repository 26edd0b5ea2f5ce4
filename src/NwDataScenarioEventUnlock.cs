/*
 * Builds and reads the request for API 507. The two-argument constructor fills inParam, Initialize
 * registers the names that go into the request hash, and SetHeaderData writes chapter_id and
 * story_id as integer headers. One of the SetOutParam overloads or SetJsonData then stores the
 * parsed reply in outParam. Until a reply is parsed, OutParam returns null because outParam has no
 * initializer.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 507: シナリオのコースをアンロックする -------

public class NwDataScenarioEventUnlock : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataScenarioEventUnlock()
	{
		// パラメータの初期化
		Initialize();
	}

	// 主にURL送信時に指定するパラメータありの場合
	public NwDataScenarioEventUnlock(int chapter_id, int story_id)
	{
		// パラメータの初期化
		Initialize();

		// パラメータを紐づける
		inParam.chapter_id = chapter_id;
		// Both values are assigned after Initialize because Initialize replaces inParam with a
		// fresh object whose ints are 0; calling Initialize again later would reset them to 0.
		inParam.story_id = story_id;
	}

	// APIパス
	public override string ApiName {get{return "/scenario/event_unlock/";}}
	// APIコード
	public override int ApiNumber {get{return 507;}}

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
		// The two request-specific names come after the shared ones and match the two headers that
		// SetHeaderData writes.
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
	    cmd.SetHeaderIntParam("story_id", inParam.story_id);
	}

    // パース用の戻り値を登録：Msgpack版
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        // outParam and error are overwritten on every parse, including one whose wrapper reports
        // an error.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版
    public override void SetOutParam(NwParseBase parser, string text)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(text);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // Reads a bare OutParameter object without the data/error wrapper and leaves error
        // untouched; a field missing from the JSON keeps its default, e.g. possession_item_count
        // stays 0.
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
		public int possession_item_count;

		public OutParameter()
		{
		}
	}
}
