/*
 * Describes a deck-update request that carries a list of deck strings, and the response listing
 * the updated decks. Construction runs Initialize, which creates the input object and registers
 * the header key names ending with update_deck_list. SetHeaderData then sends the list as a
 * string-array header, and nothing goes in the body. SetOutParam fills OutParameter and the error
 * from a parsed wrapper, while SetJsonData reads the bare response object.
 */
using System;
using System.Collections.Generic;
using VELBEVEX.Network;

public class NwDataDressDeckUpdate : NwDataBase {
	private InParameter				inParam;
	private OutParameter			outParam;

	public class InParameter{
		public List<string> update_deck_list; // 更新するデッキ情報リスト("{deck_id}:{card_id_list}"のリスト
	}

	[Serializable]
	public class OutParameter{
		[Serializable]
		public class UpdateDeck{
			public int deck_id;
			public string card_id_list;
		}
		public UpdateDeck[] update_deck_list;
	}
	
	public NwDataDressDeckUpdate()
	{
		Initialize();
	}

	/// <summary>
	/// Only the list reference is stored, so edits made to the list before SetHeaderData runs still
	/// reach the header.
	/// </summary>
	public		NwDataDressDeckUpdate (List<string> update_deck_list)
	{
		Initialize();
		inParam.update_deck_list = update_deck_list;
	}

	public override string ApiName
	{
		get { return "/dress/deck_update/"; }
	}
	
	public override int ApiNumber
	{
		get { return 1705; }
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
		hkeyNames.Add("update_deck_list");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		// ToArray copies the entries at send time. With the parameterless constructor,
		// update_deck_list is still null and this call throws unless InParam.update_deck_list is
		// set first.
		cmd.SetHeaderArrayParam<string>("update_deck_list", inParam.update_deck_list.ToArray());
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

	public void SetJsonData(string json)
	{
		outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
	}		
}
