/*
 * Builds the 2D overlay effects for a live: pooled touch, fever-reel and lens-flare particles,
 * plus the title, fever, fan-service and end-of-live animations. Start pre-creates the pools; each
 * Take method reuses the first inactive instance or clones a new one, and the Play methods place
 * the result and parent it under this object. Fever voices and visuals are chosen from the
 * feverAnimes entry matching the fever type, and showFeverWindowAnim, fixed in Start from save
 * settings, decides whether the fever particle effect also plays. Most one-shot animators are
 * shown, then hidden again by a callback once their animation finishes.
 */
using System.Collections;
using System.Collections.Generic;
using CRI.Adx2;
using Live;
using UnityEngine;
using UnityEngine.UI;
using AnimatorExtension;

/// <summary>
/// ライブ演出に関するデータを司る
/// </summary>
public class LiveEffect2D : SingletonMonoBehaviour<LiveEffect2D>
{
	/// <summary>
	/// Compared with LivePlayData.SaveData.PlayMode in Start; when they are equal the fever window
	/// effect is turned off.
	/// </summary>
	private const int twoDOnly = 3;

	// タイトルのアニメ
	[SerializeField] LiveTitle title;
	/// <summary>
	/// Two reel prefabs: PlayReel uses index 1 for FeverB and FeverC and index 0 for every other
	/// fever type.
	/// </summary>
	[SerializeField] private ParticleSortingLayer[] reelEffectBaseObjArray = new ParticleSortingLayer[2];
	/// <summary>
	/// Indexed by the numeric value of TouchEffectType, so element order must follow the enum.
	/// </summary>
	[SerializeField] private ParticleSortingLayer[] touchEffectBaseObjArray = new ParticleSortingLayer[(int) TouchEffectType.Max];
	// プレイ中のライブで使用されているエフェクト
	private List<ParticleSortingLayer> createdEffects = new List<ParticleSortingLayer>();
	/// <summary>
	/// Parallel to touchEffectBaseObjArray: list i holds the clones of base prefab i. The lists are
	/// created in Start, not here.
	/// </summary>
	private List<ParticleSortingLayer>[] TouchEffectPoolListArray = new List<ParticleSortingLayer>[(int) TouchEffectType.Max];
	private List<ParticleSortingLayer>[] reelEffectPoolListArray= new List<ParticleSortingLayer>[2];
	[SerializeField] private ParticleSortingLayer lensFlare;
	private List<ParticleSortingLayer> lensFlareEffectPoolList = new List<ParticleSortingLayer>();
	[SerializeField] private FeverAnime[] feverAnimes;
	[SerializeField] private LiveFanserLabel fanserLabel;
	[SerializeField] private Animator seriesAnime;
	[SerializeField] private Animator finishAnime;
	[SerializeField] private Animator fullComboAnime;
	[SerializeField] private Animator fullPerfectAnime;
	[SerializeField] private ParticleSortingLayer costumeChangeEffect;
	/// <summary>
	/// True only when the live is not played in 2D, high quality is on, and the play mode is not
	/// twoDOnly.
	/// </summary>
	private bool showFeverWindowAnim;

	/// <summary>
	/// フィーバーアニメに必要なデータ群
	/// </summary>
	[System.Serializable]
	public class FeverAnime
	{
		public Animator boardAnime;
		public Animator ringAnime;
		public ParticleSortingLayer effect;
		/// <summary>
		/// Composite format filled by PlayFeverAnime: {0} is the character id; for FeverA {1} is a
		/// random number, and for FeverB/C {1} is the genre and {2} the random number.
		/// </summary>
		public string voiceNameFormat;
		/// <summary>
		/// Inclusive upper bound of that random number. With 3, the draw is 1, 2 or 3.
		/// </summary>
		public int voiceNum;
	}

	// Use this for initialization
	void Start()
	{
		// The pools must exist before any Take call, because the Take methods index into lists
		// that are created only here.
		InitTouchEffectPool();
		InitReelEffectPool();
		InitLensFlarePool();
		showFeverWindowAnim = !UserDataLoader.SaveData.PlayLiveTwoD
			&& UserDataLoader.SaveData.IsHighQuality
			&& LivePlayData.SaveData.PlayMode != twoDOnly;
	}

