/*
 * Describes the deck detail request: a card id string and a selected master id are sent as
 * headers, and the reply holds the deck's cards and its bonus series. As in the other data classes
 * here, Initialize sets the digest key names, SetHeaderData writes the two headers, and a
 * SetOutParam overload stores the decoded data and error. SetJsonData fills OutParam directly from
 * JSON.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataCardDeckDetail : NwDataBase
{
	public class InParameter
	{
		/// <summary>
		/// Starts as an empty string rather than null, so SetHeaderData never passes null here
		/// unless a caller assigns it.
		/// </summary>
		public string card_ids = string.Empty;
		public int    select_master_id;
	}

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class DeckCard
		{
			public string card_id;
			public string card_name;
			public string series_name;
			public string skill_name;
			public string skill_description;
		}

		[System.Serializable]
		public class BonusSeries
		{
			public int series_id;
			public string series_name;
		}

		public DeckCard[] deck_card_list;
		public BonusSeries[] bonus_series_list;
	}

	private InParameter inParam;
	private OutParameter outParam;

	public NwDataCardDeckDetail ()
	{
		Initialize ();
	}

	public NwDataCardDeckDetail (string card_ids, int select_master_id)
	{
		Initialize ();
		inParam.card_ids = card_ids;
		inParam.select_master_id = select_master_id;
	}

    //このデータクラスが対象とするURLと、APIの値
    public override string ApiName
    {
        get { return "/card/deck_detail/"; }
    }
    public override int ApiNumber
    {
        get { return 610; }    
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }


    //初期化
	public void Initialize()
	{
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
		// Only these two entries are specific to this request, and they match the header names
		// written in SetHeaderData.
		hkeyNames.Add ("card_ids");
		hkeyNames.Add ("select_master_id");
	}


	//POSTリクエストパラメータの設定
	public void SetPostData(NwCmdBase cmd)
	{	}

	//リクエストヘッダの設定
	public void SetHeaderData(NwCmdBase cmd)
	{
		// card_ids goes out as one string in whatever form the caller built it; it is not split or
		// checked here.
		cmd.SetHeaderStrParam ("card_ids", inParam.card_ids);
		cmd.SetHeaderIntParam ("select_master_id", inParam.select_master_id);
	}


	//バイトデータのパース処理
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// Copies both the wrapper's data and its error; an exception from ToObject leaves both
		// fields unchanged.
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
        // Skips the parser wrapper, so json must hold deck_card_list and bonus_series_list at its
        // top level; error is not touched.
        outParam = JsonUtility.FromJson<NwDataCardDeckDetail.OutParameter>(json);
    }
}
