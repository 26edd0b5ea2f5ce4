using UnityEngine;

/// <summary>
/// 各リズムが持っているデータ.
/// </summary>
[System.Serializable]
public class RhythmData
{
	/// <summary>
	/// タイプ.
	/// </summary>
	public CheckerType checkerType;
	/// <summary>
	/// レーンタイプ.
	/// </summary>
	public LaneType laneType;
	/// <summary>
	/// リズムタイプ.
	/// </summary>
	public RhythmType type;
	/// <summary>
	/// 開始時間.
	/// </summary>
	public float startTime;
	/// <summary>
	/// 終了時間.
	/// </summary>
	public float endTime;
	/// <summary>
	/// 方向.
	/// </summary>
	public FlickType flickType;
	/// <summary>
	/// 終了方向.(ロングノーツなど)
	/// </summary>
	public FlickType endFlickType;
	/// <summary>
	/// 変更後の方向.
	/// </summary>
	public FlickType subFlickType;
	/// <summary>
	/// 連続するタップかどうか.
	/// </summary>
	public bool isSameTap;
	/// <summary>
	/// 終端の連続するタップかどうか.
	/// </summary>
	public bool isSameEnd;
	/// <summary>
	/// SE ID.
	/// </summary>
	public int seId = -1;

	public string SeName
	{
		get
		{
			// The id is formatted to two digits, so 3 gives "se_rhythm_call_03"; the default -1
			// yields "-1".
			return string.Format("se_rhythm_call_{0:D2}", this.seId);
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public RhythmData()
	{
	}

	/// <summary>
	/// クローン.
	/// </summary>
	/// <param name="clone">リズムのデータを引き継がせるためのもの</param>
	public RhythmData(RhythmData clone)
	{
		this.checkerType = clone.checkerType;
		this.laneType = clone.laneType;
		this.type = clone.type;
		this.startTime = clone.startTime;
		this.endTime = clone.endTime;
		this.flickType = clone.flickType;
		this.subFlickType = clone.subFlickType;
		this.endFlickType = clone.endFlickType;
		this.isSameTap = clone.isSameTap;
		this.isSameEnd = clone.isSameEnd;
		this.seId = clone.seId;
	}

	public RhythmData(CheckerType checkerType, RhythmType type, float startTime, float endTime = 0f, FlickType flickType = FlickType.None, FlickType endFlickType = FlickType.None)
	{
		this.checkerType = checkerType;
		this.laneType = LaneType.Middle;
		this.type = type;
		this.startTime = startTime;
		this.endTime = endTime;

		// subFlickType starts as the flick direction for flicks and as the end direction for long
		// notes.
		if (this.type == RhythmType.Flick)
		{
			this.flickType = flickType;
			subFlickType = flickType;
		}
		else if (this.type == RhythmType.LongTap)
		{
			this.endFlickType = endFlickType;
			subFlickType = endFlickType;
		}
	}
}

/// <summary>
/// リズム配置記録ファイル.
/// </summary>
public class RhythmScript : ScriptableObject
{
	public float rhythmMoveTime;
	public float evaluateRate;
	/// <summary>
	/// リズムレーンの描画タイプ.
	/// </summary>
	public LaneType laneType;
	/// <summary>
	/// 各リズムが持っているデータ.
	/// </summary>
	public RhythmData[] rhythmDatas;

	/// <summary>
	/// 保存.
	/// </summary>
	/// <param name="rhythmMoveTime">リズム移動時間</param>
	/// <param name="laneType">レーンタイプ</param>
	/// <param name="rhythmDatas">リズムデータ</param>
	public void Save(float rhythmMoveTime, LaneType laneType, float evaluateRate, RhythmData[] rhythmDatas)
	{
		this.rhythmMoveTime = rhythmMoveTime;
		this.evaluateRate = evaluateRate;
		this.laneType = laneType;
		this.rhythmDatas = rhythmDatas;
	}
}
