/*
 * Describes one deck-info request and its response for a given dress battle ID. Construction runs
 * Initialize, which creates the input object and registers the header key names ending with
 * dress_battle_id. SetHeaderData then copies the battle ID onto the command as an integer header,
 * and no body is sent. The reply becomes OutParameter in one of two ways: through a parser that
 * returns a data-and-error wrapper, or straight from JSON by SetJsonData.
 */
using System;
using VELBEVEX.Network;

public class NwDataDressDeckInfo : NwDataBase {
	private InParameter				inParam;
	private OutParameter			outParam;

	public class InParameter{
		public int dress_battle_id; // DRESS戦ID
	}

	/// <summary>
	/// Marked Serializable, as is the nested Deck type, so that UnityEngine.JsonUtility in
	/// SetJsonData can fill its public fields, including the deck_list array.
	/// </summary>
	[Serializable]
	public class OutParameter{
		[Serializable]
		public class Deck{
			public int deck_id;
			public string card_id_list;
		}
		public int main_deck_id;
		public Deck[] deck_list;
		public string prev_card_id_list;
	}
	
	public NwDataDressDeckInfo()
	{
		Initialize();
	}

	/// <summary>
	/// Initialize runs before the assignment because inParam stays null until Initialize creates
	/// it.
	/// </summary>
	public		NwDataDressDeckInfo (int dress_battle_id)
	{
		Initialize();
		inParam.dress_battle_id = dress_battle_id;
	}

	public override string ApiName
	{
		get { return "/dress/deck_info/"; }
	}
	
	public override int ApiNumber
	{
		get { return 1704; }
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
		hkeyNames.Add("dress_battle_id");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("dress_battle_id", inParam.dress_battle_id);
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
