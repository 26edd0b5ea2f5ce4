/*
 * Requests the scenario list for API 501, which takes no request values: Initialize registers only
 * the shared hash names and SetHeaderData writes nothing. The reply is a two-level tree in which
 * scenario_list holds Scenario entries and each Scenario holds a story_list of Story entries.
 * Either SetOutParam overload unwraps it from the parser's data/error result, while SetJsonData
 * reads it from bare JSON.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 501: シナリオの状態を取得する -------

public class NwDataScenarioMainList : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataScenarioMainList()
	{
		// パラメータの初期化
		Initialize();
	}

	// APIパス
	public override string ApiName {get{return "/scenario/main_list/";}}
	// APIコード
	public override int ApiNumber {get{return 501;}}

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
		// Only the shared names are registered because this request sends no headers of its own.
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
        // Both fields are replaced together, so a previous list is discarded even when this reply
        // carries an error.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // JsonUtility can fill scenario_list and the inner story_list only because OutParameter,
        // Scenario and Story each carry the Serializable attribute; error is left as it was.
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
		public Scenario[] scenario_list;

		public OutParameter()
		{
		}

		/// <summary>
		/// Each nested class needs its own Serializable attribute, or JsonUtility skips the field
		/// that holds it.
		/// </summary>
		[System.Serializable]
		public class Scenario
		{
			public int chapter_id;
			public int corner_id;
			public int corner_volume_id;
			public Story[] story_list;

			[System.Serializable]
			public class Story
			{
				public int story_id;
				public string story_title;
				public string opened_message;
				public int status_code;
			}
		}
	}
}
