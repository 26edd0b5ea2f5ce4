/*
 * Runs the live rhythm game. Each frame it spawns notes from the current rhythm script once the
 * BGM time reaches a note's start time minus the travel time, and updates them. It judges touch
 * presses, drags and releases against the nearest note on the same checker side. Init must run
 * before play: it clears earlier notes and counters, rebuilds the evaluation tables from the score
 * config, wires the touch callbacks and starts the lane scroll. Every judgement comes from
 * GetEvaluateType or GetMissType, where skill events may change the result. PlayEvaluateEffect
 * then updates the counts, combo, label and score.
 */
using Live;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// リズム管理.
/// </summary>
public class RhythmManager : SingletonMonoBehaviour<RhythmManager>
{
	/// <summary>
	/// 履歴データ
	/// </summary>
	public struct HistoryData
	{
		public RhythmType rhythmType;
		public CheckerType checkerType;
		public float checkTime;

		/// <summary>
		/// checkTime is stamped with the current final BGM time, and checkerId is cast straight to
		/// CheckerType, so touch ids must match the enum values.
		/// </summary>
		public HistoryData(RhythmType rhythmType, int checkerId)
		{
			this.rhythmType = rhythmType;
			this.checkerType = (CheckerType)checkerId;
			checkTime = SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime;
		}
	}

	/// <summary>
	/// パスデータ.
	/// </summary>
	[System.Serializable]
	public struct PathData
	{
		public Transform lane;
		public float radius;
		public float startAngle;
		public float endAngle;
		public CheckerType checkerType;
		/// <summary>
		/// CreateNote overwrites this and both miss times on its own copy, using the script move
		/// time and maxEvaluateTime, so the values set here are replaced for spawned notes.
		/// </summary>
		public float moveTime;
		public float fastMissTime;
		public float lateMissTime;
	}

	/// <summary>
	/// ノーツボード情報（ノビータを除く）
	/// </summary>
	public enum PathType
	{
		/// <summary>
		/// These values index pathDatas directly, so the array must be ordered the same way.
		/// </summary>
		LeftMiddle = 0,
		RightMiddle = 1,
		LeftTop = 2,
		RightTop = 3,
		LeftBottom = 4,
		RightBottom = 5,
	}

	/// <summary>
	/// オフセットフロート値.
	/// </summary>
	private const string offSetFloat = "_OffsetX";
	/// <summary>
	/// アニメーション名（表示）.
	/// </summary>
	private const string animeStateShow = "Show";
	/// <summary>
	/// アニメーション名（非表示）.
	/// </summary>
	private const string animeStateHide = "Hide";

	/// <summary>
	/// タッチ.
	/// </summary>
	[SerializeField]
	private LiveTouch[] touches;
	/// <summary>
	/// パス.
	/// </summary>
	[SerializeField]
	private PathData[] pathDatas;
	/// <summary>
	/// カメラ.
	/// </summary>
	[SerializeField]
	private Camera rhythmCamera;
	/// <summary>
	/// 最大評価時間.
	/// </summary>
	[SerializeField]
	private float maxEvaluateTime;
	/// <summary>
	/// カメラアニメーション.
	/// </summary>
	[SerializeField]
	private Animator cameraAnimator;
	/// <summary>
	/// タップノーツ.
	/// </summary>
	[SerializeField]
	private NoteBase tapNote;
	/// <summary>
	/// フリックノーツ.
	/// </summary>
	[SerializeField]
	private NoteBase flickNote;
	/// <summary>
	/// 長押しノーツ.
	/// </summary>
	[SerializeField]
	private NoteBase longTapNote;
	/// <summary>
	/// 長押しノーツ(終端).
	/// </summary>
	[SerializeField]
	private NoteBase longTapEndNote;
	/// <summary>
	/// レーンマテリアル.
	/// </summary>
	[SerializeField]
	private Material laneMaterial;
	/// <summary>
	/// レーンレンダラ.
	/// </summary>
	[SerializeField]
	private MeshRenderer[] laneRenderers;
	/// <summary>
	/// レーンテクスチャ.
	/// </summary>
	[SerializeField]
	private Texture2D[] laneTextures;
	/// <summary>
	/// レーン稼働速度.
	/// </summary>
	[SerializeField]
	private float laneTrackSpeed;
	/// <summary>
	/// レーン稼働待機時間.
	/// </summary>
	[SerializeField]
	private float laneTrackWaitSeconds;
	/// <summary>
	/// 記録用リズムビジュアルファイル.
	/// </summary>
	[SerializeField]
	private RhythmScript recordScript;
	/// <summary>
	/// ガイドタップ.
	/// </summary>
	[SerializeField]
	private LiveTapGuide tapGuide;
	/// <summary>
	/// ガイドタップディレイ時間.
	/// </summary>
	[SerializeField]
	private float tapGuideDelayTime;

