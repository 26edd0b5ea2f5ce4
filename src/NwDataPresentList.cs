/*
 * Wraps API 400 at /present/list/, which fetches the present box one page at a time. The
 * constructor stores page_count, Initialize appends it to the ten shared header names, and
 * SetHeaderData sends it as an integer header. SetOutParam fills OutParam with the shown and total
 * counts and the present_list array, and copies the wrapper's error.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　400
/// プレゼント一覧取得
/// </summary>
public class NwDataPresentList : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataPresentList()
	{
		Initialize();
	}

	public NwDataPresentList(int page_count)
	{
		Initialize();

		// 表示するプレゼント件数
		this.inParam.page_count = page_count;
	}

	public override string ApiName
	{
		get{ return "/present/list/";}
	}

	public override int ApiNumber
	{
		get{ return 400;}
	}


	public InParameter InParam
	{
		get{ return inParam;}
	}

	public OutParameter OutParam
	{
		get{ return outParam;}
	}

	public void Initialize()
	{
		inParam = new InParameter();

		// HKEYリストの作成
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

		hkeyNames.Add("page_count");
	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
		cmd.SetHeaderIntParam("page_count", inParam.page_count);	// 表示するプレゼント件数
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// レスポンスの設定
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		this.outParam = result.data;
		this.error = result.error;
	}

	public override void SetOutParam(NwParseBase parser, string text)
	{
		// レスポンスの設定
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
		this.outParam = result.data;
		this.error = result.error;
	}

	// JSONからレスポンスの設定
	// デバッグ用に使用しています
	public void SetJsonData(string json)
	{
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	// 要求パラメータ
	public class InParameter
	{
		/// <summary>
		/// The parameterless constructor leaves this at 0, and 0 is then sent as the header value.
		/// </summary>
		public int page_count; // 表示するプレゼント件数	int型
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// present_count covers the whole box and show_count the entries shown, as two separate
		/// numbers from the server; neither is computed here from present_list.Length.
		/// </summary>
		public int show_count; // プレゼント表示件数	int型
		public int present_count; // プレゼント総数	int型
#pragma warning disable 0649	// 0を代入していないというワーニングを消すためのプリプロセッサ

		public Present[] present_list; // プレゼントリスト				[0～200]

		[System.Serializable]
		public class Present
		{
			public int present_id; // プレゼントID	int型
			public string present_name; // プレゼント名 		string型 
			public int item_type; // アイテム種別	int型
			public string item_id; // アイテムID	string型
			public int item_count; // アイテム数	int型
			public string title; // 受取時のメッセージ（プレゼント名以外の情報もセット）	string型
			public string create_at; // プレゼント作成日時	string型
			/// <summary>
			/// Nested JSON kept as raw text. SetOutParam does not parse it, so it needs its own
			/// decode before use.
			/// </summary>
			public string option_json; // プレゼントに付与する情報(JSON形式)	string型
		}

#pragma warning restore 0649
	}

}
