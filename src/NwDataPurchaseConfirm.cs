/*
 * Carries API 1100 at /purchase/confirm/, which sends the user's birthday. The string constructor
 * stores it, Initialize adds birthday after the ten shared header names, and SetHeaderData passes
 * it unchanged as a string header. The reply holds only user_data.product_rank, which SetOutParam
 * copies along with the wrapper's error.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　1100
/// 購入確認(サーバ14:00完成)
/// </summary>
public class NwDataPurchaseConfirm : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataPurchaseConfirm()
	{
		Initialize();
	}

	public NwDataPurchaseConfirm(string birthday)
	{
		Initialize();

		// 誕生日
		this.inParam.birthday = birthday;
	}

	public override string ApiName
	{
		get{ return "/purchase/confirm/";}
	}

	public override int ApiNumber
	{
		get{ return 1100;}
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

		hkeyNames.Add("birthday");
	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
		cmd.SetHeaderStrParam("birthday", inParam.birthday);	// 誕生日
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
		// Expects the bare OutParameter shape with user_data at the top, and does not touch error.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	// 要求パラメータ
	public class InParameter
	{
		/// <summary>
		/// No format is checked here; whatever string the caller passes goes out as is, and the
		/// parameterless constructor leaves it empty.
		/// </summary>
		public string birthday = string.Empty; // 誕生日				string型 
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data; // ユーザーデータ				外部参照

		/// <summary>
		/// Serializable lets JsonUtility fill this nested object from the user_data key.
		/// </summary>
		[System.Serializable]
		public class UserData
		{
			public int product_rank; // 課金ランク	int型
		}

	}

}