	/// <summary>
	/// 出現タイミング.
	/// </summary>
	private float moveTime;
	/// <summary>
	/// プレイ判定フラグ.
	/// </summary>
	private bool isPlaying;
	/// <summary>
	/// 現在のデータインデックス.
	/// </summary>
	private int curIndex;

	/// <summary>
	/// 記録用判定データ.
	/// </summary>
	[SerializeField]
	private List<RhythmData> saveDatas = new List<RhythmData>();
	/// <summary>
	/// 履歴データ.
	/// </summary>
	private List<HistoryData> historyDatas = new List<HistoryData>();
	/// <summary>
	/// 現在タップ中のロングノーツ.
	/// </summary>
	private Dictionary<CheckerType, NoteBase> longTapDatas = new Dictionary<CheckerType, NoteBase>();
	/// <summary>
	/// フリック許可フラグ.
	/// </summary>
	private Dictionary<CheckerType, bool> isValidFlicks = new Dictionary<CheckerType, bool>();
	/// <summary>
	/// 存在するノーツ.
	/// </summary>
	private List<NoteBase> objs = new List<NoteBase>();
	/// <summary>
	/// Livesカメラが表示かどうか.
	/// </summary>
	bool isShow = false;

	/// <summary>
	/// 判定タイプ別カウントDictionary.
	/// </summary>
	public Dictionary<RhythmEvaluateType, int> EvaluateTypes { get; private set; }
	/// <summary>
	/// トータル判定数.
	/// </summary>
	public int TotalEvaluateNum { get; private set; }

	/// <summary>
	/// 判定タイプ表示順.
	/// </summary>
	List<RhythmEvaluateType> EvaluateOrderList { get; set; }
	/// <summary>
	/// 判定リスト.
	/// </summary>
	Dictionary<RhythmEvaluateType, EvaluateData> EvaluateDatas { get; set; }

