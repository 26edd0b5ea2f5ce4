/*
 * Fetches one page of the shop for API 1000, given a shop_type and a page_count sent as integer
 * headers. The two-argument constructor fills inParam, Initialize registers the hash names with
 * those two at the end, and SetHeaderData writes them. The reply combines the user's
 * fan_club_point, paging counts, the items on offer and event banners. Either SetOutParam overload
 * unwraps the parser's data/error result into outParam, or SetJsonData reads it from bare JSON.
 */
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

//------- 1000: ファンクラブ会員ショップ -------

public class NwDataShopList : NwDataBase
{
	private InParameter inParam; // パラメータ群

	private OutParameter outParam; // 戻り値群

	// コンストラクタ
	public NwDataShopList()
	{
		// パラメータの初期化
		Initialize();
	}

	// 主にURL送信時に指定するパラメータありの場合
	public NwDataShopList(int shop_type, int page_count)
	{
		// パラメータの初期化
		Initialize();

		// パラメータを紐づける
		inParam.shop_type = shop_type;
		// Set after Initialize so that they land in the new InParameter it creates.
		inParam.page_count = page_count;
	}

	// APIパス
	public override string ApiName {get{return "/shop/list/";}}
	// APIコード
	public override int ApiNumber {get{return 1000;}}

	// パラメータ設定
	public InParameter InParam {get{return inParam;}}

	// 戻り値取得
	public OutParameter OutParam {get{return outParam;}}

	// パラメータの初期化
	public void Initialize()
	{
		// 渡すパラメータの用意
		inParam = new InParameter();

		// ハッシュに含めるパラメータの登録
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
		// page_count is the last registered name and the last header written.
		hkeyNames.Add("page_count");
	}

	// 送信用データ生成：POST版
	public void SetPostData(NwCmdBase cmd)
	{
		
	}

	// 送信用データ生成：HEADER版
	public void SetHeaderData(NwCmdBase cmd)
	{
	    cmd.SetHeaderIntParam("shop_type", inParam.shop_type);
	    // Both headers carry the raw ints; a default-constructed instance sends 0 for each.
	    cmd.SetHeaderIntParam("page_count", inParam.page_count);
	}

    // パース用の戻り値を登録：Msgpack版
    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版
    public override void SetOutParam(NwParseBase parser, string text)
    {
        var jsonObj = parser.ToObject<NwParseBase.Result<OutParameter>>(text);

        // キャッシュに戻り値を用意する
        this.outParam = jsonObj.data;
        // The previous page's data is replaced even when this reply reports an error.
        this.error = jsonObj.error;
    }

    // パース用の戻り値を登録：Json版(独自拡張)
    public void SetJsonData(string json)
    {
        // JsonUtility fills the nested user_data, shop_item_list and event_banner_list only
        // because their classes carry the Serializable attribute; error is not touched.
        this.outParam = JsonUtility.FromJson<OutParameter>(json);
    }

	// パラメータ群
	public class InParameter
	{
		public int shop_type;
		public int page_count;

		public InParameter()
		{
		}
	}

	[System.Serializable]
	public class OutParameter
	{
		/// <summary>
		/// user_data wraps a single int, fan_club_point, and is a nested object rather than a flat
		/// field.
		/// </summary>
		public UserData user_data;
		public int show_count;
		public int item_count;
		/// <summary>
		/// Each ShopItem carries its own shop_type and its own possession_count and limit_count
		/// alongside the price in need_fan_club_point.
		/// </summary>
		public ShopItem[] shop_item_list;
		public EventBanner[] event_banner_list;

		[System.Serializable]
		public class UserData
		{
			public int fan_club_point;
		}

		[System.Serializable]
		public class ShopItem
		{
			public int shop_type;
			public int shop_item_id;
			public int need_fan_club_point;
			public string item_name;
			public int item_type;
			public int item_id;
			public string description;
			public string series_name;
			public int rare;
			public int possession_count;
			public int limit_count;
			public bool is_new;
			public bool is_limited;
			/// <summary>
			/// limit_at is kept as a raw string and is not parsed into a time here.
			/// </summary>
			public string limit_at;
		}

		[System.Serializable]
		public class EventBanner
		{
			public int banner_id;
			public int image_id;
			public int link_type;
			public string link_name;
		}
	}
}
