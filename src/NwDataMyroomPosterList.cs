/*
 * Describes API 908 at /myroom/poster_list/, which reads the user's posters with no
 * request-specific values. InParameter is empty, and SetPostData and SetHeaderData add nothing, so
 * only the ten shared header names from Initialize go out. SetOutParam decodes the reply from
 * bytes or text into OutParam.poster_list and copies the wrapper's error.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　908
/// ポスターリスト取得(サーバ14:00完成)
/// </summary>
public class NwDataMyroomPosterList : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataMyroomPosterList()
	{
		Initialize();
	}

	public override string ApiName
	{
		get{ return "/myroom/poster_list/";}
	}

	public override int ApiNumber
	{
		get{ return 908;}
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

	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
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
		// Reads the JSON as a bare OutParameter, not wrapped in a Result, and leaves error
		// untouched. A debug payload therefore has poster_list at its top level.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	// 要求パラメータ
	public class InParameter
	{
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
#pragma warning disable 0649	// 0を代入していないというワーニングを消すためのプリプロセッサ

		public Poster[] poster_list; // ポスターリスト				[0～20]

		/// <summary>
		/// Serializable is needed so JsonUtility can fill the nested Poster entries of the array.
		/// </summary>
		[System.Serializable]
		public class Poster
		{
			public int poster_id; // ポスターID				int型
			public string poster_name; // ポスター名			string型
			public int series_id; // シリーズID				int型
			public string series_name; // シリーズ名			string型
			/// <summary>
			/// Held as one string although it names several ids; nothing in this class splits it.
			/// </summary>
			public string oshimen_ids; // 推しメンID配列			string型[n/a]
			public int ap; // エーペー						int型
			public int rare; // レアリティ					int型
			public int possession_count; // 所持数			int型
		}

#pragma warning restore 0649
	}

}
