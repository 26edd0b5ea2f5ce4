/*
 * Describes a reward-shop listing request for one shop type and page. It returns the user's dress
 * point count, the show and item counts, and the reward items. Initialize creates the input object
 * and registers the common header key names plus reward_shop_type and page_count, and the
 * two-argument constructor fills those fields after it. SetHeaderData sends both as integer
 * headers with no body. The reply fills OutParameter through a parser wrapper that also sets
 * error, or through JSON alone.
 */
using System;
using VELBEVEX.Network;

public class NwDataDressRewardInfo : NwDataBase {
	private InParameter				inParam;
	private OutParameter			outParam;

	public class InParameter{
		public int reward_shop_type; // 表示するリワードショップ種別
		public int page_count; // リクエスト頭出しページ数
	}

	[Serializable]
	public class OutParameter{
		[Serializable]
		public class RewardItem{
			public int reward_shop_item_id;
			public int need_dress_point;
			public string item_name;
			public int item_type;
			public string item_id;
			/// <summary>
			/// Kept as a raw JSON string. Nothing here parses it, so reading its contents is left
			/// to whoever uses the item.
			/// </summary>
			public string option_json;
			public int have_count;
			public int limit_count;
			public bool is_new;
			public bool is_limited;
			public string limit_at;
		}
		public int dress_point_count;
		public int show_count;
		public int item_count;
		public RewardItem[] reward_item_list;
	}
	
	public NwDataDressRewardInfo()
	{
		Initialize();
	}

	public		NwDataDressRewardInfo (int reward_shop_type , int page_count)
	{
		Initialize();
		inParam.reward_shop_type = reward_shop_type;
		inParam.page_count = page_count;
	}

	public override string ApiName
	{
		get { return "/dress/reward_info/"; }
	}
	
	public override int ApiNumber
	{
		get { return 1702; }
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
		hkeyNames.Add("reward_shop_type");
		hkeyNames.Add("page_count");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("reward_shop_type", inParam.reward_shop_type);
		cmd.SetHeaderIntParam("page_count", inParam.page_count);
	}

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

	/// <summary>
	/// Reads a bare OutParameter, not the wrapper, so error keeps its previous value.
	/// reward_item_list gets filled because RewardItem is marked Serializable.
	/// </summary>
	public void SetJsonData(string json)
	{
		outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
	}		
}
