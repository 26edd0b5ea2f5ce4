/*
 * Builds API 911 at /myroom/update_comment/, which sends the user's new comment. The string
 * constructor stores the comment after Initialize, and SetHeaderData writes it as the string
 * header update_comment. SetOutParam reads back a single status_code plus the wrapper's error, and
 * SetPostData adds nothing.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　911
/// コメント更新(サーバ14:00完成)
/// </summary>
public class NwDataMyroomUpdateComment : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataMyroomUpdateComment()
	{
		Initialize();
	}

	public NwDataMyroomUpdateComment(string update_comment)
	{
		// Initialize runs first because it creates inParam; assigning before it would dereference
		// null.
		Initialize();

		// ユーザーのコメント
		this.inParam.update_comment = update_comment;
	}

	public override string ApiName
	{
		get{ return "/myroom/update_comment/";}
	}

	public override int ApiNumber
	{
		get{ return 911;}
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

		// Appended after the ten shared names; SetHeaderData uses the same key string.
		hkeyNames.Add("update_comment");
	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
		cmd.SetHeaderStrParam("update_comment", inParam.update_comment);	// ユーザーのコメント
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
		/// Starts as an empty string, so the parameterless constructor still hands
		/// SetHeaderStrParam a non-null value.
		/// </summary>
		public string update_comment = string.Empty; // ユーザーのコメント	string型 
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// The only field in the reply; with JsonUtility, a missing key leaves it at 0.
		/// </summary>
		public int status_code; // ステータスコード	int型
	}

}
