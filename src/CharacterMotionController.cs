/*
 * Drives one character's Animator across separate layers: body dance, facial expressions, eyelid
 * blinks, eye saccades and lip-synced mouth shapes, all timed against the live song clock from
 * LiveSound. Clip swaps go through the AnimatorOverrideController that CharacterMotionManager
 * keeps at this character's unitIndex, so SetOverrideController must run before any OverrideMotion
 * call. The facial schedule is built by CreateNewFacialSystem and then played by
 * PlayNewFacialSystem, one entry per frame at most. Blink, saccade and mouth updates run as
 * coroutines or per-frame calls that the owner must start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MonoBehaviourExtension;
using AnimatorExtension;
using CharacterMotions;
using VELBEVEX;
using UniLinq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Animator))]
public class CharacterMotionController : MonoBehaviour
{
	private Animator myAnimator;

	private LipSyncData lipSyncData;

	private int lipSyncId;

	private int unitIndex;

	private bool isMouthAction;

	/// <summary>
	/// Per-character dance offset in seconds, drawn by SetDanceDiffTime and added to the song
	/// position in ResumeDanceMotion.
	/// </summary>
	private float defferenceTime;

	[SerializeField]
	private float minBlinkTime = 5f;

	[SerializeField]
	private float maxBlinkTime = 10f;

	private NewFacialData[] newFacialDatas;

	private int curFacialId;

	private CharacterMotions.MouthType prevMouthType = CharacterMotions.MouthType.Close;

	private float currentSaccadesTime;

	/// <summary>
	/// Starts at 1 so the first saccade roll happens after about one second of accumulated
	/// UpdateEyeAnime time.
	/// </summary>
	private float saccadesChangeTime = 1f;

	private bool isPlayLidAnime;

	public Animator MyAnimator
	{
		get
		{
			return myAnimator;
		}
		private set
		{
			myAnimator = value;
		}
	}

	public bool IsEyeAction { get; set; }

	public bool IsMouthAction
	{
		get
		{
			return isMouthAction;
		}
		set
		{
			isMouthAction = value;
		}
	}

	public bool IsScriptFacial { get; set; }

	public bool IsFacialCustomMotion { get; private set; }

	public float CurrentTime
	{
		get
		{
			AnimatorStateInfo currentAnimatorStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
			// normalizedTime keeps growing past 1 on looping states, so this is time since the
			// state began, e.g. a 4 s clip at 2.5 gives 10 s.
			return currentAnimatorStateInfo.length * myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		}
	}

	public bool IsOshimen
	{
		get
		{
			// Slot 0 counts as the Oshimen when UpdateMouthType filters lip-sync entries by unit
			// type.
			return unitIndex == 0;
		}
	}

	public bool IsActionEye
	{
		get
		{
			// Layer indexes come from the enum's underlying value; true while the eye layer state
			// is still in its first pass, which makes UpdateEyeAnime skip saccades.
			return myAnimator.GetCurrentAnimatorStateInfo(CharacterMotions.Layers.EyeLayer.GetHashCode()).normalizedTime < 1f;
		}
	}

	public float DanceDiffTime
	{
		get
		{
			return defferenceTime;
		}
	}

	private void Awake()
	{
		myAnimator = base.gameObject.GetComponent<Animator>();
		lipSyncId = 0;
		isMouthAction = false;
		IsEyeAction = true;
		IsScriptFacial = true;
	}

	public void CreateNewFacialSystem()
	{
		// A fixed script uses its stored schedule; a random script generates one, which is null
		// when the script's facial settings fail validation, leaving PlayNewFacialSystem with
		// nothing to play.
		if (!LiveData.CurLiveScript.isRandom)
		{
			newFacialDatas = LiveData.CurLiveScript.newFacialDatas;
		}
		else
		{
			newFacialDatas = GetNewFacialSystem(LiveData.CurLiveScript, LiveData.LiveStageData.TotalMusicTime);
		}
	}

	public void SetDanceDiffTime()
	{
		if (LiveData.CurLiveScript != null)
		{
			// Float Random.Range includes both ends, e.g. basicDifferentTime 0.2 gives an offset
			// in [-0.2, 0.2].
			defferenceTime = Random.Range(0f - LiveData.CurLiveScript.basicDifferentTime, LiveData.CurLiveScript.basicDifferentTime);
		}
	}

	public void PlayWaitLoop()
	{
		PlayBodyMotion(CharacterMotions.Body.Stand0, null, 0f, true, null);
	}

	public void SetOverrideController(int index, RuntimeAnimatorController controller)
	{
		// OverrideMotion picks the manager's controller by this index, so it must be set first.
		unitIndex = index;
		myAnimator.runtimeAnimatorController = controller;
	}

	public void PlayBodyMotion(CharacterMotions.Body animeType, float fixTime, bool isLoop, Action endEvent)
	{
		PlayBodyMotion(animeType.ToString(), null, fixTime, isLoop, endEvent);
	}

	public void PlayBodyMotion(CharacterMotions.Body animeType, AnimationClip clip = null, float fixTime = 0f, bool isLoop = true, Action endEvent = null)
	{
		PlayBodyMotion(animeType.ToString(), clip, fixTime, isLoop, endEvent);
	}

	private void PlayBodyMotion(string animeName, AnimationClip clip, float fixTime, bool isLoop, Action endEvent)
	{
		// The clip swap happens now and rebinds the Animator, while playback is started one frame
		// later through DelayFrame.
		if (clip != null)
		{
			OverrideMotion(animeName, clip);
		}
		this.DelayFrame(1, delegate
		{
			StartCoroutine(MyAnimator.PlayFixedTime(animeName, delegate
			{
				// Only a one-shot motion hands the body layer back to MainDance at the current
				// song position, then fires endEvent; looping motions never reach this.
				if (!isLoop)
				{
					ResumeDanceMotion();
					if (endEvent != null)
					{
						endEvent();
					}
				}
			}, CharacterMotions.Layers.BodyLayer.GetHashCode(), fixTime));
		});
	}

	public void PlayCustomFacialMotion(AnimationClip clip, Action endEvent = null)
	{
		// With a clip the Custom state runs once and reports completion through endEvent; the
		// parameterless overload below replays whatever clip is already bound, as a loop.
		PlayFacialMotion(CharacterMotions.Facial.Custom.ToString(), clip, 0f, false, endEvent);
	}

	public void PlayCustomFacialMotion()
	{
		PlayFacialMotion(CharacterMotions.Facial.Custom.ToString(), null, 0f, true, null);
	}

	public void PlayFacialMotion(CharacterMotions.NewFacialType facialType)
	{
		myAnimator.SetTrigger(facialType.ToString());
	}

	public void PlayFacialMotion(CharacterMotions.Facial animeType, bool isMouseAction = false)
	{
		// Custom has no trigger here; it is played by state name through PlayCustomFacialMotion.
		if (animeType != CharacterMotions.Facial.Custom)
		{
			MyAnimator.SetTrigger(animeType.ToString());
		}
	}

	public void ResetFacialMotion()
	{
		MyAnimator.SetTrigger(CharacterMotions.Facial.Default.ToString());
	}

	public void PlayFacialMotion(string animeName, AnimationClip clip, float fixTime, bool isLoop, Action endEvent)
	{
		if (clip != null)
		{
			OverrideMotion(animeName, clip);
		}
		// Stays true until PlayFixedTime's completion callback clears it.
		IsFacialCustomMotion = true;
		StartCoroutine(MyAnimator.PlayFixedTime(animeName, delegate
		{
			IsFacialCustomMotion = false;
			if (!isLoop && endEvent != null)
			{
				endEvent();
			}
		}, CharacterMotions.Layers.FacialLayer.GetHashCode(), fixTime));
	}

	public void OverrideMotion(CharacterMotions.Body motionType, int motionId)
	{
		OverrideMotion(motionType.ToString(), SingletonClass<CharacterMotionManager>.Instance.OverrideMotions[motionType.ToString()][motionId]);
	}

	public void OverrideMotion(CharacterMotions.Body motionType, AnimationClip clip)
	{
		OverrideMotion(motionType.ToString(), clip);
	}

	public void OverrideMotion(CharacterMotions.Facial motionType, AnimationClip clip)
	{
		OverrideMotion(motionType.ToString(), clip);
	}

	public void OverrideMotion(string overrideMotionName, AnimationClip clip)
	{
		// Mutates the controller shared through the manager, then reassigns and rebinds so the
		// Animator picks up the new clip; a plain Rebind resets the Animator's current states.
		AnimatorOverrideController animatorOverrideController = SingletonClass<CharacterMotionManager>.Instance.CharacterOverrideControllers[unitIndex];
		animatorOverrideController[overrideMotionName] = clip;
		MyAnimator.runtimeAnimatorController = animatorOverrideController;
		Rebind();
	}

	public void Rebind(bool isReplay = false)
	{
		// Without replay, or before the Animator is initialized, a plain rebind is enough;
		// otherwise body and facial states are captured, rebound and restarted at the same
		// normalized time so a clip swap does not restart them, while other layers return to their
		// defaults.
		if (!isReplay || !myAnimator.isInitialized)
		{
			myAnimator.Rebind();
			return;
		}
		AnimatorStateInfo currentAnimatorStateInfo = myAnimator.GetCurrentAnimatorStateInfo(CharacterMotions.Layers.BodyLayer.GetHashCode());
		AnimatorStateInfo currentAnimatorStateInfo2 = myAnimator.GetCurrentAnimatorStateInfo(CharacterMotions.Layers.FacialLayer.GetHashCode());
		myAnimator.Rebind();
		myAnimator.Play(currentAnimatorStateInfo.shortNameHash, CharacterMotions.Layers.BodyLayer.GetHashCode(), currentAnimatorStateInfo.normalizedTime);
		myAnimator.Play(currentAnimatorStateInfo2.shortNameHash, CharacterMotions.Layers.FacialLayer.GetHashCode(), currentAnimatorStateInfo2.normalizedTime);
	}

	public void Play(string actionName, int actionId, float actionTime = 0f)
	{
		MyAnimator.Play(actionName, actionId, actionTime);
	}

	public void SetTrigger(string triggerName)
	{
		MyAnimator.SetTrigger(triggerName);
	}

	public void Stop()
	{
		MyAnimator.Stop();
	}

	public void ResumeDanceMotion()
	{
		float fixedTime = 0f;
		if (SingletonMonoBehaviour<LiveSound>.Instance != null && SingletonMonoBehaviour<LiveSound>.Instance.IsStartBgm)
		{
			// Example: live time 30 s, StartMotionTime 2 s, offset 0.1 s gives 28.1 s into
			// MainDance; before the BGM starts nothing is played.
			fixedTime = SingletonMonoBehaviour<LiveSound>.Instance.CurLiveTime - LiveData.StartMotionTime + defferenceTime;
			MyAnimator.PlayInFixedTime(CharacterMotions.Body.MainDance.ToString(), CharacterMotions.Layers.BodyLayer.GetHashCode(), fixedTime);
		}
	}

	public IEnumerator IterateUpdateLid()
	{
		// The flag makes a second start of this coroutine exit at once; the first one waits a
		// frame, then blinks forever at random intervals between minBlinkTime and maxBlinkTime.
		if (isPlayLidAnime)
		{
			yield break;
		}
		isPlayLidAnime = true;
		yield return null;
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(minBlinkTime, maxBlinkTime));
			BlinkLid(CharacterMotions.LidShotType.Blink);
		}
	}

	public void BlinkLid(CharacterMotions.LidShotType lidType = CharacterMotions.LidShotType.Blink)
	{
		if (IsEyeAction)
		{
			// Builds the trigger from the LidShotType name, matching the Lid clip names the
			// manager assigns.
			myAnimator.SetTrigger(string.Format("Lid{0}", lidType.ToString()));
		}
	}

	public void UpdateEyeAnime()
	{
		// Meant to be called every frame: it accumulates deltaTime and, once past
		// saccadesChangeTime, rolls a weighted saccade type and draws a new interval from the
		// script's min and max.
		if (!IsActionEye && LiveData.CurLiveScript.saccadesRates != null)
		{
			if (saccadesChangeTime < currentSaccadesTime)
			{
				CharacterMotions.EyeSaccadeType eyeSaccadeType = CharacterMotions.EyeSaccadeType.None;
				int[] saccadesRates = LiveData.CurLiveScript.saccadesRates;
				// Roll from 0 to 100; cumulative weights pick the first index whose running sum
				// reaches it, e.g. rates [50, 30, 20] with roll 65 gives index 1, and a roll above
				// the total leaves None with no trigger.
				int num = (int)(Random.value * 100f);
				int num2 = 0;
				for (int i = 0; i < saccadesRates.Length; i++)
				{
					num2 += saccadesRates[i];
					// The num2 > 0 check keeps a roll of 0 from landing on leading zero-weight
					// entries, e.g. rates [0, 40] with roll 0 gives index 1.
					if (num <= num2 && num2 > 0)
					{
						eyeSaccadeType = (CharacterMotions.EyeSaccadeType)i;
						break;
					}
				}
				if (eyeSaccadeType != CharacterMotions.EyeSaccadeType.None)
				{
					myAnimator.SetTrigger(string.Format("Saccades{0}", eyeSaccadeType.ToString()));
				}
				currentSaccadesTime = 0f;
				saccadesChangeTime = Random.Range(LiveData.CurLiveScript.saccadesMinChangedTime, LiveData.CurLiveScript.saccadesMaxChangedTime);
			}
			currentSaccadesTime += Time.deltaTime;
		}
	}

	private IEnumerator IterateUpdateEye()
	{
		yield return null;
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(2.25f, 3.5f));
			// Integer Random.Range excludes its max, so only the LidShotType values 0 to 2 are
			// picked, every 2.25 to 3.5 seconds.
			BlinkLid((CharacterMotions.LidShotType)Random.Range(0, 3));
		}
	}

	public void SetMouthType(CharacterMotions.MouthType mouthType, float fadeInTime = 0f)
	{
		// None and repeats are ignored, so a state is only cross-faded on a real change of shape.
		if (mouthType != CharacterMotions.MouthType.None && prevMouthType != mouthType)
		{
			if (mouthType != CharacterMotions.MouthType.Close)
			{
				// From a closed mouth the open clip starts at its beginning; switching between two
				// open shapes starts at its end, already open.
				float normalizedTime = ((prevMouthType == CharacterMotions.MouthType.Close) ? 0f : 1f);
				myAnimator.CrossFade(string.Format("MouthOpen_{0}", mouthType.ToString()), fadeInTime, CharacterMotions.Layers.MouthLayer.GetHashCode(), normalizedTime);
			}
			else
			{
				// Closing uses the close clip of the shape that was open, which is why
				// prevMouthType is updated only afterwards.
				myAnimator.CrossFade(string.Format("MouthClose_{0}", prevMouthType.ToString()), fadeInTime, CharacterMotions.Layers.MouthLayer.GetHashCode());
			}
			prevMouthType = mouthType;
		}
	}

	public IEnumerator UpdateMouthType(LipSyncData lipSyncData)
	{
		this.lipSyncData = lipSyncData;
		if (SingletonMonoBehaviour<CriSoundManager>.Instance == null || SingletonMonoBehaviour<LiveSound>.Instance == null || lipSyncData == null || lipSyncData.mouthDatas == null || lipSyncData.mouthDatas.Length == 0)
		{
			yield break;
		}
		while (!LiveData.IsLiveStart)
		{
			yield return null;
		}
		// lipSyncId is a field set to 0 only in Awake, so a second run resumes where the last
		// stopped; at most one passed entry is consumed per frame.
		while (lipSyncId < lipSyncData.mouthDatas.Length)
		{
			MouthData lipData = lipSyncData.mouthDatas[lipSyncId];
			if (lipData.time < SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime)
			{
				lipSyncId++;
				if (SingletonMonoBehaviour<LiveMain>.Instance.IsDanceMotion)
				{
					// Ends the coroutine when lipSyncId reaches datas.Length - 1.
					if (lipSyncId == lipSyncData.datas.Length - 1)
					{
						yield break;
					}
					if (lipData.motionUnitType == CharacterMotions.MotionUnitType.All || (IsOshimen && lipData.motionUnitType == CharacterMotions.MotionUnitType.Oshimen) || (!IsOshimen && lipData.motionUnitType == CharacterMotions.MotionUnitType.BackDancer))
					{
						// A negative fadeInTime on an entry means use the data's baseFadeInTime.
						float fadeInTime = ((!(lipData.fadeInTime < 0f)) ? lipData.fadeInTime : lipSyncData.baseFadeInTime);
						SetMouthType(lipData.mouthType, fadeInTime);
					}
				}
				else
				{
					// Outside dance motion every passed entry just closes the mouth.
					SetMouthType(CharacterMotions.MouthType.Close);
				}
			}
			yield return null;
		}
	}

	public static NewFacialData[] GetNewFacialSystem(LiveScript script, float totalMusicTime, int randomSeed = -1)
	{
		// Rejects intervals under 0.1 s and rate tables not holding one entry per NewFacialType.
		if (script.facialMinChangedTime < 0.1f || script.facialMaxChangedTime < 0.1f || script.facialRates == null || script.facialRates.Length != Enum.GetValues(typeof(CharacterMotions.NewFacialType)).Length)
		{
			return null;
		}
		List<NewFacialData> list = new List<NewFacialData>();
		// Rates are percentages of the song turned into seconds of budget, e.g. 25 with 200 s
		// gives 50 s.
		float[] rateTimes = (from r in script.facialRates
			select r * 0.01f * totalMusicTime).ToArray();
		if (0 <= randomSeed)
		{
			// A non-negative seed reseeds Unity's global random state, which affects every later
			// Random call too.
			Random.seed = randomSeed;
		}
		// Cuts the song into slots from 1 s onward, each of random length between the min and max
		// change time, all starting as Default.
		float num = 1f;
		while (num < totalMusicTime)
		{
			float num2 = Random.Range(script.facialMinChangedTime, script.facialMaxChangedTime);
			list.Add(new NewFacialData(num, num2, CharacterMotions.NewFacialType.Default));
			num += num2;
		}
		// Each pass gives one random Default slot a random type that still has budget and
		// subtracts the slot's length; the slot leaves the Default set, so the loop ends when no
		// Default slot or no funded type remains.
		while (true)
		{
			NewFacialData[] array = (from l in list
				where l.facialType == CharacterMotions.NewFacialType.Default
				select l).ToArray();
			if (array.Length == 0)
			{
				break;
			}
			// Index 0 is never assigned; budgets can go negative because a slot may be longer than
			// what is left.
			int[] array2 = (from item in (from item in rateTimes.Select((float item, int index) => new { Index = index, Value = item })
					where item.Index != 0
					where 0f < item.Value
					select item).ToArray()
				select item.Index).ToArray();
			if (array2.Length == 0)
			{
				break;
			}
			NewFacialData newFacialData = array[Random.Range(0, array.Length)];
			int num3 = array2[Random.Range(0, array2.Length)];
			rateTimes[num3] -= newFacialData.playTime;
			newFacialData.SetFacialType((CharacterMotions.NewFacialType)num3);
		}
		// Walks backwards so removals do not shift unvisited entries; of adjacent equal types the
		// earlier slot is kept, and its playTime is not lengthened.
		for (int num4 = list.Count - 1; 0 < num4; num4--)
		{
			if (list[num4].facialType == list[num4 - 1].facialType)
			{
				list.RemoveAt(num4);
			}
		}
		return list.ToArray();
	}

	public void PlayNewFacialSystem()
	{
		if (newFacialDatas == null || newFacialDatas.Length == 0)
		{
			return;
		}
		// Restarts from the first entry; the subscription runs on this component's Update stream
		// and completes once every entry has fired.
		curFacialId = 0;
		Observable.TakeWhile<Unit>(this.UpdateAsObservable(), ( _) => curFacialId < newFacialDatas.Length).Subscribe(( _) =>
		{
			// Fires the next entry once the song passes its liveTime, advancing at most one entry
			// per frame.
			if (newFacialDatas[curFacialId].liveTime < SingletonMonoBehaviour<LiveSound>.Instance.CurLiveTime)
			{
				PlayFacialMotion(newFacialDatas[curFacialId].facialType);
				curFacialId++;
			}
		}, () =>
		{
			LHDebug.Log("End NewFacialSystem.");
		});
	}
}
