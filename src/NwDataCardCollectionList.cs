/*
 * Describes one card collection list request and its reply. The query is paging, sort order and
 * four filter ids, and all of it goes out as request headers. The reply is a card list with
 * counts. A command such as NwCmdVoteResult in this document pairs with its data class the same
 * way: it reads the key names gathered by Initialize, calls SetHeaderData, then calls a
 * SetOutParam overload, which stores the decoded data and the error for the command to check.
 * SetJsonData fills OutParam straight from JSON without the parser.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataCardCollectionList : NwDataBase
{
	/// <summary>
	/// Query values; with the parameterless constructor all stay 0 or false, and each is sent as a
	/// header of the same name.
	/// </summary>
	public class InParameter
	{
		public int page_count;
		public int sort_id;
		public bool is_asc;
		public int genre_filter_id;
		public int idle_filter_id;
		public int category_filter_id;
		public int brand_filter_id;
	}

	/// <summary>
	/// Serializable is what lets JsonUtility in SetJsonData fill this class and every nested type
	/// below; only public fields are read.
	/// </summary>
	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class Card
		{
			[System.Serializable]
			public class EvolutionData
			{
				[System.Serializable]
				public class Material
				{
					public int material_id;
					public string material_name;
					public int possession_count;
					public int need_count;
				}

				public int next_evolution_type;
				public Material[] material_list;
			}

			public string card_id;
			public string card_name;
			public int version;
			public int category;
			public int genre;
			public int brand_id;
			public int rare;
			public int ap;
			public string compatibility;
			public int possession_type;
			public string skill_name;
			public string skill_description;
			public bool has_voice;
			public string illust_chara_id;
			public int evolution_type;
			public EvolutionData evolution_data;
		}

		public int show_count;
		public int card_count;
		public Card[] card_list;
	}

	private InParameter inParam;
	private OutParameter outParam;

	public NwDataCardCollectionList ()
	{
		Initialize ();
	}

	/// <summary>
	/// Initialize runs first so that inParam exists before the arguments are copied into it.
	/// </summary>
	public NwDataCardCollectionList (int page_count, int sort_id, bool is_asc, int genre_filter_id, int idle_filter_id, int category_filter_id, int brand_filter_id)
	{
		Initialize ();
		inParam.page_count = page_count;
		inParam.sort_id = sort_id;
		inParam.is_asc = is_asc;
		inParam.genre_filter_id = genre_filter_id;
		inParam.idle_filter_id = idle_filter_id;
		inParam.category_filter_id = category_filter_id;
		inParam.brand_filter_id = brand_filter_id;
	}

    //このデータクラスが対象とするURLと、APIの値
    public override string ApiName
    {
        get { return "/card/collection_list/"; }
    }
    public override int ApiNumber
    {
        get { return 608; }    
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    //初期化
	public void Initialize()
	{
		// Calling Initialize again replaces any earlier query with a fresh default InParameter.
		inParam = new InParameter ();
		// Names of the values that make up the request digest: the shared session and client
		// entries first, then each query header set in SetHeaderData, spelled identically.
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
		hkeyNames.Add ("page_count");
		hkeyNames.Add ("sort_id");
		hkeyNames.Add ("is_asc");
		hkeyNames.Add ("genre_filter_id");
		hkeyNames.Add ("idle_filter_id");
		hkeyNames.Add ("category_filter_id");
		hkeyNames.Add ("brand_filter_id");
	}


	//POSTリクエストパラメータの設定
	public void SetPostData(NwCmdBase cmd)
	{	}

	//リクエストヘッダの設定
	public void SetHeaderData(NwCmdBase cmd)
	{
		// is_asc goes through the bool setter and the other six go through the int setter; the
		// header names must match the hkeyNames entries added in Initialize.
		cmd.SetHeaderIntParam ("page_count", inParam.page_count);
		cmd.SetHeaderIntParam ("sort_id", inParam.sort_id);
		cmd.SetHeaderBoolParam ("is_asc", inParam.is_asc);
		cmd.SetHeaderIntParam ("genre_filter_id", inParam.genre_filter_id);
		cmd.SetHeaderIntParam ("idle_filter_id", inParam.idle_filter_id);
		cmd.SetHeaderIntParam ("category_filter_id", inParam.category_filter_id);
		cmd.SetHeaderIntParam ("brand_filter_id", inParam.brand_filter_id);
	}


	//バイトデータのパース処理
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// The parser returns a wrapper holding data and error, and both are copied;
		// NwCmdVoteResult.Result checks error first and then whether data is null. If ToObject
		// throws, neither field changes and the exception reaches the caller.
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>> (bytes);
		outParam = result.data;
		error = result.error;
	}

	//テキストデータのパース処理
	public override void SetOutParam(NwParseBase parser, string text)
	{
		// Same steps as the byte overload, for a response already read as text.
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>> (text);
		outParam = result.data;
		error = result.error;
	}

    //デバック用
    public void SetJsonData(string json) 
    {
        // Expects the bare OutParameter shape, not the data/error wrapper the parser handles, and
        // leaves error as it was.
        outParam = JsonUtility.FromJson<NwDataCardCollectionList.OutParameter>(json);
    }
}
