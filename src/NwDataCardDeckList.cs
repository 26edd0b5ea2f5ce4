/*
 * Describes the deck list request. A single flag is sent as a header, and the reply holds the
 * user's main deck id and, optionally, a series master list of bonus AP values. Initialize gathers
 * the digest key names, SetHeaderData writes the flag, and a SetOutParam overload stores the
 * decoded data and error for the command to check.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataCardDeckList : NwDataBase
{
	public class InParameter
	{
		/// <summary>
		/// Sent as the is_get_series_master header; false when the parameterless constructor is
		/// used.
		/// </summary>
		public bool is_get_series_master;
	}

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class UserData
		{
			public int main_deck_id;
		}

		[System.Serializable]
		public class SeriesMaster
		{
			public int series_id;
			public int bonus_ap;
		}

		public UserData user_data;
		public SeriesMaster[] series_master_list;
	}

	private InParameter inParam;
	private OutParameter outParam;

	public NwDataCardDeckList ()
	{
		Initialize ();
	}

	public NwDataCardDeckList (bool is_get_series_master)
	{
		Initialize ();
		inParam.is_get_series_master = is_get_series_master;
	}

    //このデータクラスが対象とするURLと、APIの値
    public override string ApiName
    {
        get { return "/card/deck_list/"; }
    }
    public override int ApiNumber
    {
        get { return 604; }    
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }


    //初期化
	public void Initialize()
	{
		// Apart from the shared entries, only is_get_series_master is added, matching the one
		// header SetHeaderData sets.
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
		hkeyNames.Add ("is_get_series_master");
	}


	//POSTリクエストパラメータの設定
	public void SetPostData(NwCmdBase cmd)
	{	}

	//リクエストヘッダの設定
	public void SetHeaderData(NwCmdBase cmd)
	{
		// The only request-specific value; SetPostData adds nothing, so this header is the whole
		// query.
		cmd.SetHeaderBoolParam ("is_get_series_master", inParam.is_get_series_master);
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
        // Reads the bare OutParameter shape, not the parser's data/error wrapper, and leaves error
        // unchanged.
        outParam = JsonUtility.FromJson<NwDataCardDeckList.OutParameter>(json);
    }
}
