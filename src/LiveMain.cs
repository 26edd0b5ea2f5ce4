/*
 * Runs one live performance from loading its stage to sending its result. Start calls Initialize
 * only when LiveData.IsSettings is set. Initialize loads the stage scene additively, and Init then
 * sets up the camera, stage, effects, UI and units. LiveSound's init callback leads through
 * OnBindFinished and OnFinishedStartAction to PlayLive. PlayLive arms per-frame observers keyed on
 * LiveSound.Instance.CurLiveTime, which trigger timed UI changes, step through the live script and
 * start the result flow once the total music time has passed. Score, combo and fever state live in
 * LiveData and change through GetScore, GetNoteScore and AddCombo.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using VELBEVEX.Network;
using CRI.Adx2;
using Live;
using CharacterMotions;
using Live.MiniGame;
using Skill;
using MonoBehaviourExtension;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LiveMain : SingletonMonoBehaviour<LiveMain> {
	/// <summary>
	/// The chosen type decides several branches: Character2D shows and hides the 2D event character
	/// and Live2DMonitor, and Movie skips the dream-appeal timers in ViewMode.
	/// </summary>
	public enum LiveType {
		None,
		ThreeD,
		Character2D,
		Movie
	}

	/// <summary>
	/// Static, so it outlasts this object until OnDestroy clears it. When true, skills are not
	/// registered, ViewMode is skipped, and the end of the music goes to ExecViewerResult instead
	/// of sending a result.
	/// </summary>
	public static bool IsViewerMode { get; set; }

	[SerializeField] protected LiveType liveType = LiveType.None; 
	public LiveType PlayLiveType => this.liveType;

	/// <summary>
	/// Both counts run over consecutive hits: ResetCombo zeroes both, and PerfectCount also drops
	/// to 0 on any non-perfect AddCombo.
	/// </summary>
	public int ComboCount { get; private set; }
	public int PerfectCount { get; private set; }
	/// <summary>
	/// Index of the next unplayed entry in LiveData.CurLiveScript.eventDatas; PlayScript moves it
	/// forward and ResumeLiveScript sets it back after a pause.
	/// </summary>
	protected int curLiveIndex;

	[SerializeField] private MiniGameManager miniGameManager;
	protected MiniGameManager MiniGameManager => this.miniGameManager;

	/// <summary>
	/// Gate for SyncMusic; it turns true only once the units are shown in OnFinishedStartAction.
	/// </summary>
	public bool IsDanceMotion { get; set; }


	/// <summary>
	/// Both arguments are zero-padded to two digits, so arguments 3 and 7 give "vo_result_03_07".
	/// </summary>
	readonly string fullComboVoiceNameFormat = "vo_result_{0:D2}_{1:D2}";

	/// <summary>
	/// All of these are seconds, compared against LiveSound.Instance.CurLiveTime by the observers
	/// in ShowTitle and ViewMode.
	/// </summary>
	float defaultFadeTime = 1.0f;
	float titleAppearTime = 1.0f;
	float beforeDreamAppealTime = 0.5f;
	float afterDreamAppealTime = 11.0f;
	float beforeResultTime = 1.5f;

	public GameUnit.Name EventCharaType { get; set; }

	void Start() {
		// The pause button stays hidden until OnFinishedStartAction shows it.
		LivePause.Instance.HidePauseBtn();

		if(LiveData.IsSettings) {
			StartCoroutine(this.Initialize());
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		// Pauses the live when the app is sent to the background, but only while pausing is
		// allowed.
		if(pauseStatus && LivePause.Instance.IsPauseEnabled) {
			LivePause.Instance.OnPauseEvent();
		}
	}

	private IEnumerator Initialize() {
		// Init runs only after the stage scene has finished loading and GameController reports
		// ready.
		yield return StartCoroutine(this.LoadStageScene(LiveData.LiveStageData.StageType.ToString()));
		yield return StartCoroutine(GameController.WaitForReady());

		Menu.NextMenu = MenuType.LiveSelect;

		this.Init();
	}

	protected IEnumerator LoadStageScene(string sceneName) {
		var async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		yield return async;
	}

	public virtual void Init() {
		this.InitCommon();

		//カメラ初期化
		LiveCameraManager.Instance.Init();

		// ステージ初期化
		Stage.LiveStageMain.Instance.Init();

		// エフェクト初期化
		LiveEffect3D.Instance.Init();

		// UI初期化
		LiveUI.Instance.Init();

		// ライブキャラク初期化
		LiveUnit.Instance.CreateUnit();
		// Read after CreateUnit has built the units; ExecResult later uses it to pick the
		// full-combo voice.
		EventCharaType = LiveUnit.EventModel.CharaType;
		// The rest of the start sequence continues only from LiveSound's init callback.
		LiveSound.Instance.Init(() => {
			StartCoroutine(this.OnBindFinished());
		});
	}

	/// <summary>
	/// Resets per-live state; ResetCombo also returns the fever level to Normal through
	/// UpdateCombo.
	/// </summary>
	protected void InitCommon() {
		Input.multiTouchEnabled = true;

		LiveData.IsLiveStart = false;
		this.curLiveIndex = 0;

		this.ResetScore();
		this.ResetCombo();

		this.IsDanceMotion = false;

		LivePause.Instance.Init();

		NwIndicatorAnime.IsAnimation = false;
	}

	protected virtual IEnumerator OnBindFinished() {
		// Viewer mode skips skill registration, but the appeal bonus skill is still applied below.
		if(!IsViewerMode) {
			foreach(SkillMaster skill in LivePlayData.SkillMasterList) {
				SkillManager.Instance.Regist(skill);
			}
		}

		LiveData.ApplyAppealBonusSkill();

		Monitor.Instance.Initialize(6);

		yield return StartCoroutine(this.WaitForLoading());

		LiveData.SetBgmLantecy();

		// The start action's callback waits one frame before OnFinishedStartAction, which destroys
		// the start action object.
		LiveStartAction.Instance.Play(() =>
		{
			this.DelayFrame(1, this.OnFinishedStartAction);
		});
	}

	protected virtual IEnumerator WaitForLoading() {
		// Waits first for sound preparation and then for unit loading, then adds 0.1 seconds.
		while(!LiveSound.Instance.IsFinishPrepPlay) {
			yield return null;
		}

		while(!LiveUnit.IsLoadingFinished) {
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);
	}

	private void OnFinishedStartAction() {
		Destroy(LiveStartAction.Instance.gameObject);

		// ステージ配置
		Stage.LiveStageMain.Instance.Show();

		// キャラアニメを待機ループ状態に
		LiveUnit.Instance.PlayWaitLoop();
		LiveCameraManager.MainLiveCamera.PlayWaitLoop();
		// キャラ表示設定
		foreach(var unit in LiveUnit.Instance.GetUnits) {
			unit.SetCostume();
			unit.Show();
			unit.ShowMike();
			unit.UpdateShadow();
			unit.UpdateLocalBounds();
			unit.SetSpringEnabled(true);
			unit.MyMotionController.PlayFacialMotion(CharacterMotions.Facial.Default, true);
		}

		// The Menu and Preview CPK bindings are released only after every unit has its costume
		// set.
		LoaderManager.UnbindAllCpk(BinderType.Menu);
		LoaderManager.UnbindAllCpk(BinderType.Preview);

		// 音楽スタート
		LiveLightingManager.Instance.StartMusic();

		// 一時停止有効化
		LivePause.Instance.ShowPauseBtn();

		// フェードイン
		ScreenCurtain.Instance.Release(1);
		// Set before PlayLive is scheduled one frame later, so SyncMusic can resume dance motions
		// from here on.
		this.IsDanceMotion = true;

		this.DelayFrame(1, () => {
			StartCoroutine(this.PlayLive());
		});
	}

	private IEnumerator PlayLive() {
		while(!LiveUnit.IsLoadingFinished) {
			yield return null;
		}

		LiveData.IsLiveStart = true;

		// 開始から3秒後にリトライ不可にする
		Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ => LivePlayData.CoundNotRetry()).AddTo(this);

		// The guide animation plays only while the tutorial is not finished.
		if(!Tutorial.TutorialManager.IsEnd) {
			RhythmManager.Instance.PlayGuideAnime();
		}

		LiveUnit.EventModel.SetCustomTrans(Stage.LiveStageMain.Instance.StageModel.FanserCenter);
		LiveUnit.EventModel.SetSpringEnabled(false);

		this.ShowTitle();

		if(!IsViewerMode) {
			this.ViewMode();
		}

		this.EndPlayMusic();
	}

	protected void ShowTitle() {
		// Each observer checks every frame, and Take(1) makes it fire once, on the first frame
		// past its time. With ScreenFadeInTime 2, for example, the curtain fades on the first
		// frame where CurLiveTime exceeds 2.
		this.UpdateAsObservable().Where(_ => LiveData.LiveStageData.ScreenFadeInTime < LiveSound.Instance.CurLiveTime).Take(1).Subscribe(_ => {
			ScreenCurtain.Instance.ChangeCurtain(0, 1f, Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		});

		this.UpdateAsObservable().Where(_ => this.titleAppearTime < LiveSound.Instance.CurLiveTime).Take(1).Subscribe(_ => {
			LiveEffect2D.Instance.PlayTitleAnime();
		});
	}

	protected void EndPlayMusic() {
		//ライブ終了
		this.UpdateAsObservable().Where(_ => LiveData.LiveStageData.TotalMusicTime < LiveSound.Instance.CurLiveTime).Take(1).Subscribe(_ => {
			if(!IsViewerMode) {
				StartCoroutine(this.ExecResult());
			} else {
				StartCoroutine(this.ExecViewerResult());
			}
		});

		// Pumps PlayScript every frame until curLiveIndex reaches the event count, then completes.
		this.UpdateAsObservable().TakeWhile(_ => this.curLiveIndex < LiveData.CurLiveScript.eventDatas.Count).Subscribe(_ => {
			this.PlayScript();
		}, () => {	});
	}

	public virtual void SyncMusic() {
		// Dance and camera motions resume only after the live has actually started dancing.
		if(this.IsDanceMotion) {
			LiveUnit.Instance.ResumeDanceMotion();
			LiveCameraManager.Instance.ResumeMainMotion();
		}
	}

	private void PlayScript() {
		// Fires, in order, every event whose time has been reached, possibly several in one frame,
		// and stops at the first future event. With times 1.0, 1.5 and 3.0, CurLiveTime 2.0 and
		// index 0, the first two fire and the index becomes 2.
		if(this.curLiveIndex < LiveData.CurLiveScript.eventDatas.Count) {
			for(int i = this.curLiveIndex; i < LiveData.CurLiveScript.eventDatas.Count; i++) {
				if(LiveSound.Instance.CurLiveTime < LiveData.CurLiveScript.eventDatas[i].time) {
					break;
				}

				// The elements from GetLiveElements(i) and the event's actionIds are paired by the
				// same index j.
				LiveEventBase[] guideArray = LiveData.GetLiveElements(i);
				for(int j = 0; j < guideArray.Length; j++) {
					int elemId = j;
					this.ActionEvent(LiveData.CurLiveScript.eventDatas[i], guideArray[elemId], 
						LiveData.CurLiveScript.eventDatas[i].actionIds[elemId]);
				}

				this.curLiveIndex++;
			}
		}
	}

	/// <summary>ポーズ解除用。再生すべき位置に移動させる</summary>
	public void ResumeLiveScript() {
		if(LiveData.CurLiveScript != null) {
			// Sets the index one before the first future event, so the last past event fires again
			// on the next PlayScript. With times 0, 2 and 5 and CurLiveTime 3, the index becomes 1
			// and the event at 2 replays. If no event lies ahead, the index is unchanged.
			for(int i = 1; i < LiveData.CurLiveScript.eventDatas.Count; i++) {
				if(LiveSound.Instance.CurLiveTime < LiveData.CurLiveScript.eventDatas[i].time) {
					this.curLiveIndex = i - 1;
					break;
				}
			}
		}
	}

	protected virtual void ActionEvent(LiveEventData eventData, LiveEventBase eventBase, int actionId) {
		// Routes the element, cast with as, to the manager for its event type; other types are
		// ignored.
		switch(eventData.type) {
            case LiveEventType.Stage: {
				Stage.LiveStageMain.Instance.ActionEvent(eventBase as LiveEventStage, actionId);
				break;
			}
            case LiveEventType.Lighting: {
				LiveLightingManager.Instance.ActionEvent(eventBase as LiveEventLighting, actionId);
				break;
			}
            case LiveEventType.Chara: {
				LiveUnit.Instance.ActionEvent(eventBase as LiveEventChara, actionId);
				break;
			}
            case LiveEventType.Sound: {
				LiveSound.Instance.ActionEvent(eventBase as LiveEventSound, actionId);
				break;
			}
            case LiveEventType.CameraWork: {
				LiveCameraManager.Instance.ActionEvent(eventBase as LiveEventCamera, actionId);
				break;
			}
            case LiveEventType.Effect2D: {
				LiveEffect2D.Instance.ActionEvent(eventBase as LiveEventEffect2D, actionId);
				break;
			}
            case LiveEventType.Effect3D: {
				LiveEffect3D.Instance.ActionEvent(eventBase as LiveEventEffect3D, actionId);
				break;
			}
		}
	}

	public IEnumerator ExecResult() {
		LivePause.Instance.HidePauseBtn();
		CriSoundManager.Instance.StopBgm(true);
		LiveEffect2D.Instance.PlayFinishAnime();
		if(this.liveType == LiveType.Character2D)
			this.miniGameManager.ShowEventChracter2d();

		CriSoundManager.Instance.PlayLocal(CRI.Adx2.SoundSe.se_rhythm_finish_01);
		CriSoundManager.Instance.PlayLocal(CRI.Adx2.SoundVoice.vo_finish_002);

		yield return new WaitForSeconds(2);

		// A full perfect takes precedence over a full combo. Either way, the bonus passes by ref
		// through ResultBonusEvent, so handlers can change it before GetScore adds it.
		var isFullCombo = LiveData.IsFullCombo;
		var isFullPerfect = LiveData.IsFullPerfect;

		int bonusScore = 0;
		if(isFullPerfect) {
			bonusScore = LivePlayData.FullPerfectBonusPoint;
			EventRegister.ResultBonusEvent.Invoke(ref bonusScore);
			this.GetScore(bonusScore, true);

			LiveEffect2D.Instance.PlayFullPerfectAnime();
			CriSoundManager.Instance.PlayLocal(CRI.Adx2.SoundVoice.vo_result_006);
			// Unity's integer Random.Range excludes its upper bound, so the second number is 6 or
			// 7.
			CriSoundManager.Instance.PlayLocal(string.Format(this.fullComboVoiceNameFormat, this.EventCharaType.GetHashCode(), UnityEngine.Random.Range(6, 8)));

			yield return new WaitForSeconds(2);
		} else if(isFullCombo) {
			bonusScore = LivePlayData.FullComboBonusPoint;
			EventRegister.ResultBonusEvent.Invoke(ref bonusScore);
			this.GetScore(bonusScore, true);

			LiveEffect2D.Instance.PlayFullComboAnime();
			CriSoundManager.Instance.PlayLocal(string.Format(this.fullComboVoiceNameFormat, this.EventCharaType.GetHashCode(), UnityEngine.Random.Range(6, 8)));

			yield return new WaitForSeconds(2);
		}

		yield return new WaitForSeconds(1.5f);

		// Sent only after every wait above has passed: 2 seconds, plus 2 more on a bonus, then
		// 1.5.
		this.ExecResultApi();
	}

	private void ExecResultApi() {
		// The deck index is sent plus one, and the fanser id is sent as 0 when there is no active
		// fanser. On error, NwErrorProcess.Analyze receives this method as its retry callback. On
		// success, OutParam is stored before the result scene loads.
		NwIndicatorAnime.IsAnimation = true;

		var rate = LivePlayData.SaveData.StaminaRate.ToString();
		var resultData = new NwDataLiveResult(
			LivePlayData.SaveData.MasterId,
			SingletonClass<DeckDataManager>.Instance.SelectIdx + 1,
			LiveData.Score,
			LiveData.MaxCombo,
			LiveData.ActiveFanserData == null ? 0 : LiveData.ActiveFanserData.id,
			LiveData.ResultAt,
			rate
			);
		var resultCmd = new NwCmdLiveResult(resultData);
		NetworkManager.ExecCmd<NwCmdLiveResult>(resultCmd, error => {
			if(error == null) {
				LiveData.ResultData = resultCmd.Data.OutParam;
				if(resultCmd.Data.OutParam.is_transit_review) {
					MenuTop.IsReviewGuide = true;
				}

				StartCoroutine(this.LoadLiveResultScene());
			} else {
				NwErrorProcess.Analyze(error, this.ExecResultApi);
			}
		});
	}

	protected IEnumerator LoadLiveResultScene() {
		// The curtain closes before LiveResultPrep and the scene load. LiveEndProc runs only after
		// LiveResult has loaded additively.
		if(this.liveType == LiveType.Character2D)
			this.miniGameManager.HideEventChracter2d();

		yield return StartCoroutine(ScreenCurtain.Instance.CurtainAnimation(1.0f, Color.white));

		this.LiveResultPrep();

		yield return StartCoroutine(this.LoadStageScene("LiveResult"));

		this.LiveEndProc();

		Input.multiTouchEnabled = false;
	}

	/// <summary>ライブ結果へ遷移する前の処理</summary>
	protected virtual void LiveResultPrep() {
		LiveUnit.EventModel.Show();
		LiveUnit.EventModel.ShowMike();
		LiveUnit.Instance.HideDanceUnits();
	}

	protected virtual void LiveEndProc() {
		// Tears down stage, camera and effects, fades the curtain clear over 0.5 seconds, resets
		// the event model's transform, and plays its end motion with the result camera animation.
		Stage.LiveStageMain.Instance.EndLive();
		LiveCameraManager.Instance.EndLive();

		LiveEffect3D.Instance.EndLive();

		ScreenCurtain.Instance.ChangeCurtain(0.5f, new Color(1.0f, 1.0f, 1.0f, 0.0f));

		LiveUnit.EventModel.SetCustomTrans(Vector3.zero, Vector3.zero);

		LiveLightingManager.Instance.SetFinish();

		Monitor.Release();

		LiveUnit.EventModel.MyMotionController.PlayBodyMotion(Body.EndAction);
		LiveUnit.EventModel.MyMotionController.ResetFacialMotion();
		LiveCameraManager.Instance.PlayOverAnimation(LiveCamera.AnimeType.ResultMotion, null);
	}

	public IEnumerator ExecViewerResult() {
		// The viewer path sends no score: after 2 seconds it fades to black and loads the Menu
		// scene in single mode.
		LivePause.Instance.HidePauseBtn();
		CriSoundManager.Instance.StopBgm(true);

		yield return new WaitForSeconds(2.0f);
		TransitionManager.Instance.FadeOut(0.6f, Color.black, () => SceneManager.LoadScene("Menu"));
	}

	public void GetScore(int addScore, bool isBonus = true) {
		// isBonus picks the bonus popup or the normal score popup; either way the score label is
		// refreshed.
		LiveData.Score += addScore;
		if(!isBonus) {
			LiveUI.Instance.PlayScoreLabel(addScore);
		} else {
			LiveUI.Instance.PlayBonusScore(addScore);
		}

		LiveUI.Instance.UpdateScoreLabel();
	}

	public void GetNoteScore(float noteRate) {
		// Adds the score for one note and shows it as a normal popup.
		var score = this.CalcScore(noteRate);
		LiveData.Score += score;
		LiveUI.Instance.UpdateScoreLabel();
		LiveUI.Instance.PlayScoreLabel(score);
	}

	public int CalcScore(float noteRate) {
		// FeverA, FeverB and FeverC read FeverBonusRates[0], [1] and [2]. For example,
		// AppealScoreRate 1000, noteRate 1.0 and a FeverA rate of 1.2 give 1200 before
		// NoteBonusEvent can change it. Every call also raises NoteTriggerEvent.
		float feverRate = 1.0f;
		switch(LiveData.FeverType) {
			case FeverType.Normal: {
				feverRate = 1.0f;
				break;
			}
			case FeverType.FeverA: {
				feverRate = LiveData.ScoreConfig.FeverBonusRates[0];
				break;
			}
			case FeverType.FeverB: {
				feverRate = LiveData.ScoreConfig.FeverBonusRates[1];
				break;
			}
			case FeverType.FeverC: {
				feverRate = LiveData.ScoreConfig.FeverBonusRates[2];
				break;
			}
		}

		var score = (int)Mathf.Round(LiveData.AppealScoreRate * noteRate * feverRate);
		EventRegister.NoteBonusEvent.Invoke(ref score);
		EventRegister.NoteTriggerEvent.Invoke();

		return score;
	}

	public void ResetScore() {
		LiveData.Score = 0;
		LiveUI.Instance.UpdateScoreLabel();
	}

	public void AddCombo(bool isPerfect = false) {
		this.ComboCount += 1;
		// A non-perfect hit still extends the combo but restarts the perfect streak.
		this.PerfectCount = isPerfect ? this.PerfectCount + 1 : 0;

		this.UpdateCombo();

		// MaxCombo keeps the highest combo of the live, since ComboCount falls to 0 on ResetCombo.
		if(LiveData.MaxCombo < this.ComboCount) {
			LiveData.MaxCombo = this.ComboCount;
		}
	}

	public void ResetCombo() {
		this.ComboCount = 0;
		this.PerfectCount = 0;
		this.UpdateCombo();
	}

	private void UpdateCombo() {
		// Fever rises at most one level per call, and a zero combo drops it to Normal. With
		// FeverCounts 10, 30 and 50, combo 10 reaches FeverA and combo 30 reaches FeverB.
		if(this.ComboCount == 0) {
			LiveUI.Instance.ResetFever();
			LiveData.FeverType = FeverType.Normal;
		} else if(LiveData.FeverType == FeverType.Normal && LiveData.ScoreConfig.FeverCounts[0] <= this.ComboCount) {
			LiveData.FeverType = FeverType.FeverA;
			LiveUI.Instance.UpFever();
		} else if(LiveData.FeverType == FeverType.FeverA && LiveData.ScoreConfig.FeverCounts[1] <= this.ComboCount) {
			LiveData.FeverType = FeverType.FeverB;
			LiveUI.Instance.UpFever();
		} else if(LiveData.FeverType == FeverType.FeverB && LiveData.ScoreConfig.FeverCounts[2] <= this.ComboCount) {
			LiveData.FeverType = FeverType.FeverC;
			LiveUI.Instance.UpFever();
		}

		LiveUI.Instance.UpdateComboBoard(this.ComboCount);
	}

	protected virtual void ViewMode() {
		// Shows the UI at 0.5 seconds. Outside Movie, with DreamAppealTime 60, the UI hides at
		// 59.5, the mini game starts at 60 and the UI returns at 71. In every type, the UI hides
		// 1.5 seconds before TotalMusicTime.
		this.UpdateAsObservable().Where(_ => 0.5f < LiveSound.Instance.CurLiveTime).Take(1).Subscribe(_ => {
			LiveUI.Instance.SetVisible(true, this.defaultFadeTime);
		});

		if(this.liveType != LiveType.Movie) {
			this.UpdateAsObservable().Where(_ => LiveData.LiveStageData.DreamAppealTime - this.beforeDreamAppealTime < LiveSound.Instance.CurLiveTime).
				Take(1).Subscribe(_ => {
				if (this.liveType == LiveType.Character2D && Live2DMonitor.Instance != null) {
					Live2DMonitor.Instance.Hide();
				}
				LiveUI.Instance.SetVisible(false, this.defaultFadeTime);
			});

			this.UpdateAsObservable().Where(_ => LiveData.LiveStageData.DreamAppealTime < LiveSound.Instance.CurLiveTime).
				Take(1).Subscribe(_ => {
				if(this.liveType == LiveType.Character2D) {
					this.miniGameManager.Set2DEvent();
				} else if(this.liveType == LiveType.None || this.liveType == LiveType.ThreeD) {
					this.miniGameManager.SetEvent();
				}
			});

			this.UpdateAsObservable().Where(_ =>
				LiveData.LiveStageData.DreamAppealTime + this.afterDreamAppealTime <
				LiveSound.Instance.CurLiveTime
			).Take(1).Subscribe(_ => {
				if (this.liveType == LiveType.Character2D && Live2DMonitor.Instance != null) {
					Live2DMonitor.Instance.Show();
				}
				LiveUI.Instance.SetVisible(true, this.defaultFadeTime);
			});
		}
		this.UpdateAsObservable().Where(_ => LiveData.LiveStageData.TotalMusicTime - this.beforeResultTime < LiveSound.Instance.CurLiveTime).Take(1).Subscribe(_ => {
			if (this.liveType == LiveType.Character2D && Live2DMonitor.Instance != null) {
				Live2DMonitor.Instance.Hide();
			}
			LiveUI.Instance.SetVisible(false, this.defaultFadeTime);
		});
	}

	protected override void OnDestroy() {
		// Resets static and shared state, releases live data and resources, and unloads unused
		// assets before the base OnDestroy.
		if(TapEffectManager.Instance != null) {
			TapEffectManager.Instance.EffectId = 0;
		}

		NwIndicatorAnime.IsAnimation = true;

		IsViewerMode = false;

		LiveData.ReleaseLiveData();

		ResourceManager.Clear();

		Input.multiTouchEnabled = false;

		Resources.UnloadUnusedAssets();

		base.OnDestroy();
	}
}
