/*
 * Describes a reward-exchange request for one shop item, and the user's resulting point and ticket
 * totals. The three-argument constructor runs Initialize, which creates the input object and
 * registers the common header key names plus the three input names. It then stores the item ID,
 * the current count and the exchange count. SetHeaderData sends those three values as integer
 * headers in the same order they were registered, with an empty body. The reply fills OutParameter
 * through a parsed wrapper or through plain JSON.
 */
using System;
using VELBEVEX.Network;

public class NwDataDressRewardExchange : NwDataBase {
	private InParameter				inParam;
	private OutParameter			outParam;

	public class InParameter{
		public int reward_shop_item_id; // DRESSリワード報酬リストID
		public int have_count; // 現在の所有数
		public int reward_exchange_count; // 今回の交換数
	}

	[Serializable]
	public class OutParameter{
		[Serializable]
		public class UserData{
			public int fan_club_point;
			public int carddass_ticket;
			public int premium_ticket;
		}
		public UserData user_data;
	}
	
	/// <summary>
	/// Leaves all three inputs at 0 until they are set through InParam before SetHeaderData runs.
	/// </summary>
	public NwDataDressRewardExchange()
	{
		Initialize();
	}

	public		NwDataDressRewardExchange (int reward_shop_item_id , int have_count , int reward_exchange_count)
	{
		Initialize();
		inParam.reward_shop_item_id = reward_shop_item_id;
		inParam.have_count = have_count;
		inParam.reward_exchange_count = reward_exchange_count;
	}

	public override string ApiName
	{
		get { return "/dress/reward_exchange/"; }
	}
	
	public override int ApiNumber
	{
		get { return 1703; }
	}
	
	public InParameter InParam
	{
		get { return inParam; }
	}
	
	public OutParameter OutParam
	{
		get { return outParam; }
	}
	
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
		hkeyNames.Add("reward_shop_item_id");
		hkeyNames.Add("have_count");
		hkeyNames.Add("reward_exchange_count");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("reward_shop_item_id", inParam.reward_shop_item_id);
		cmd.SetHeaderIntParam("have_count", inParam.have_count);
		cmd.SetHeaderIntParam("reward_exchange_count", inParam.reward_exchange_count);
	}

	/// <summary>
	/// Parses the raw response bytes into the shared result wrapper and copies out its data and
	/// error. The string overload below does the same from text.
	/// </summary>
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		NwParseBase.Result<OutParameter>	parsed = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		
		outParam = parsed.data;
		error = parsed.error;
	}
	
	public override void SetOutParam(NwParseBase parser, string text)
	{
		NwParseBase.Result<OutParameter>	parsed = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
		
		outParam = parsed.data;
		error = parsed.error;
	}

	public void SetJsonData(string json)
	{
		outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
	}		
}
