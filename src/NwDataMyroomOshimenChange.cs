/*
 * Wraps API 902 at /myroom/oshimen_change/. A constructor stores one oshimen_id, and Initialize
 * lists the header names. SetHeaderData writes that id as an integer header, and SetPostData adds
 * nothing. SetOutParam unpacks the server reply into OutParam and the inherited error.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　902
/// 推しメン変更(サーバ14:00完成)
/// </summary>
public class NwDataMyroomOshimenChange : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataMyroomOshimenChange()
	{
		Initialize();
	}

	public NwDataMyroomOshimenChange(int oshimen_id)
	{
		// Initialize replaces inParam with a fresh instance, so the id has to be stored after it,
		// not before.
		Initialize();

		// 推しメンキャラクター
		this.inParam.oshimen_id = oshimen_id;
	}

	public override string ApiName
	{
		get{ return "/myroom/oshimen_change/";}
	}

	public override int ApiNumber
	{
		get{ return 902;}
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

		// Unlike the other request classes here, the shared list above ends at sid with no
		// api_version entry. oshimen_id is appended as the one request-specific header.
		hkeyNames.Add("oshimen_id");
	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
		cmd.SetHeaderIntParam("oshimen_id", inParam.oshimen_id);	// 推しメンキャラクター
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
		public int oshimen_id; // 推しメンキャラクター
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
		public int oshimen_id; // 推しメンキャラクターID	int型
	}

}
