using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// User API：　要求開発コードid：　909
/// ポスター入替(サーバ14:00完成)
/// </summary>
public class NwDataMyroomPosterUpdate : NwDataBase
{
	InParameter inParam;
	OutParameter outParam;

	public NwDataMyroomPosterUpdate()
	{
		Initialize();
	}

	public NwDataMyroomPosterUpdate(int room_id, int position_id, int poster_id)
	{
		// Must precede the assignments below, since Initialize creates a new inParam.
		Initialize();

		// MyroomデータID
		this.inParam.room_id = room_id;
		// ポスター位置ID
		this.inParam.position_id = position_id;
		// ポスターID
		this.inParam.poster_id = poster_id;
	}

	public override string ApiName
	{
		get{ return "/myroom/poster_update/";}
	}

	public override int ApiNumber
	{
		get{ return 909;}
	}


	public InParameter InParam
	{
		get{ return inParam;}
	}

	public OutParameter OutParam
	{
		get{ return outParam;}
	}

	/// <summary>
	/// Each call appends to hkeyNames; it is meant to run once per instance, from a constructor.
	/// </summary>
	public void Initialize()
	{
		inParam = new InParameter();

		// HKEYリストの作成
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

		// These three names must match the ones used in SetHeaderData, or the values are not
		// listed as header keys.
		hkeyNames.Add("room_id");
		hkeyNames.Add("position_id");
		hkeyNames.Add("poster_id");
	}

	public void SetPostData(NwCmdBase cmd)
	{
		// POSTパラメータの設定
	}

	/// <summary>
	/// All three ids are sent as int header values; the POST body stays empty.
	/// </summary>
	public void SetHeaderData(NwCmdBase cmd)
	{
		// HKEYパラメータの設定
		cmd.SetHeaderIntParam("room_id", inParam.room_id);	// MyroomデータID
		cmd.SetHeaderIntParam("position_id", inParam.position_id);	// ポスター位置ID
		cmd.SetHeaderIntParam("poster_id", inParam.poster_id);	// ポスターID
	}

	/// <summary>
	/// Overwrites both outParam and error with the parsed result.
	/// </summary>
	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		// レスポンスの設定
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		this.outParam = result.data;
		this.error = result.error;
	}

	public override void SetOutParam(NwParseBase parser, string text)
	{
		// レスポンスの設定
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
		this.outParam = result.data;
		this.error = result.error;
	}

	// JSONからレスポンスの設定
	// デバッグ用に使用しています
	public void SetJsonData(string json)
	{
		// Sets outParam only and leaves error as it was.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}

	// 要求パラメータ
	public class InParameter
	{
		public int room_id; // MyroomデータID		int型
		public int position_id; // ポスター位置ID	int型
		public int poster_id; // ポスターID	int型
	}

	// 応答パラメータ
	[System.Serializable]
	public class OutParameter
	{
#pragma warning disable 0649	// 0を代入していないというワーニングを消すためのプリプロセッサ

		public RoomData room_data; // ルームデータ				外部参照

		[System.Serializable]
		public class RoomData
		{
			/// <summary>
			/// The response returns the whole room after the swap, so callers can refresh from it
			/// instead of patching local state.
			/// </summary>
			public int room_id; // Myroomデータの主キー				int型 
			public int total_ap; // 合計AP				int型 
			public int bonus_ap; // ボーナスAP			int型 
			/// <summary>
			/// Documented as three entries, one per slot.
			/// </summary>
			public Badge[] badge_list; // バッジ情報リスト				[3]
			public Poster[] poster_list; // ポスター情報リスト				[3]

			[System.Serializable]
			public class Badge
			{
				public int badge_id; // バッジID				int型 
				public string badge_name; // バッジ名				string型 
				public int series_id; // シリーズID				int型 
				public string series_name; // シリーズ名				string型 
				public string oshimen_ids; // 推しメンID配列				string型[n/a]
				public int ap; // エーペー				int型 
				public int rare; // レアリティ				int型 
				public int possession_count; // 所持数				int型 
			}

			[System.Serializable]
			public class Poster
			{
				public int poster_id; // ポスターID				int型 
				public string poster_name; // ポスター名				string型 
				public int series_id; // シリーズID				int型 
				public string series_name; // シリーズ名				string型 
				/// <summary>
				/// Holds several ids packed in one string rather than as an array.
				/// </summary>
				public string oshimen_ids; // 推しメンID配列				string型[n/a]
				public int ap; // エーペー				int型 
				public int rare; // レアリティ				int型 
				public int possession_count; // 所持数				int型 
			}

#pragma warning restore 0649
		}

	}

}