	/// <summary>
	/// アクションイベント
	/// </summary>
	/// <param name="eventData"></param>
	/// <param name="actionId"></param>
	public void ActionEvent(LiveEventEffect2D eventData, int actionId)
	{
		// Only lens flare events are handled; every other object type is ignored.
		switch (eventData.objType)
		{
			case LiveEventEffect2D.ObjectType.LensFlare:
				switch (eventData.eventType)
				{
					case LiveEventEffect2D.EventType.Play:
						PlayLensFlareEffect(eventData);
						break;
					case LiveEventEffect2D.EventType.Stop:
						// Stop events do nothing for lens flares. A flare is stopped only by the
						// timer that PlayLensFlareEffect starts from actionTime.
						break;
				}
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// フィーバー演出
	/// </summary>
	/// <param name="type"></param>
	/// <param name="pos"></param>
	public ParticleSortingLayer PlayReel(FeverType type, Vector3 pos)
	{
		var idx = 0;
		// Example: FeverB or FeverC give index 1; FeverA or Normal keep index 0.
		switch (type)
		{
			case FeverType.FeverB:
			case FeverType.FeverC:
				idx = 1;
				break;
		}

		var obj = TakeReelEffect(idx);
		obj.transform.position = pos;
		obj.transform.SetParent(this.transform);
		return obj;
	}

	public ParticleSortingLayer Play(ParticleSortingLayer particle, Vector3 pos)
	{
		// Unlike the pooled paths, this clones the given particle on every call and never reuses
		// it.
		var instance = Instantiate(particle, pos, Quaternion.identity) as ParticleSortingLayer;
		instance.destroyEvent += OnDestroyEvent;
		instance.transform.SetParent(this.transform);
		return instance;
	}

	public ParticleSortingLayer PlayTouchEffect(TouchEffectType effecType, Vector3 pos)
	{
		// TakeTouchEffect returns an already active instance, so the position is set after it is
		// switched on.
		var instance = TakeTouchEffect(effecType);
		instance.transform.position = pos;
		instance.transform.SetParent(this.transform);
		return instance;
	}

	/// <summary>
	/// The random offsets use half of each range on both sides. For example, actionRandomPos.x = 4
	/// gives an x offset between -2 and 2, and actionRandomRotZ = 30 adds between -15 and 15
	/// degrees. The Vector2 result is converted with z = 0.
	/// </summary>
	public void PlayLensFlareEffect(LiveEventEffect2D eventData)
	{
		//　座標計算
		var pos = eventData.actionPos + new Vector2(
			          Random.Range(-eventData.actionRandomPos.x, eventData.actionRandomPos.x) * 0.5f,
			          Random.Range(-eventData.actionRandomPos.y, eventData.actionRandomPos.y) * 0.5f
		          );
		// Z軸回転計算
		var rotZ = eventData.actionRotZ + Random.Range(-eventData.actionRandomRotZ, eventData.actionRandomRotZ) * 0.5f;
		var rot = Quaternion.Euler(0, 0, rotZ);

		var go = TakeLensFlareEffect();
		go.transform.SetParent(this.transform);
		go.transform.position = pos;
		go.transform.rotation = rot;
		// A timed stop is scheduled only for a positive actionTime. Otherwise the flare is left
		// playing.
		if (0 < eventData.actionTime)
		{
			StartCoroutine(Stop(go, eventData.actionTime));
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so a changed Time.timeScale stretches or shrinks the
	/// delay.
	/// </summary>
	private IEnumerator Stop(ParticleSortingLayer particle, float time)
	{
		yield return new WaitForSeconds(time);
		particle.Stop();
	}

	/// <summary>
	/// タイトルのアニメ
	/// </summary>
	public void PlayTitleAnime()
	{
		// LiveTitle hides itself once its animation has run through, so there is no matching hide
		// call here.
		title.gameObject.SetActive(true);
		CriSoundManager.Instance.PlayLocal(SoundSe.se_cheer_01, false);
	}

	/// <summary>
	/// フィーバーのアニメ
	/// </summary>
	/// <param name="feverType"></param>
	public void PlayFeverAnime(FeverType feverType)
	{
		if (feverType == FeverType.Normal) return;
		// feverAnimes is indexed from FeverA. This relies on Normal being 0 and the fever types
		// following it in order.
		var anime = feverAnimes[feverType.GetHashCode() - 1];
		// 音声再生
		var voiceName = string.Empty;
		// Uses the featured unit's character when a LiveUnit exists and has one. Otherwise it
		// falls back to the oshimen stored in the user data.
		var charId = SingletonMonoBehaviour<LiveUnit>.Instance != null && LiveUnit.OshimenUnit != null
			? LiveUnit.OshimenUnit.CharaType.GetHashCode()
			: SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode();
		switch (feverType)
		{
			case FeverType.FeverA:
				// Random.Range with ints excludes the upper bound, so adding 1 makes voiceNum
				// itself reachable.
				voiceName = string.Format(anime.voiceNameFormat, charId,
					Random.Range(1, 1 + anime.voiceNum));
				break;
			case FeverType.FeverB:
			case FeverType.FeverC:
				voiceName = string.Format(anime.voiceNameFormat, charId,
					LivePlayData.SaveData.Genre,
					Random.Range(1, 1 + anime.voiceNum));
				break;
		}
		CriSoundManager.Instance.PlayLocal(voiceName, false);

		// アニメ再生
		if (anime.boardAnime != null)
		{
			anime.boardAnime.gameObject.SetActive(true);
			// Restarts the "In" state from time 0 on layer 0, even if it is already playing.
			anime.boardAnime.Play("In", 0, 0f);
		}
		if (anime.ringAnime != null)
		{
			anime.ringAnime.gameObject.SetActive(true);
			anime.ringAnime.Play("In", 0, 0f);
		}
		// Board and ring always play. The particle effect also needs the quality check made in
		// Start.
		if (showFeverWindowAnim
			&& anime.effect != null)
		{
			anime.effect.gameObject.SetActive(true);
			anime.effect.Play();
		}
	}

	/// <summary>
	/// フィーバーのアニメをストップ
	/// </summary>
	/// <param name="feverType"></param>
	public void StopFeverAnime(FeverType feverType)
	{
		if (feverType == FeverType.Normal) return;
		var anime = feverAnimes[feverType.GetHashCode() - 1];
		if (anime.boardAnime != null)
		{
			// Runs the extension's "Out" playback as a coroutine. The callback it is given
			// deactivates the board.
			StartCoroutine(anime.boardAnime.Play("Out", () => { anime.boardAnime.gameObject.SetActive(false); }));
		}
		if (anime.ringAnime != null)
		{
			StartCoroutine(anime.ringAnime.Play("Out", () => { anime.ringAnime.gameObject.SetActive(false); }));
		}
		// The effect is stopped even when showFeverWindowAnim kept it from starting.
		if (anime.effect != null)
		{
			anime.effect.Stop();
		}
	}

	/// <summary>
	/// ファンサ発動時のアニメ
	/// </summary>
	/// <param name="tex"></param>
	/// <param name="rarity"></param>
	public void PlayFanserAnime(Texture tex, LiveFanser.Rarity rarity, string mainText)
	{
		fanserLabel.Play(tex, rarity, mainText);
	}

	/// <summary>
	/// マルチライブ用シリーズ達成アニメ
	/// </summary>
	public void PlaySeriesAnime()
	{
		seriesAnime.gameObject.SetActive(true);
		// The PendingEvent coroutine is given a callback that hides the animator object again. The
		// same pattern is used by the other one-shot animations below.
		StartCoroutine(seriesAnime.PendingEvent(() => { seriesAnime.gameObject.SetActive(false); }));
	}

	/// <summary>
	/// マルチライブ用フィニッシュアニメ
	/// </summary>
	public void PlayFinishAnime()
	{
		finishAnime.gameObject.SetActive(true);
		StartCoroutine(finishAnime.PendingEvent(() => { finishAnime.gameObject.SetActive(false); }));
	}

	/// <summary>
	/// フルコンボアニメ
	/// </summary>
	public void PlayFullComboAnime()
	{
		fullComboAnime.gameObject.SetActive(true);
		StartCoroutine(fullComboAnime.PendingEvent(() => { fullComboAnime.gameObject.SetActive(false); }));
	}

	/// <summary>
	/// パーフェクトアニメ
	/// </summary>
	public void PlayFullPerfectAnime()
	{
		fullPerfectAnime.gameObject.SetActive(true);
		StartCoroutine(fullPerfectAnime.PendingEvent(() => { fullPerfectAnime.gameObject.SetActive(false); }));
	}

	public void PlayCostumeChangeEffect()
	{
		// Only activates the effect. Nothing in this class deactivates it.
		costumeChangeEffect.gameObject.SetActive(true);
	}

	private void OnDestroyEvent(ParticleSortingLayer particle)
	{
		// Removes the instance from the createdEffects list through the destroyEvent hook added in
		// Play.
		createdEffects.Remove(particle);
	}

	private void InitTouchEffectPool()
	{
		for (var i = 0; i < TouchEffectPoolListArray.Length; i++)
		{
			TouchEffectPoolListArray[i] = new List<ParticleSortingLayer>();
			// Three inactive clones per touch type are made up front. More are cloned on demand in
			// TakeTouchEffect.
			for (var j = 0; j < 3; j++)
			{
				var o = Instantiate(touchEffectBaseObjArray[i]);
				o.gameObject.SetActive(false);
				TouchEffectPoolListArray[i].Add(o);
			}
		}
	}

	private void InitReelEffectPool()
	{
		for (var i = 0; i < reelEffectPoolListArray.Length; i++)
		{
			reelEffectPoolListArray[i] = new List<ParticleSortingLayer>();
			// Two inactive clones per reel prefab.
			for (var j = 0; j < 2; j++)
			{
				var o = Instantiate(reelEffectBaseObjArray[i]);
				o.gameObject.SetActive(false);
				reelEffectPoolListArray[i].Add(o);
			}
		}
	}

	private void InitLensFlarePool()
	{
		
		// Two inactive lens flare clones. The pool grows in TakeLensFlareEffect when both are in
		// use.
		for (var j = 0; j < 2; j++)
		{
			var o = Instantiate(lensFlare);
			o.gameObject.SetActive(false);
			lensFlareEffectPoolList.Add(o);
		}
	}

	private ParticleSortingLayer TakeTouchEffect(TouchEffectType type)
	{
		// 再利用可能なものを返す
		var idx = type.GetHashCode();
		var list = TouchEffectPoolListArray[idx];
		for (var i = 0; i < list.Count; i++)
		{
			// An entry counts as free only while its GameObject is inactive. Activating it here
			// marks it as taken.
			if (list[i].gameObject.activeSelf) continue;
			list[i].gameObject.SetActive(true);
			return list[i];
		}
		// 無ければ生成して返す
		var o = Instantiate(touchEffectBaseObjArray[idx]);
		// The new clone joins the pool, so the pool size only grows.
		TouchEffectPoolListArray[idx].Add(o);
		return o;
	}


	/// <summary>
	/// Works like TakeTouchEffect on the reel pools. idx must be 0 or 1.
	/// </summary>
	public ParticleSortingLayer TakeReelEffect(int idx)
	{
		// 再利用可能なものを返す
		var list = reelEffectPoolListArray[idx];
		for (var i = 0; i < list.Count; i++)
		{
			if (list[i].gameObject.activeSelf) continue;
			list[i].gameObject.SetActive(true);
			return list[i];
		}
		// 無ければ生成して返す
		var o = Instantiate(reelEffectBaseObjArray[idx]);
		reelEffectPoolListArray[idx].Add(o);
		return o;
	}
	
	/// <summary>
	/// Works like the other Take methods on the single lens flare list.
	/// </summary>
	public ParticleSortingLayer TakeLensFlareEffect()
	{
		// 再利用可能なものを返す
		for (var i = 0; i < lensFlareEffectPoolList.Count; i++)
		{
			if (lensFlareEffectPoolList[i].gameObject.activeSelf) continue;
			lensFlareEffectPoolList[i].gameObject.SetActive(true);
			return lensFlareEffectPoolList[i];
		}
		// 無ければ生成して返す
		var o = Instantiate(lensFlare);
		lensFlareEffectPoolList.Add(o);
		return o;
	}
}
