/*
 * Describes API 1101 at /purchase/get_product/, which looks up the store product for a gacha pack.
 * The constructor stores gacha_id and pack_id after Initialize, which appends both names to the
 * ten shared header names, and SetHeaderData sends each as an integer header. SetOutParam fills
 * OutParam with product_id, limit_product_count and user_data.product_rank, and copies the
 * wrapper's error.
 */
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　1101
/// 課金商品取得
/// </summary>
public class NwDataPurchaseGetProduct : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataPurchaseGetProduct()
	{
		Initialize();
	}

	public NwDataPurchaseGetProduct(int gacha_id, int pack_id)
	{
		// This must come first: Initialize creates inParam, so the two ids can only be stored
		// after it.
		Initialize();

		// ガチャ(ステップ)ID
		this.inParam.gacha_id = gacha_id;
		// ガチャ商品ID
		this.inParam.pack_id = pack_id;
	}

	public override string ApiName
	{
		get{ return "/purchase/get_product/";}
	}

	public override int ApiNumber
	{
		get{ return 1101;}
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

		hkeyNames.Add("gacha_id");
		hkeyNames.Add("pack_id");
	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
		cmd.SetHeaderIntParam("gacha_id", inParam.gacha_id);	// ガチャ(ステップ)ID
		// Both ids are sent even when the parameterless constructor leaves them at 0.
		cmd.SetHeaderIntParam("pack_id", inParam.pack_id);	// ガチャ商品ID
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
		public int gacha_id; // ガチャ(ステップ)ID	int型
		public int pack_id; // ガチャ商品ID	int型
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data; // ユーザーデータ				外部参照
		public string product_id; // プロダクトID	string型
		public int limit_product_count; // 商品上限	int型

		/// <summary>
		/// This UserData repeats the product_rank shape of the confirm reply but is its own nested
		/// type, so the two cannot be assigned to each other.
		/// </summary>
		[System.Serializable]
		public class UserData
		{
			public int product_rank; // 課金ランク	int型
		}

	}

}
