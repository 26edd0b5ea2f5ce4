/*
 * Builds and keeps one AnimatorOverrideController per character slot, each made from a copy of the
 * UnitMotionData base controller filled with that character's result, facial, mouth, saccade and
 * lid clips. Stage loading also binds the selected dance to MainDance and stores the stage
 * lip-sync data. CharacterMotionController later reads these controllers by its unitIndex and
 * swaps clips in them. ReleaseDatas drops all of it.
 */
using System;
using System.Collections.Generic;
using CharacterMotions;
using UnityEngine;
using Object = UnityEngine.Object;

public class CharacterMotionManager : SingletonClass<CharacterMotionManager>
{
	public class ExtraMotion
	{
		public string baseName;

		public AnimationClip clip;

		public ExtraMotion(string baseName, AnimationClip clip)
		{
			this.baseName = baseName;
			this.clip = clip;
		}
	}

	private LipSyncData stageLipData;

	/// <summary>
	/// Indexed by character slot; CharacterMotionController.OverrideMotion reads the entry at its
	/// unitIndex.
	/// </summary>
	private List<AnimatorOverrideController> characterOverrideControllers = new List<AnimatorOverrideController>();

	/// <summary>
	/// Keyed by Body enum name, with each list indexed by motionId in
	/// CharacterMotionController.OverrideMotion.
	/// </summary>
	private Dictionary<string, List<AnimationClip>> overrideMotions = new Dictionary<string, List<AnimationClip>>();

	public List<AnimatorOverrideController> CharacterOverrideControllers
	{
		get
		{
			return characterOverrideControllers;
		}
	}

	public LipSyncData StageLipData
	{
		get
		{
			return stageLipData;
		}
		private set
		{
			stageLipData = value;
		}
	}

	public Dictionary<string, List<AnimationClip>> OverrideMotions
	{
		get
		{
			return overrideMotions;
		}
		private set
		{
			overrideMotions = value;
		}
	}

	public AnimatorOverrideController LoadStageCharacterMotions(int index, int danceId, GameUnit.Name charaType, UnitMotionData motionData)
	{
		AnimatorOverrideController animatorOverrideController = new AnimatorOverrideController();
		animatorOverrideController.runtimeAnimatorController = Object.Instantiate(motionData.BaseController);
		// danceId is 1-based, e.g. 2 with three motions binds DanceMotions[1]; 0 or an id past the
		// count falls back to the first dance.
		if (0 < danceId && LiveData.LiveStageData != null && danceId <= LiveData.LiveStageData.DanceMotions.Count)
		{
			animatorOverrideController[CharacterMotions.Body.MainDance.ToString()] = LiveData.LiveStageData.DanceMotions[danceId - 1];
		}
		else
		{
			animatorOverrideController[CharacterMotions.Body.MainDance.ToString()] = LiveData.LiveStageData.DanceMotions[0];
		}
		SetCommonMotions(ref animatorOverrideController, charaType, motionData);
		StageLipData = LiveData.LiveStageData.LipSync;
		// Replaces the slot in place when it exists and appends when index equals Count;
		// List.Insert throws ArgumentOutOfRangeException for a larger index.
		if (index < CharacterOverrideControllers.Count)
		{
			CharacterOverrideControllers.RemoveAt(index);
		}
		CharacterOverrideControllers.Insert(index, animatorOverrideController);
		return animatorOverrideController;
	}

	public AnimatorOverrideController LoadBaseCharacterMotions(GameUnit.Name charaType, UnitMotionData motionData, params ExtraMotion[] extraMotions)
	{
		AnimatorOverrideController animatorOverrideController = new AnimatorOverrideController();
		animatorOverrideController.runtimeAnimatorController = Object.Instantiate(motionData.BaseController);
		SetCommonMotions(ref animatorOverrideController, charaType, motionData);
		foreach (ExtraMotion extraMotion in extraMotions)
		{
			animatorOverrideController[extraMotion.baseName] = extraMotion.clip;
		}
		return animatorOverrideController;
	}

