using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Buys an exchange shop item with exchange points (/exchange/shop_buy/).
/// </summary>
public class NwDataExchangeShopBuy : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataExchangeShopBuy()
	{
		Initialize();
	}

	public NwDataExchangeShopBuy(int exchange_shop_id, int possession_count, int buy_count)
	{
		Initialize();

		this.inParam.exchange_shop_id = exchange_shop_id;
		this.inParam.possession_count = possession_count;
		this.inParam.buy_count = buy_count;
	}

	public override string ApiName
	{
		get{ return "/exchange/shop_buy/";}
	}

	public override int ApiNumber
	{
		get{ return 1502;}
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

		hkeyNames.Add("exchange_shop_id");
		hkeyNames.Add("possession_count");
		hkeyNames.Add("buy_count");
	}

	/// <summary>
	/// Nothing is posted; every parameter goes in the headers.
	/// </summary>
	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("exchange_shop_id", inParam.exchange_shop_id);
		cmd.SetHeaderIntParam("possession_count", inParam.possession_count);
		cmd.SetHeaderIntParam("buy_count", inParam.buy_count);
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
		public int exchange_shop_id;
		public int possession_count;
		public int buy_count;
	}

	/// <summary>
	/// Reply data.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		public UserData user_data;

		[System.Serializable]
		public class UserData
		{
			public int fan_club_point;
			public int carddass_ticket;
			public int premium_ticket;
		}
	}
}
