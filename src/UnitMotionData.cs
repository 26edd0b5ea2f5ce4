using System;
using UnityEngine;

/// <summary>
/// The motions of the characters: the base animator controller and, per character (Motions[name
/// value - 1]), the clips that go into its override controller.
/// </summary>
public class UnitMotionData : ScriptableObject
{
	/// <summary>
	/// One character's clips; the clip arrays are indexed by the enum values of
	/// CharacterMotions.MouthType, EyeSaccadeType and LidShotType.
	/// </summary>
	[Serializable]
	public class MotionDatas
	{
		public AnimationClip resultAnime;
		public AnimationClip defaultAnime;
		public AnimationClip smileAnime;
		public AnimationClip angerAnime;
		public AnimationClip sadAnime;
		public AnimationClip kimeAnime;
		public AnimationClip surpriseAnime;
		public AnimationClip popsAnime;
		public AnimationClip danceAnime;
		public AnimationClip melodyAnime;
		public AnimationClip rockAnime;
		public AnimationClip[] mouthOpenAnimes;
		public AnimationClip[] mouthCloseAnimes;
		public AnimationClip[] eyeSaccadeAnimes;
		public AnimationClip[] lidShotAnimes;
	}

	[SerializeField] RuntimeAnimatorController baseController;
	[SerializeField] MotionDatas[] motions;

	public RuntimeAnimatorController BaseController { get { return baseController; } }
	public MotionDatas[] Motions { get { return motions; } }
}