	/// <summary>
	/// リズムカメラ.
	/// </summary>
	public Camera RhythmCamera
	{
		get
		{
			return rhythmCamera;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Each note source is prepared with a count under this transform. Notes are later taken
		// with GetPrefab and unloaded in OnDestroy.
		tapNote.Load(this.transform, 16, false);
		longTapNote.Load(this.transform, 6, false);
		flickNote.Load(this.transform, 10, false);
		longTapEndNote.Load(this.transform, 6, false);

		this.EvaluateTypes = new Dictionary<RhythmEvaluateType, int>();
		this.EvaluateOrderList = new List<RhythmEvaluateType>();
		this.EvaluateDatas = new Dictionary<RhythmEvaluateType, EvaluateData>();

		// Flicks start allowed on both sides. A judged flick disables its side until the next
		// press on that side enables it again, so one drag scores at most one flick.
		this.isValidFlicks.Add(CheckerType.Left, true);
		this.isValidFlicks.Add(CheckerType.Right, true);

		// A runtime copy of the material is shared by all lane renderers, so texture and offset
		// changes affect these lanes only and leave the material asset unchanged.
		this.laneMaterial = GameObject.Instantiate(this.laneMaterial) as Material;
		foreach (var laneRenderer in this.laneRenderers)
		{
			laneRenderer.sharedMaterial = this.laneMaterial;
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// Nothing runs until Init sets isPlaying. Viewer mode skips note spawning and judging
		// entirely.
		if(!this.isPlaying || LiveMain.IsViewerMode)
		{
			//視聴モードの場合はリズムゲームしない
			return;
		}

		// Skill timers advance only while the rhythm camera is shown and the game is not paused.
		// Note spawning below continues either way.
		if (this.isShow && SingletonMonoBehaviour<LivePause>.Instance.IsPause == false)
		{
			//リズム作成
			Skill.EventRegister.TimerTriggerEvent.Invoke(SingletonMonoBehaviour<LiveSound>.Instance.DeltaTime);

			//リミットタイム関連処理
			Skill.EventRegister.LimitTimeEvent.Invoke(SingletonMonoBehaviour<LiveSound>.Instance.DeltaTime);
		}

		var bgmTime = SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime;
		// Each pass stops at the first note that is not yet due, so rhythmDatas must be sorted by
		// startTime. Example with moveTime 2 and bgmTime 10.5: a note at 12 spawns (10 < 10.5),
		// while one at 12.6 waits. Entries whose side is neither Left nor Right spawn nothing but
		// still advance curIndex.
		while (this.curIndex < LiveData.CurRhythmScript.rhythmDatas.Length)
		{
			var d = LiveData.CurRhythmScript.rhythmDatas[this.curIndex];
			if (d.startTime - this.moveTime < bgmTime)
			{
				switch (d.checkerType)
				{
					case CheckerType.Left: CreateNote(d, CheckerType.Left); break;
					case CheckerType.Right: CreateNote(d, CheckerType.Right); break;
				}

				this.curIndex++;
			}
			else
			{
				break;
			}
		}

		// The reel effect plays while any long note is being held.
		if (0 < this.longTapDatas.Count)
		{
			SingletonMonoBehaviour<LiveUI>.Instance.PlayReelEffect();
		}
		else
		{
			SingletonMonoBehaviour<LiveUI>.Instance.StopReelEffect();
		}

		// The loop walks backwards so a note removed during its update does not cause the next one
		// to be skipped. The guard skips indices that fall past the end if the list shrank during
		// the pass.
		for (int i = this.objs.Count - 1; 0 <= i; i--)
		{
			if(0 < this.objs.Count && i < this.objs.Count)
				this.objs[i].UpdateData();
		}
	}

	/// <summary>
	/// foreach is used here, so LateUpdateData must not add notes to or remove notes from objs.
	/// </summary>
	void LateUpdate()
	{
		foreach (var o in this.objs)
		{
			o.LateUpdateData();
		}
	}

	/// <summary>
	/// Unloads the four note sources loaded in Awake before the base singleton teardown.
	/// </summary>
	protected override void OnDestroy()
	{
		this.tapNote.UnloadAll();
		this.longTapNote.UnloadAll();
		this.flickNote.UnloadAll();
		this.longTapEndNote.UnloadAll();

		base.OnDestroy();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		this.gameObject.SetActive(true);

		//前回までのノーツ表示取得
		if (0 < this.objs.Count)
		{
			// Notes left from the previous play are released before the list is cleared.
			foreach (var o in this.objs)
			{
				o.Release(o);
			}
		}
		this.objs.Clear();
		this.longTapDatas.Clear();
		this.saveDatas.Clear();
		this.historyDatas.Clear();
		this.curIndex = 0;

		//トータル判定数リセット
		this.TotalEvaluateNum = 0;

		//レーンテクスチャ切り替え.
		this.SetLaneTexture(FeverType.Normal);

		//判定タイプリスト作成初期化.
		this.EvaluateTypes.Clear();
		this.EvaluateOrderList.Clear();
		this.EvaluateDatas.Clear();

		//判定タイプリスト作成.適用された楽曲のみ
		foreach (var evaluate in LiveData.ScoreConfig.EvaluateDatas)
		{
			// Add throws if the score config repeats a type. The order list keeps the config
			// order, and GetEvaluateType takes the first type that matches, so that order decides
			// the result.
			this.EvaluateTypes.Add(evaluate.Type, 0);
			this.EvaluateDatas.Add(evaluate.Type, evaluate);
			this.EvaluateOrderList.Add(evaluate.Type);
		}

		// The middle lanes are always shown. CreateNote turns on the top and bottom lanes the
		// first time a note needs them.
		this.pathDatas[(int)PathType.LeftMiddle].lane.gameObject.SetActive(true);
		this.pathDatas[(int)PathType.RightMiddle].lane.gameObject.SetActive(true);

		this.moveTime = LiveData.CurRhythmScript.rhythmMoveTime;

		for (int i = 0; i < this.touches.Length; i++)
		{
			// Each touch receives its array index as its checker id, so the touches must be
			// ordered like CheckerType.
			this.touches[i].Init(i, OnPressEvent, OnDragEvent, OnReleaseEvent);
		}

		//更新開始.
		this.isPlaying = true;
		// The coroutine keeps scrolling the lane texture while isPlaying stays true.
		StartCoroutine(this.ActiveLaneTrack());
	}

	/// <summary>
	/// 記録用再生アニメーション.
	/// </summary>
	public void PlayGuideAnime()
	{
		// Script entries are split by side. For each side, a per-frame subscription shows the
		// guide for the head entry once the BGM time passes startTime minus tapGuideDelayTime,
		// then drops that entry. The subscription ends when the list is empty. Example: delay 0.5
		// and start 3 shows the guide from BGM time 2.5. At most one entry per side is handled
		// each frame.
		var leftScripts = new List<RhythmData>();
		var rightScripts = new List<RhythmData>();

		this.tapGuide.gameObject.SetActive(true);

		//判定毎に配置
		foreach (var script in LiveData.CurRhythmScript.rhythmDatas)
		{
			if (script.checkerType == CheckerType.Left)
			{
				leftScripts.Add(script);
			}
			else if (script.checkerType == CheckerType.Right)
			{
				rightScripts.Add(script);
			}
		}

		//左判定タップガイド
		this.UpdateAsObservable().TakeWhile(_ => 0 < leftScripts.Count).Subscribe(_ =>
		{
			if (leftScripts[0].startTime - tapGuideDelayTime < SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime)
			{
				this.tapGuide.Play(CheckerType.Left, leftScripts[0].type, leftScripts[0].isSameTap);

				if (leftScripts[0].type == RhythmType.LongTap)
				{
					// The entry is captured before RemoveAt so the release subscription keeps it.
					// That subscription fires once, after endTime.
					var script = leftScripts[0];
					this.UpdateAsObservable().Where(__ => script.endTime < SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime).Take(1).Subscribe(__ =>
					{
						this.tapGuide.Release(CheckerType.Left, script.isSameTap);
					});
				}

				leftScripts.RemoveAt(0);
			}
		});

		//右判定タップガイド
		this.UpdateAsObservable().TakeWhile(_ => 0 < rightScripts.Count).Subscribe(_ =>
		{
			if (rightScripts[0].startTime - tapGuideDelayTime < SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime)
			{
				this.tapGuide.Play(CheckerType.Right, rightScripts[0].type, rightScripts[0].isSameTap);

				if (rightScripts[0].type == RhythmType.LongTap)
				{
					var script = rightScripts[0];
					this.UpdateAsObservable().Where(__ => script.endTime < SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime).Take(1).Subscribe(__ =>
					{
						this.tapGuide.Release(CheckerType.Right, script.isSameTap);
					});
				}

				rightScripts.RemoveAt(0);
			}
		});
	}

	/// <summary>
	/// レーンテクスチャの設定(FeverType)
	/// </summary>
	/// <param name="feverType"></param>
	public void SetLaneTexture(FeverType feverType = FeverType.Normal)
	{
		// The fever type value indexes laneTextures, so there must be one texture for each fever
		// type that is used.
		this.laneMaterial.mainTexture = this.laneTextures[(int)feverType];
	}

	/// <summary>
	/// レーン稼働.
	/// </summary>
	/// <returns></returns>
	IEnumerator ActiveLaneTrack()
	{
		// The offset goes from 0 up to just under 1 over laneTrackSpeed seconds of frame time,
		// then waits laneTrackWaitSeconds. Example: with laneTrackSpeed 2, the offset is 0.5 after
		// one second. With laneTrackSpeed 0 the ramp is skipped and the loop only waits.
		while (this.isPlaying)
		{
			for (var time = 0f; time < this.laneTrackSpeed; time += Time.deltaTime)
			{
				this.laneMaterial.SetFloat(offSetFloat, time / this.laneTrackSpeed);
				yield return null;
			}

			yield return new WaitForSeconds(this.laneTrackWaitSeconds);
		}
	}

	/// <summary>
	/// ノーツ生成.
	/// </summary>
	/// <param name="data">ノーツデータ</param>
	/// <param name="checkerType">判定タイプ</param>
	private void CreateNote(RhythmData data, CheckerType checkerType)
	{
		NoteBase n = null;
		//マルチタップの可能性もあり
		switch (data.type)
		{
			case RhythmType.Tap:
				n = this.tapNote;
				break;

			case RhythmType.LongTap:
				n = this.longTapNote;
				break;

			case RhythmType.Flick:
				n = this.flickNote;
				break;
		}

		//トップ、ボトムレーンの表示.
		switch (data.laneType)
		{
			// Top and bottom lanes are enabled in pairs. Only the left lane's state is checked.
			case LaneType.Top:
				if (!this.pathDatas[(int)PathType.LeftTop].lane.gameObject.activeSelf)
				{
					this.pathDatas[(int)PathType.LeftTop].lane.gameObject.SetActive(true);
					this.pathDatas[(int)PathType.RightTop].lane.gameObject.SetActive(true);
				}
				break;

			case LaneType.Bottom:
				if (!this.pathDatas[(int)PathType.LeftBottom].lane.gameObject.activeSelf)
				{
					this.pathDatas[(int)PathType.LeftBottom].lane.gameObject.SetActive(true);
					this.pathDatas[(int)PathType.RightBottom].lane.gameObject.SetActive(true);
				}
				break;
		}

		//ノーツごとに適した座標を取得
		var pathData = GetPathData(checkerType, data.laneType);
		pathData.moveTime = this.moveTime;
		pathData.fastMissTime = this.maxEvaluateTime;
		pathData.lateMissTime = this.maxEvaluateTime;

		//表示
		var noteObj = n.GetPrefab(this.transform.position, Quaternion.identity);

		//ノーツに各種データを与える
		noteObj.Init(data, pathData, this.OnDeleteEvent);
		this.objs.Add(noteObj);

		//ロングノーツは終端ノーツを追加で配置
		if (data.type == RhythmType.LongTap)
		{
			// A long note also gets an end note built from the same data and path. Both are added
			// to objs head first and linked both ways, so removing one side of the pair can remove
			// the other.
			var longNoteEnd = this.longTapEndNote.GetPrefab(this.transform.position, Quaternion.identity);

			longNoteEnd.Init(data, pathData, this.OnDeleteEvent);
			this.objs.Add(longNoteEnd);

			noteObj.LinkNote = longNoteEnd;
			longNoteEnd.LinkNote = noteObj;
		}
	}

	/// <summary>
	/// 移動先情報.
	/// </summary>
	/// <param name="checkerType">変更前の移動先</param>
	/// <param name="laneType">レーンタイプ.ロングノーツのときほぼ使用しない</param>
	/// <returns></returns>
	public PathData GetPathData(CheckerType checkerType, LaneType laneType)
	{
		// Any checker other than Left maps to the right paths. A lane type outside the three cases
		// returns a default PathData with no lane.
		PathData p = new PathData();

		if (checkerType == CheckerType.Left)
		{
			switch (laneType)
			{
				//上判定
				case LaneType.Top:
					p = this.pathDatas[(int)PathType.LeftTop];
					break;

				//下判定
				case LaneType.Bottom:
					p = this.pathDatas[(int)PathType.LeftBottom];
					break;

				case LaneType.Middle:
					p = this.pathDatas[(int)PathType.LeftMiddle];
					break;
			}
		}
		else
		{
			switch (laneType)
			{
				//上判定
				case LaneType.Top:
					p = this.pathDatas[(int)PathType.RightTop];
					break;

				//下判定
				case LaneType.Bottom:
					p = this.pathDatas[(int)PathType.RightBottom];
					break;

				case LaneType.Middle:
					p = this.pathDatas[(int)PathType.RightMiddle];
					break;
			}
		}

		return p;
	}

	/// <summary>
	/// 切り替え表示イベント.
	/// </summary>
	public void Show()
	{
		// Show is ignored in viewer mode. isShow also gates the skill timers in Update.
		if (!isShow&&!LiveMain.IsViewerMode)
		{
			isShow = true;
			cameraAnimator.Play(animeStateShow);
		}
	}

	/// <summary>
	/// 切り替え非表示イベント.
	/// </summary>
	public void Hide()
	{
		if (isShow)
		{
			isShow = false;
			cameraAnimator.Play(animeStateHide);
		}
	}

	/// <summary>
	/// タッチ受付制御.
	/// </summary>
	/// <param name="isActive"></param>
	public void SetTouchActive(bool isActive)
	{
		foreach (var touch in this.touches)
		{
			touch.SetTouchActive(isActive);
		}
	}

	/// <summary>
	/// プレスイベント.
	/// </summary>
	/// <param name="checkerId">判定ID</param>
	/// <returns>ヒットしたら判定タイプを返す</returns>
	private RhythmType OnPressEvent(int checkerId)
	{
		// The type of the nearest note is returned whether or not it was judged. Pressing
		// re-enables flicks on that side. A judged long note is not removed; it stays in
		// longTapDatas until release or flick. Add throws if that side already holds one.
		RhythmType rhythmType = RhythmType.None;

		var results = GetNearlyTapIndex(checkerId);
		this.isValidFlicks[(CheckerType)checkerId] = true;
		if (0 <= results)
		{
			rhythmType = this.objs[results].Data.type;
			if (this.IsValidCheckerType(checkerId, RhythmType.Tap, this.objs[results].Data))
			{
				var evaluate = this.GetEvaluateType(this.objs[results]);
				this.PlayEvaluateEffect(evaluate, this.objs[results].Data);
				SingletonMonoBehaviour<LiveUI>.Instance.PlayRhythmEffect(evaluate.TapEffectType);

				this.objs[results].PlaySound(evaluate);

				if (rhythmType != RhythmType.LongTap)
					this.RemoveNote(results);
				else
				{
					(this.objs[results] as LongTapNote).Impact();
					this.longTapDatas.Add(this.objs[results].Data.checkerType, this.objs[results]);
				}
			}
			else
			{
				this.historyDatas.Add(new HistoryData(RhythmType.Tap, checkerId));
			}
		}

		return rhythmType;
	}

	/// <summary>
	/// ドラッグイベント.
	/// </summary>
	/// <param name="checkerId">判定ID</param>
	/// <param name="flickTypes">判定が始まった時のドラッグ方向</param>
	private void OnDragEvent(int checkerId, FlickType[] flickTypes)
	{
		// Only drags reported with exactly two directions are judged.
		if (flickTypes.Length == 2)
		{
			//ドラッグ判定
			if (this.isValidFlicks[(CheckerType)checkerId])
			{
				var results = this.GetNearlyFlickIndex(checkerId, flickTypes);
				if (0 <= results)
				{
					var note = this.objs[results];

					if (this.IsValidCheckerType(checkerId, RhythmType.Flick, note.Data))
					{
						var evaluate = this.GetEvaluateType(note);
						this.PlayEvaluateEffect(evaluate, note.Data);
						SingletonMonoBehaviour<LiveUI>.Instance.PlayRhythmEffect(evaluate.FlickEffectType);

						note.PlaySound(evaluate);

						// A long note judged by flick also removes its linked end note and clears
						// the held entry for that side.
						if (note.Data.type == RhythmType.LongTap)
						{
							//LongTapならLinkNoteを削除
							if (note.LinkNote != null)
							{
								this.RemoveNote(note.LinkNote);
							}
							this.longTapDatas.Remove(note.Data.checkerType);
						}

						this.RemoveNote(note);
						this.isValidFlicks[(CheckerType)checkerId] = false;
					}
					else
					{
						this.historyDatas.Add(new HistoryData(RhythmType.Flick, checkerId));
					}
				}
			}
		}
	}

	/// <summary>
	/// リリースイベント.
	/// </summary>
	/// <param name="checkerId">判定ID</param>
	private void OnReleaseEvent(int checkerId)
	{
		//ロングノーツリリース
		var results = GetNearlyReleaseIndex(checkerId);
		// A note in its release window is judged normally. Otherwise, letting go while a long note
		// is held counts as Miss and removes both of its parts.
		if (0 <= results)
		{
			var note = this.objs[results];

			if (this.IsValidCheckerType(checkerId, RhythmType.LongTap, note.Data))
			{
				var evaluate = this.GetEvaluateType(note);
				this.PlayEvaluateEffect(evaluate, note.Data);
				SingletonMonoBehaviour<LiveUI>.Instance.PlayRhythmEffect(evaluate.TapEffectType);

				note.PlaySound(evaluate);

				//LongTapならLinkNoteを削除
				if (note.LinkNote != null)
				{
					this.RemoveNote(note.LinkNote);
				}
				this.longTapDatas.Remove(note.Data.checkerType);
				this.RemoveNote(note);
			}
			else
			{
				this.historyDatas.Add(new HistoryData(RhythmType.LongTap, checkerId));
			}
		}
		else if (this.longTapDatas.ContainsKey((CheckerType)checkerId))
		{
			NoteBase note = this.longTapDatas[(CheckerType)checkerId];
			EvaluateData evaluateData = this.GetMissType();
			this.PlayEvaluateEffect(evaluateData, note.Data);

			//LongTapならLinkNoteを削除
			if (note.LinkNote != null)
			{
				this.RemoveNote(note.LinkNote);
			}
			this.RemoveNote(note);
			this.longTapDatas.Remove((CheckerType)checkerId);
		}
	}

	/// <summary>
	/// ノーツ削除イベント.
	/// </summary>
	/// <param name="note">削除のノーツ</param>
	private void OnDeleteEvent(NoteBase note)
	{
		// The Contains check turns repeat callbacks for a note that was already removed into
		// no-ops. When a long head expires while its end note is still linked, Miss is counted
		// twice: once for the head and once for the end.
		if (this.objs.Contains(note))
		{
			//エフェクトとか音ならしとく.
			var evaluate = this.GetMissType();
			this.PlayEvaluateEffect(evaluate, note.Data);

			note.PlaySound(evaluate);

			//LongTapならLinkNoteを削除
			if (note.Data.type == RhythmType.LongTap && note.LinkNote != null)
			{
				//初回実行の判定が終点だった時は判定分のスコアを加算する.
				if (note.LinkNote.GetType() == typeof(LongTapEndNote))
				{
					this.PlayEvaluateEffect(evaluate, note.LinkNote.Data);
				}

				this.RemoveNote(note.LinkNote);
			}

			this.longTapDatas.Remove(note.Data.checkerType);
			this.RemoveNote(note);
		}
	}

	/// <summary>
	/// 記録中のリアルタイム判定位置のプレートを探して返す
	/// </summary>
	/// <param name="checkerId"></param>
	/// <returns>記録中のアクション開始直前ノーツ</returns>
	public int GetNearlyTapIndex(int checkerId)
	{
		// Scans this side's notes in spawn order. The first active note that accepts a tap wins.
		// An active flick note that rejects the tap ends the search. Inactive long notes, such as
		// held heads, are skipped. Any other inactive note stops the search. Returns -1 when
		// nothing matches.
		var result = -1;

		for (var i = 0; i < this.objs.Count; i++)
		{
			if (this.objs[i].IsValidCheckerType((CheckerType)checkerId))
			{
				if (this.objs[i].IsAction)
				{
					//タップ判定
					if (this.objs[i].IsValidTap((CheckerType)checkerId))
					{
						result = i;
						break;
					}
					else if (this.objs[i].Data.type == RhythmType.Flick)
					{
						//フリックノーツならタップは許可しない
						break;
					}
				}
				else
				{
					//ロングノーツのタップ
					if (this.objs[i].Data.type == RhythmType.LongTap)
					{
						//何もしない
					}
					else
					{
						break;
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 記録中のリアルタイム判定位置のプレートを探して返す
	/// </summary>
	/// <param name="checkerId"></param>
	/// <returns>記録中のアクション開始直前ノーツ</returns>
	public int GetNearlyFlickIndex(int checkerId, FlickType[] flickTypes)
	{
		// Only the first active note on the side is considered. Its index is returned only if it
		// accepts the drag directions; otherwise -1.
		var result = -1;

		for (var i = 0; i < this.objs.Count; i++)
		{
			if (this.objs[i].IsValidCheckerType((CheckerType)checkerId))
			{
				if (this.objs[i].IsAction)
				{
					//フリック判定
					if (this.objs[i].IsValidFlick((CheckerType)checkerId, flickTypes))
					{
						result = i;
					}

					break;
				}
				else
				{
					if (this.objs[i].Data.type == RhythmType.LongTap)
					{
						//何もしない
					}
					else
					{
						break;
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 記録中のリアルタイム判定位置のプレートを探して返す
	/// </summary>
	/// <param name="checkerId"></param>
	/// <returns>記録中のアクション終了ノーツ（ロングタップなど）</returns>
	public int GetNearlyReleaseIndex(int checkerId)
	{
		// The first active note decides the result. An inactive note stops the search unless its
		// exact type is LongTapNote.
		var result = -1;
		for (var i = 0; i < this.objs.Count; i++)
		{
			if (this.objs[i].IsValidCheckerType((CheckerType)checkerId))
			{
				if (this.objs[i].IsAction)
				{
					//ロングタップリリース判定
					if (this.objs[i].IsValidRelease((CheckerType)checkerId))
					{
						result = i;
					}

					break;
				}
				else
				{
					//ロングタップの終端ノーツに当たっていて
					//限界値を過ぎていなかったらbreak
					if (this.objs[i].GetType() != typeof(LongTapNote))
					{
						break;
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 判定をNiceにできるか(どの判定もしていないNote用に用意)
	/// </summary>
	/// <returns></returns>
	public EvaluateData GetMissType()
	{
		// Starts at Miss, lets skills change the type through ref, then reports it. EvaluateDatas
		// must contain the final type, or the lookup throws.
		var type = RhythmEvaluateType.Miss;

		//Skillの公開イベントを呼ぶ
		Skill.EventRegister.ChangeEvaluateEvent.Invoke(ref type);

		//ScoreManagerに判定の発生を通知する
		Skill.EventRegister.EvaluateTriggerEvent.Invoke(type);

		return this.EvaluateDatas[type];
	}

	/// <summary>
	/// 判定取得
	/// </summary>
	/// <param name="note">指定ノーツ</param>
	/// <returns></returns>
	public EvaluateData GetEvaluateType(NoteBase note)
	{
		RhythmEvaluateType type = RhythmEvaluateType.Miss;

		// A Progress of 1 means on time. A late hit is scaled so 0 is exact and 1 is the late miss
		// limit. Example: Progress 1.05 with LateMissRate 1.2 gives 0.25, which picks the first
		// type whose LateRate exceeds 0.25. An early hit works the same way: Progress 0.9 with
		// FastMissRate 0.8 gives 0.5. If no type matches, the result is Miss.
		if (1 < note.Progress)
		{
			//遅め
			var rate = (note.Progress - 1) / (note.LateMissRate - 1);

			foreach (var evaluateType in this.EvaluateOrderList)
			{
				if (rate < this.EvaluateDatas[evaluateType].LateRate)
				{
					type = evaluateType;
					break;
				}
			}
		}
		else
		{
			//早め
			var rate = (1f - note.Progress) / (1f - note.FastMissRate);

			foreach (var evaluateType in this.EvaluateOrderList)
			{
				if (rate < this.EvaluateDatas[evaluateType].FastRate)
				{
					type = evaluateType;
					break;
				}
			}
		}

		//Skillの公開イベントを呼ぶ
		Skill.EventRegister.ChangeEvaluateEvent.Invoke(ref type);

		//ScoreManagerに判定の発生を通知する
		Skill.EventRegister.EvaluateTriggerEvent.Invoke(type);

		return this.EvaluateDatas[type];
	}

	/// <summary>
	/// ノーツ削除イベント.
	/// </summary>
	/// <param name="index">indexのノーツ</param>
	private void RemoveNote(int index)
	{
		RemoveNote(this.objs[index]);
	}

	/// <summary>
	/// note削除イベント.
	/// </summary>
	/// <param name="note">ノーツ</param>
	private void RemoveNote(NoteBase note)
	{
		//ノーツはリストから削除
		this.objs.Remove(note);
		//ノーツはオブジェクトの実態が削除される
		note.Action();
	}

	/// <summary>
	/// 判定ID取得
	/// </summary>
	/// <param name="checkerId">判定ID</param>
	/// <param name="type">取得したい判定タイプ</param>
	/// <param name="data">判定データ</param>
	/// <returns>取得できたらtrue</returns>
	private bool IsValidCheckerType(int checkerId, RhythmType type, RhythmData data)
	{
		var ret = false;

		if (checkerId == (int)data.checkerType)
		{
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// 判定時のエフェクト.
	/// </summary>
	/// <param name="evaluate">判定データ</param>
	/// <param name="data">ノーツデータ</param>
	public void PlayEvaluateEffect(EvaluateData evaluate, RhythmData data)
	{
		// The indexer throws if the type is missing from the score config. A combo type adds to
		// the combo and passes whether the hit was Perfect; any other type resets the combo.
		EvaluateTypes[evaluate.Type]++;      //ジャンル判定数加算
		TotalEvaluateNum++;       //判定数加算

		if (evaluate.IsCombo)
		{
			SingletonMonoBehaviour<LiveMain>.Instance.AddCombo(evaluate.Type == RhythmEvaluateType.Perfect);
		}
		else
		{
			//コンボをリセット
			SingletonMonoBehaviour<LiveMain>.Instance.ResetCombo();
		}

		SingletonMonoBehaviour<LiveUI>.Instance.PlayEvaluateLabel(evaluate.Type, evaluate.MinAngle, evaluate.MaxAngle);
		SingletonMonoBehaviour<LiveMain>.Instance.GetNoteScore(evaluate.PointRate);
	}
}