	public AnimatorOverrideController LoadCharacterMotions(int index, GameUnit.Name charaType, UnitMotionData motionData)
	{
		AnimatorOverrideController animatorOverrideController = new AnimatorOverrideController();
		animatorOverrideController.runtimeAnimatorController = Object.Instantiate(motionData.BaseController);
		SetCommonMotions(ref animatorOverrideController, charaType, motionData);
		if (index < CharacterOverrideControllers.Count)
		{
			CharacterOverrideControllers.RemoveAt(index);
		}
		CharacterOverrideControllers.Insert(index, animatorOverrideController);
		return animatorOverrideController;
	}

	private void SetCommonMotions(ref AnimatorOverrideController controller, GameUnit.Name charaType, UnitMotionData motionData)
	{
		// The character enum's underlying value minus 1 selects the motion set, e.g. value 1 reads
		// Motions[0].
		UnitMotionData.MotionDatas motionDatas = motionData.Motions[charaType.GetHashCode() - 1];
		controller[CharacterMotions.Body.EndAction.ToString()] = motionDatas.resultAnime;
		controller[CharacterMotions.Facial.Default.ToString()] = motionDatas.defaultAnime;
		controller[CharacterMotions.Facial.Smile.ToString()] = motionDatas.smileAnime;
		controller[CharacterMotions.Facial.Anger.ToString()] = motionDatas.angerAnime;
		controller[CharacterMotions.Facial.Sad.ToString()] = motionDatas.sadAnime;
		controller[CharacterMotions.Facial.Kime.ToString()] = motionDatas.kimeAnime;
		controller[CharacterMotions.Facial.Surprise.ToString()] = motionDatas.surpriseAnime;
		controller[CharacterMotions.NewFacialType.Pops.ToString()] = motionDatas.popsAnime;
		controller[CharacterMotions.NewFacialType.Dance.ToString()] = motionDatas.danceAnime;
		controller[CharacterMotions.NewFacialType.Melody.ToString()] = motionDatas.melodyAnime;
		controller[CharacterMotions.NewFacialType.Rock.ToString()] = motionDatas.rockAnime;
		// Open and close arrays are indexed by the MouthType value; None and Close get no clip
		// pair, and the names match those SetMouthType cross-fades to.
		CharacterMotions.MouthType[] array = (CharacterMotions.MouthType[])Enum.GetValues(typeof(CharacterMotions.MouthType));
		foreach (CharacterMotions.MouthType mouthType in array)
		{
			if (mouthType != CharacterMotions.MouthType.None && mouthType != CharacterMotions.MouthType.Close)
			{
				controller[string.Format("MouthOpen_{0}", mouthType.ToString())] = motionDatas.mouthOpenAnimes[mouthType.GetHashCode()];
				controller[string.Format("MouthClose_{0}", mouthType.ToString())] = motionDatas.mouthCloseAnimes[mouthType.GetHashCode()];
			}
		}
		CharacterMotions.EyeSaccadeType[] array2 = (CharacterMotions.EyeSaccadeType[])Enum.GetValues(typeof(CharacterMotions.EyeSaccadeType));
		foreach (CharacterMotions.EyeSaccadeType eyeSaccadeType in array2)
		{
			if (eyeSaccadeType != CharacterMotions.EyeSaccadeType.None)
			{
				controller[string.Format("EyeSaccades{0}", eyeSaccadeType.ToString())] = motionDatas.eyeSaccadeAnimes[eyeSaccadeType.GetHashCode()];
			}
		}
		// Every LidShotType value gets a clip, so lidShotAnimes needs an entry for each value.
		CharacterMotions.LidShotType[] array3 = (CharacterMotions.LidShotType[])Enum.GetValues(typeof(CharacterMotions.LidShotType));
		foreach (CharacterMotions.LidShotType lidShotType in array3)
		{
			controller[string.Format("Lid{0}", lidShotType.ToString())] = motionDatas.lidShotAnimes[lidShotType.GetHashCode()];
		}
	}

	public void ReleaseDatas()
	{
		// Only drops references here; controllers already assigned to Animators stay in use there.
		stageLipData = null;
		characterOverrideControllers.Clear();
		overrideMotions.Clear();
	}
}
