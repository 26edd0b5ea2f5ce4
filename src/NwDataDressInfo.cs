/*
 * Describes a dress-info request that takes no inputs. It returns the current battle's ID, open
 * type and points, the start and end dates as strings, the battle counts and the theme data.
 * Initialize creates an empty input object and registers only the ten common header key names, and
 * neither SetPostData nor SetHeaderData adds anything to the command. The response reaches
 * OutParameter either through a parser wrapper that also supplies the error, or directly from
 * JSON.
 */
using System;
using VELBEVEX.Network;

public class NwDataDressInfo : NwDataBase {
	private InParameter				inParam;
	private OutParameter			outParam;


	public class InParameter{
	}

	[Serializable]
	public class OutParameter{
		[Serializable]
		public class DressThemeData{
			public string theme;
			public int clothing_style1_id;
			public int clothing_style2_id;
			public string theme_hint;
		}
		public int dress_battle_id;
		public int open_type;
		public int dress_point;
		public string start_date;
		public string end_date;
		public int remind_battle_count;
		public int max_battle_count;
		public DressThemeData dress_theme_data;
	}
	
	public NwDataDressInfo()
	{
		Initialize();
	}

	public override string ApiName
	{
		get { return "/dress/info/"; }
	}
	
	public override int ApiNumber
	{
		get { return 1700; }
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
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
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
	/// JsonUtility fills OutParameter from an unwrapped object and leaves error untouched. Fields
	/// absent from the JSON keep their defaults, such as 0 or null.
	/// </summary>
	public void SetJsonData(string json)
	{
		outParam = UnityEngine.JsonUtility.FromJson<OutParameter>(json);
	}		
}
