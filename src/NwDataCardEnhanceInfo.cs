/*
 * Describes the card enhance info request for one base card, sent as a single header. The reply
 * carries the user's fan club point, the point cost, the card's current experience, a level table,
 * experience per rarity, enhance items and excluded cards. As in the other data classes,
 * Initialize gathers the digest key names, SetHeaderData writes base_card_id, and a SetOutParam
 * overload stores the decoded data and error.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataCardEnhanceInfo : NwDataBase
{
	public class InParameter
	{
		/// <summary>
		/// Starts as an empty string, so the parameterless constructor never hands null to
		/// SetHeaderStrParam.
		/// </summary>
		public string base_card_id = string.Empty;
	}

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class UserData
		{
			public int fan_club_point;
		}

		[System.Serializable]
		public class CardExp
		{
			public int level;
			public int need_exp;
			public int ap;
		}

		[System.Serializable]
		public class EnhanceRarity
		{
			public int rare;
			public int base_get_exp;
		}

		[System.Serializable]
		public class EnhanceItem
		{
			public int item_id;
			public string item_name;
			public int item_count;
			public int base_get_exp;
		}

		[System.Serializable]
		public class Exclude
		{
			public string card_id;
		}

		/// <summary>
		/// These fields arrive filled only through JSON; nothing in this class derives or checks
		/// them.
		/// </summary>
		public UserData user_data;
		public int use_fan_club_point;
		public int current_exp;
		public CardExp[] card_exp_list;
		public EnhanceRarity[] enhance_rarity_list;
		public EnhanceItem[] enhance_item_list;
		public Exclude[] exclude_list;
	}

	private InParameter inParam;
	private OutParameter outParam;

	public NwDataCardEnhanceInfo ()
	{
		Initialize ();
	}

	public NwDataCardEnhanceInfo (string base_card_id)
	{
		Initialize ();
		inParam.base_card_id = base_card_id;
	}

    //このデータクラスが対象とするURLと、APIの値
    public override string ApiName
    {
        get { return "/card/enhance_info/"; }
    }
    public override int ApiNumber
    {
        get { return 611; }    
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }


    //初期化
	public void Initialize()
	{
		// Replaces any earlier base_card_id with the empty default.
		inParam = new InParameter ();
		hkeyNames.Add ("uid");
		hkeyNames.Add ("cver");
		hkeyNames.Add ("hkeys");
		hkeyNames.Add ("atime");
		hkeyNames.Add ("device");
		hkeyNames.Add ("User-Agent");
		hkeyNames.Add ("apstage");
		hkeyNames.Add ("hash");
		hkeyNames.Add ("sid");
		hkeyNames.Add ("api_version");
		// The one request-specific key; it must stay spelled like the header name in
		// SetHeaderData.
		hkeyNames.Add ("base_card_id");
	}


	//POSTリクエストパラメータの設定
	public void SetPostData(NwCmdBase cmd)
	{	}

	//リクエストヘッダの設定
	public void SetHeaderData(NwCmdBase cmd)
	{
		// The card id is passed through as given, with no check for empty input.
		cmd.SetHeaderStrParam ("base_card_id", inParam.base_card_id);
	}


	//バイトデータのパース処理
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// Both the wrapper's data and its error are copied; if ToObject throws, neither field
		// changes.
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>> (bytes);
		outParam = result.data;
		error = result.error;
	}

	//テキストデータのパース処理
	public override void SetOutParam(NwParseBase parser, string text)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>> (text);
		outParam = result.data;
		error = result.error;
	}

    //デバック用
    public void SetJsonData(string json) 
    {
        // Reads the bare OutParameter shape, not the data/error wrapper, and leaves error
        // untouched.
        outParam = JsonUtility.FromJson<NwDataCardEnhanceInfo.OutParameter>(json);
    }
}
