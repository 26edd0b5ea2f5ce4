using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// One page of the exchange shop (/exchange/shop_list/).
/// </summary>
public class NwDataExchangeShopList : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataExchangeShopList()
	{
		Initialize();
	}

	public NwDataExchangeShopList(int shop_type, int page_count)
	{
		Initialize();

		this.inParam.shop_type = shop_type;
		this.inParam.page_count = page_count;
	}

	public override string ApiName
	{
		get{ return "/exchange/shop_list/";}
	}

	public override int ApiNumber
	{
		get{ return 1501;}
	}

	public InParameter InParam
	{
		get{ return inParam;}
	}

	public OutParameter OutParam
	{
		get{ return outParam;}
	}

	/// <summary>
	/// Appends to hkeyNames without clearing; run it only once per instance.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();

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

		hkeyNames.Add("shop_type");
		hkeyNames.Add("page_count");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("shop_type", inParam.shop_type);
		cmd.SetHeaderIntParam("page_count", inParam.page_count);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		this.outParam = result.data;
		this.error = result.error;
	}

	public override void SetOutParam(NwParseBase parser, string text)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
		this.outParam = result.data;
		this.error = result.error;
	}

	/// <summary>
	/// Reads a bare OutParameter (no envelope), as the tutorial's stored replies are.
	/// </summary>
	public void SetJsonData(string json)
	{
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	/// <summary>
	/// Request parameters, sent as headers of the same names.
	/// </summary>
	public class InParameter
	{
		public int shop_type;
		public int page_count;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public int item_count;
		public int show_count;
		public int exchange_point_count;
		public ExchangeItem[] exchange_item_list;

		[System.Serializable]
		public class ExchangeItem
		{
			public int exchange_shop_item_id;
			public string item_id;
			public string item_name;
			public int item_type;
			public string option_json;
			public int limit_count;
			public int need_exchange_point;
			public int possession_count;
		}
	}
}
