/*
 * Describes the deck update request. A list of deck strings is sent as one array header, and the
 * reply lists each updated deck with its id and card id string. Initialize gathers the digest key
 * names and SetHeaderData turns the list into an array header. A SetOutParam overload stores the
 * decoded data and error.
 */
using System.Collections.Generic;
using VELBEVEX.Network;
using UnityEngine;

public class NwDataCardDeckUpdate : NwDataBase
{
	public class InParameter
	{
		/// <summary>
		/// Stays null with the parameterless constructor, and SetHeaderData then throws on ToArray,
		/// so it must be set through InParam or the list constructor first.
		/// </summary>
		public List<string> update_deck_list;
	}

	[System.Serializable]
	public class OutParameter
	{
		[System.Serializable]
		public class UpdateDeck
		{
			public int deck_id;
			public string card_id_list;
		}

		public UpdateDeck[] update_deck_list;
	}

	private InParameter inParam;
	private OutParameter outParam;

	public NwDataCardDeckUpdate ()
	{
		Initialize ();
	}

	public NwDataCardDeckUpdate (List<string> update_deck_list)
	{
		Initialize ();
		// The caller's list is stored by reference, so changes made to it before headers are built
		// show up in the request.
		inParam.update_deck_list = update_deck_list;
	}

    //このデータクラスが対象とするURLと、APIの値
    public override string ApiName
    {
        get { return "/card/deck_update/"; }
    }
    public override int ApiNumber
    {
        get { return 605; }    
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
		hkeyNames.Add ("update_deck_list");
	}


	//POSTリクエストパラメータの設定
	public void SetPostData(NwCmdBase cmd)
	{	}

	//リクエストヘッダの設定
	public void SetHeaderData(NwCmdBase cmd)
	{
		// ToArray takes a snapshot of the list at the moment headers are built; an empty list
		// gives an empty array.
		cmd.SetHeaderArrayParam<string> ("update_deck_list", inParam.update_deck_list.ToArray());
	}


	//バイトデータのパース処理
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// Copies the wrapper's data and error; an exception from ToObject leaves both unchanged
		// and reaches the caller.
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
        // Expects json holding update_deck_list at its top level, without the parser's wrapper;
        // error is left as it was.
        outParam = JsonUtility.FromJson<NwDataCardDeckUpdate.OutParameter>(json);
    }
}
