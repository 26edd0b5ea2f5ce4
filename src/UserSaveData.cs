using System;
using System.Collections.Generic;

/// <summary>
/// The settings and progress kept on the device. Its first values come from InitUserData.
/// </summary>
[Serializable]
public class UserSaveData
{
	/// <summary>
	/// The tutorial's last save point: 0 before it starts, below 0 once it has ended.
	/// </summary>
	public int TutorialSavePointId;

	/// <summary>
	/// The card index the tutorial gacha showed, sent when the tutorial ends.
	/// </summary>
	public int TutorialGachaCardIndex;

	public bool IsHighQuality;

	public bool PlayLiveTwoD;

	/// <summary>
	/// Volumes from 0 to 10: BGM, SE and voice. They start where the volume panel starts.
	/// </summary>
	public float[] SoundVolumes = { 9f, 9f, 9f };

	/// <summary>
	/// Timing adjustment of the rhythm game.
	/// </summary>
	public int RhythmAdjust;

	/// <summary>
	/// Whether each manual, by ManualType, has been shown.
	/// </summary>
	public bool[] IsManualAlreadys = new bool[0];

	/// <summary>
	/// Whether each enhance rule, by EnhanceType, has been shown.
	/// </summary>
	public bool[] IsReadEnhanceRules;

	public bool IsReadIllustChangeRule;

	public bool IsReadFriendRule;

	public bool IsReadDressRule;

	public bool IsReadEventBoostRule;

	/// <summary>
	/// The vote sets whose rules have been shown.
	/// </summary>
	public List<Vote.InitRuleShowData> VoteShowDataList;

	/// <summary>
	/// The live being played, kept so that it can be resumed.
	/// </summary>
	public LiveSaveData LiveData = new LiveSaveData();
}
