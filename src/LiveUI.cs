/*
 * Drives the live-performance HUD: it fades the main UI groups in and out, shows the combo, score
 * and bonus boards, spawns skill boards into free height slots, pools judgement labels and
 * switches fever visuals. Init must run before skill events arrive, because it subscribes the
 * skill handlers and sizes the slot-occupancy array from skillBoardHeight. In viewer mode the
 * visibility calls do nothing, and Init switches off the objects in disableViewerModeObjs.
 * Effects, sounds and lane visuals are handed to singleton managers.
 */
using Skill;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LiveUI : SingletonMonoBehaviour<LiveUI>
{
	/// <summary>
	/// Smallest combo count at which the combo board is shown; below it the board is hidden.
	/// </summary>
	[SerializeField]
	private int showNum;

	[SerializeField]
	private GameObject[] mainUIs;

	[SerializeField]
	private LiveScoreBoard scoreBoard;

	[SerializeField]
	private NumberSprites comboBoard;

	[SerializeField]
	private ApBonusBoard apBonusBoard;

	[SerializeField]
	private ScoreBonusBoard scoreBonusBoard;

	[SerializeField]
	private LiveFanserBonusBoard fanserBonusBoard;

	[SerializeField]
	private Animator comboAnime;

	[SerializeField]
	private GetScoreLabel getScoreLabel;

	[SerializeField]
	private Transform effectTarget;

	[SerializeField]
	private Transform evaluateTarget;

	/// <summary>
	/// Indexed by evaluate type value minus one, so type 1 maps to slot 0; seven entries are
	/// allocated.
	/// </summary>
	[SerializeField]
	private Sprite[] evaluateObjectSprite = new Sprite[7];

	[SerializeField]
	private Transform skillBoardTarget;

	[SerializeField]
	private SkillBoard[] skillBoards;

	/// <summary>
	/// Local Y position for each skill-board slot; its length also sets how many skill boards can
	/// be on screen at once.
	/// </summary>
	[SerializeField]
	private float[] skillBoardHeight;

	[SerializeField]
	private GameObject[] disableViewerModeObjs;

	[SerializeField]
	private EvaluateObject baseEvaluateObj;

	/// <summary>
	/// Pool of judgement labels; an inactive object counts as free.
	/// </summary>
	private List<EvaluateObject> evaluateObjectList = new List<EvaluateObject>();

	/// <summary>
	/// True where the matching skillBoardHeight slot holds a playing skill board.
	/// </summary>
	private bool[] skillBoardContainer;

	private ParticleSortingLayer reelEffect;

	/// <summary>
	/// Filled with character id, genre and a random variant, each padded to two digits, e.g. 3, 1,
	/// 4 gives vo_skill_03_01_04.
	/// </summary>
	private readonly string skillVoiceNameFormat = "vo_skill_{0:D2}_{1:D2}_{2:D2}";

	private readonly int skillVoiceNum = 4;

	/// <summary>
	/// Cached character id for voices; -1 means not yet resolved.
	/// </summary>
	private int charaId = -1;

	private void Start()
	{
		SetVisible(false, 0f);
	}

	public void Init()
	{
		scoreBoard.Init();
		EventRegister.TriggerEffectEvent += OnSkillTrigger;
		EventRegister.FireEffectEvent += OnSkillFire;
		skillBoardContainer = new bool[skillBoardHeight.Length];
		if (LiveMain.IsViewerMode)
		{
			foreach (GameObject obj in disableViewerModeObjs)
			{
				obj.SetActive(false);
			}
		}
		// Pre-creates five inactive judgement labels; TakeObjectFromEvaluateObjectList grows the
		// pool when all are in use.
		for (int j = 0; j < 5; j++)
		{
			EvaluateObject evaluateObject = Object.Instantiate(baseEvaluateObj);
			evaluateObject.gameObject.SetActive(false);
			evaluateObjectList.Add(evaluateObject);
		}
	}

	public void OnSkillTrigger(SkillData skillData, bool isFire)
	{
		// Resolved once: the oshimen unit's chara type when a LiveUnit and oshimen unit exist,
		// otherwise the saved user's oshimen type.
		if (charaId == -1)
		{
			charaId = ((SingletonMonoBehaviour<LiveUnit>.Instance == null || LiveUnit.OshimenUnit == null) ? SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode() : LiveUnit.OshimenUnit.CharaType.GetHashCode());
		}
		// Integer Random.Range excludes its upper bound, so the variant runs from 1 to
		// skillVoiceNum, i.e. 1 to 4.
		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(skillVoiceNameFormat, charaId, LivePlayData.SaveData.Genre, Random.Range(1, 1 + skillVoiceNum)));
	}

	public void OnSkillFire(SkillData skillData, bool isVoice = true)
	{
		// Effect type values start at 1, so value 1 uses skillBoards[0]; out-of-range types show
		// no board.
		int boardIndex = skillData.MasterData.EffectType.GetHashCode() - 1;
		if (boardIndex < 0 || boardIndex >= skillBoards.Length)
		{
			return;
		}
		// Claims the first free slot; if every slot is busy, num stays -1 and no board is spawned.
		int num = -1;
		for (int i = 0; i < skillBoardContainer.Length; i++)
		{
			if (!skillBoardContainer[i])
			{
				num = i;
				skillBoardContainer[i] = true;
				break;
			}
		}
		if (0 <= num)
		{
			SkillBoard skillBoard = Object.Instantiate(skillBoards[boardIndex]);
			skillBoard.transform.SetParent(skillBoardTarget);
			skillBoard.transform.localPosition = new Vector3(0f, skillBoardHeight[num], 0f);
			// The board hands its slot index back when done, freeing the slot for the next skill.
			skillBoard.Play(num, skillData, delegate(int idx)
			{
				skillBoardContainer[idx] = false;
			});
		}
	}

	public void SetVisible(bool isActive, float actionTime)
	{
		// Touch input is switched on or off together with the HUD fade.
		if (!LiveMain.IsViewerMode)
		{
			SingletonMonoBehaviour<RhythmManager>.Instance.SetTouchActive(isActive);
			if (isActive)
			{
				StartCoroutine(ShowUIs(mainUIs, actionTime));
				SingletonMonoBehaviour<RhythmManager>.Instance.Show();
			}
			else
			{
				StartCoroutine(HideUIs(mainUIs, actionTime));
				SingletonMonoBehaviour<RhythmManager>.Instance.Hide();
			}
		}
	}

	private IEnumerator ShowUIs(GameObject[] targetUIs, float actionTime)
	{
		if (!LiveMain.IsViewerMode)
		{
			foreach (GameObject obj in targetUIs)
			{
				// Objects are activated before collecting CanvasGroups because
				// GetComponentsInChildren skips inactive objects by default.
				obj.SetActive(true);
			}
			List<CanvasGroup> uis = GetComponents<CanvasGroup>(targetUIs);
			// Without any CanvasGroup the objects are only activated and their animators stay as
			// they were.
			if (uis.Count == 0)
			{
				yield break;
			}
			float time = 0f;
			if (0f < actionTime)
			{
				// Alpha follows time/actionTime, e.g. 0.25s into a 0.5s fade gives 0.5; the loop
				// can end below 1, so alpha is forced to 1 afterwards.
				while (time < actionTime)
				{
					foreach (CanvasGroup ui in uis)
					{
						ui.alpha = Mathf.Lerp(0f, 1f, time / actionTime);
					}
					yield return null;
					time += Time.deltaTime;
				}
				foreach (CanvasGroup ui2 in uis)
				{
					ui2.alpha = 1f;
				}
				foreach (GameObject obj2 in targetUIs)
				{
					Animator[] animes = obj2.GetComponentsInChildren<Animator>();
					foreach (Animator anime in animes)
					{
						anime.enabled = true;
					}
				}
				yield break;
			}
			// With zero or negative actionTime the UI appears at once.
			foreach (CanvasGroup ui3 in uis)
			{
				ui3.alpha = 1f;
			}
			foreach (GameObject obj3 in targetUIs)
			{
				Animator[] animes2 = obj3.GetComponentsInChildren<Animator>();
				foreach (Animator anime2 in animes2)
				{
					anime2.enabled = true;
				}
			}
		}
	}

	private IEnumerator HideUIs(GameObject[] targetUIs, float actionTime)
	{
		if (!LiveMain.IsViewerMode)
		{
			foreach (GameObject obj in targetUIs)
			{
				// Animators are turned off before fading and turned back on only by ShowUIs.
				Animator[] animes = obj.GetComponentsInChildren<Animator>();
				foreach (Animator anime in animes)
				{
					anime.enabled = false;
				}
			}
			List<CanvasGroup> uis = GetComponents<CanvasGroup>(targetUIs);
			if (uis.Count == 0)
			{
				yield break;
			}
			float time = 0f;
			if (actionTime > 0f)
			{
				while (time < actionTime)
				{
					foreach (CanvasGroup ui in uis)
					{
						ui.alpha = Mathf.Lerp(1f, 0f, time / actionTime);
					}
					yield return null;
					time += Time.deltaTime;
				}
				foreach (CanvasGroup ui2 in uis)
				{
					ui2.alpha = 0f;
				}
				foreach (GameObject obj2 in targetUIs)
				{
					obj2.SetActive(false);
				}
				yield break;
			}
			foreach (CanvasGroup ui3 in uis)
			{
				ui3.alpha = 0f;
			}
			foreach (GameObject obj3 in targetUIs)
			{
				obj3.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Gathers every T on each object and its active children into one flat list.
	/// </summary>
	private List<T> GetComponents<T>(GameObject[] gos) where T : Component
	{
		List<T> list = new List<T>();
		foreach (GameObject gameObject in gos)
		{
			T[] componentsInChildren = gameObject.GetComponentsInChildren<T>();
			foreach (T val in componentsInChildren)
			{
				list.Add(val);
			}
		}
		return list;
	}

	public void PlayRhythmEffect(ParticleSortingLayer effect)
	{
		if (effect != null)
		{
			SingletonMonoBehaviour<LiveEffect2D>.Instance.Play(effect, effectTarget.position);
		}
	}

	public void PlayRhythmEffect(TouchEffectType effectType)
	{
		if (effectType != TouchEffectType.None)
		{
			SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayTouchEffect(effectType, effectTarget.position);
		}
	}

	public void PlayReelEffect()
	{
		// Only one reel effect runs at a time; repeat calls do nothing until StopReelEffect clears
		// it.
		if (reelEffect == null)
		{
			reelEffect = SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayReel(LiveData.FeverType, effectTarget.position);
		}
	}

	public void StopReelEffect()
	{
		if (reelEffect != null)
		{
			reelEffect.Stop();
			reelEffect = null;
		}
	}

	public void PlayEvaluateLabel(RhythmEvaluateType evaluateType, float minAngle, float maxAngle)
	{
		Sprite evaluateSprite = TakeEvaluateSprite(evaluateType);
		// Each call reuses a hidden pooled label when one exists.
		EvaluateObject evaluateObject = TakeObjectFromEvaluateObjectList();
		evaluateObject.transform.SetParent(evaluateTarget);
		evaluateObject.Init(evaluateSprite, minAngle, maxAngle);
	}

	public void PlayScoreLabel(int point)
	{
	}

	public void PlayBonusScore(int score)
	{
		scoreBonusBoard.Play(score);
	}

	public void PlayBonusAp(int beforeAp, int addAp = 0)
	{
		apBonusBoard.Play(beforeAp, addAp);
	}

	public void PlayFanserBonus(int bonusId)
	{
		fanserBonusBoard.Play(bonusId);
	}

	public void UpdateScoreLabel()
	{
		scoreBoard.UpdateScore(LiveData.Score);
	}

	public void UpFever()
	{
		// Each fever level stops the previous level's animation before starting its own; FeverA
		// sets tap effect 0, FeverB and FeverC set 1.
		switch (LiveData.FeverType)
		{
		case Live.FeverType.FeverA:
			SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayFeverAnime(Live.FeverType.FeverA);
			SingletonMonoBehaviour<TapEffectManager>.Instance.EffectId = 0;
			break;
		case Live.FeverType.FeverB:
			SingletonMonoBehaviour<LiveEffect2D>.Instance.StopFeverAnime(Live.FeverType.FeverA);
			SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayFeverAnime(Live.FeverType.FeverB);
			SingletonMonoBehaviour<TapEffectManager>.Instance.EffectId = 1;
			break;
		case Live.FeverType.FeverC:
			SingletonMonoBehaviour<LiveEffect2D>.Instance.StopFeverAnime(Live.FeverType.FeverB);
			SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayFeverAnime(Live.FeverType.FeverC);
			SingletonMonoBehaviour<TapEffectManager>.Instance.EffectId = 1;
			break;
		}
		SingletonMonoBehaviour<RhythmManager>.Instance.SetLaneTexture(LiveData.FeverType);
	}

	public void ResetFever()
	{
		// Stops only the current level's animation, then returns lanes and tap effect to their
		// normal settings.
		switch (LiveData.FeverType)
		{
		case Live.FeverType.FeverA:
			SingletonMonoBehaviour<LiveEffect2D>.Instance.StopFeverAnime(Live.FeverType.FeverA);
			break;
		case Live.FeverType.FeverB:
			SingletonMonoBehaviour<LiveEffect2D>.Instance.StopFeverAnime(Live.FeverType.FeverB);
			break;
		case Live.FeverType.FeverC:
			SingletonMonoBehaviour<LiveEffect2D>.Instance.StopFeverAnime(Live.FeverType.FeverC);
			break;
		}
		SingletonMonoBehaviour<RhythmManager>.Instance.SetLaneTexture(Live.FeverType.Normal);
		SingletonMonoBehaviour<TapEffectManager>.Instance.EffectId = 0;
	}

	public void UpdateComboBoard(int combo)
	{
		// E.g. with showNum 10, a combo of 9 hides the board, while 10 shows it and restarts the
		// Action clip.
		if (showNum <= combo)
		{
			comboBoard.gameObject.SetActive(true);
			comboBoard.SetScore(combo);
			comboAnime.Play("Action", 0, 0f);
		}
		else
		{
			comboBoard.gameObject.SetActive(false);
		}
	}

	private EvaluateObject TakeObjectFromEvaluateObjectList()
	{
		for (int i = 0; i < evaluateObjectList.Count; i++)
		{
			// A label is treated as free once it has been deactivated.
			if (!evaluateObjectList[i].gameObject.activeSelf)
			{
				evaluateObjectList[i].gameObject.SetActive(true);
				return evaluateObjectList[i];
			}
		}
		EvaluateObject evaluateObject = Object.Instantiate(baseEvaluateObj);
		evaluateObject.gameObject.SetActive(true);
		evaluateObjectList.Add(evaluateObject);
		return evaluateObject;
	}

	private Sprite TakeEvaluateSprite(RhythmEvaluateType evaluateType)
	{
		// Expects type values from 1 up to the array length; value 1 maps to index 0.
		return evaluateObjectSprite[evaluateType.GetHashCode() - 1];
	}
}
