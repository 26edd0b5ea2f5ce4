/*
 * Carries API 901 at /myroom/profile/, which fetches the player's profile with no request values
 * of its own. The empty InParameter, the empty SetPostData and SetHeaderData, and the ten shared
 * header names from Initialize make up the whole request. SetOutParam decodes the reply into
 * per-difficulty S-rank clear counts, per-difficulty full-combo counts and the user comment, and
 * copies the wrapper's error beside them.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　901
/// プロフィール取得(サーバ14:00完成)
/// </summary>
public class NwDataMyroomProfile : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataMyroomProfile()
	{
		Initialize();
	}

	public override string ApiName
	{
		get{ return "/myroom/profile/";}
	}

	public override int ApiNumber
	{
		get{ return 901;}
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

	/// <summary>
	/// The bytes and text overloads do the same unpacking, and either call replaces both outParam
	/// and error.
	/// </summary>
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
		// Only outParam is assigned, so error keeps whatever value it had before.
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

		/// <summary>
		/// JsonUtility matches JSON keys to these field names, so a count whose key is missing or
		/// renamed reads as 0.
		/// </summary>
		public SRankClearData s_rank_clear_data; // Sランククリアの曲を数				外部参照
		public FullComboData full_combo_data; // 難易度別のフルコンボ数				外部参照
		public string user_comment; // ユーザーのコメント				string型

		[System.Serializable]
		public class SRankClearData
		{
			public int easy_count; // イージーでのSランクのクリア数				int型
			public int normal_count; // ノーマルでのSランクのクリア数				int型
			public int hard_count; // ハードでのSランクのクリア数				int型
		}

		[System.Serializable]
		public class FullComboData
		{
			public int easy_count; // イージーのフルコンボ数				int型
			public int normal_count; // ノーマルのフルコンボ数				int型
			public int hard_count; // ハードのフルコンボ数				int型
		}

#pragma warning restore 0649
	}

}
