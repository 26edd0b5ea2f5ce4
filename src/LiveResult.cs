/*
 * Drives the live result screen. Awake sends the result camera's render texture to the stage
 * monitor. Start resets playback speed, fills the UI, plays cheers and voices, then runs a chain:
 * gauge fill, score, evaluation counts, target and rank animations, each waiting on the last. The
 * isAllSkip flag is shared by every step. A click sets it, so loops and waits finish at once and
 * the chain reaches its end state, and a later click fades out to the Menu scene.
 */
using System.Collections;
using CRI.Adx2;
using VELBEVEX;
using Live;
using MonoBehaviourExtension;
using Stage;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class LiveResult : SingletonMonoBehaviour<LiveResult>
{
	[SerializeField] private Camera resultCamera = null;
	[SerializeField] private Canvas canvas = null;
	[SerializeField] private Text musicName = null;
	[SerializeField] private Image rankImage = null;
	[SerializeField] private Image defficultImage = null;
	[SerializeField] private float waitForStartAnime = 0;
	[SerializeField] private float evaluateSpaceTime = 0;
	[SerializeField] private float evaluateCountTime = 0;
	[SerializeField] private float waitForEvaluateTime = 0;
	[SerializeField] private float waitForTargetTime = 0;
	[SerializeField] private float waitForRankTime = 0;
	[SerializeField] private Text[] evaluateTexts = null;
	[SerializeField] private string[] clearVoiceNames = null;
	[SerializeField] private string highScoreVoiceName = null;
	[SerializeField] private string[] clearSeNames = null;
	[SerializeField] private string[] clearNarratorNames = null;
	[SerializeField] private ImageValue totalScore = null;
	[SerializeField] private Image[] gradePassEffImage = null;
	[SerializeField] private Sprite[] gradeImageList = null;
	[SerializeField] private Sprite[] difficultImageList = null;
	[SerializeField] private Image newScoreImage = null;
	[SerializeField] private Image newComboImage = null;
	[SerializeField] private Text scoreText = null;
	[SerializeField] private Text comboText = null;
	[SerializeField] private Text clearText = null;
	[SerializeField] private Image scoreGradeImage = null;
	[SerializeField] private Image comboGradeImage = null;
	[SerializeField] private Image clearGradeImage = null;
	[SerializeField] private float scoreSpeed = 0;
	[SerializeField] private Image gauge = null;
	[SerializeField] private Image[] rankLabels = null;
	[SerializeField] private Sprite[] gaugeSprites = null;
	[SerializeField] private GameObject[] ratingObjs = null;
	[SerializeField] private Animator scoreAnime = null;
	[SerializeField] private Animator rankAnime = null;
	[SerializeField] private Animator evaluteAnime = null;
	[SerializeField] private Animator targetAnime = null;

	/// <summary>
	/// The last rank threshold, used as the gauge's full scale and to place the rank labels.
	/// </summary>
	int maxScoreRank = 0;
	bool isAllSkip = false;
	/// <summary>
	/// Rank as its 1-based enum value, used with -1 to index the clear SE, voice and narrator
	/// arrays.
	/// </summary>
	int rankId = 1;

	protected override void Awake()
	{
		base.Awake();
		// 動画設定がフルHDのためそれにあわせる
		canvas.transform.localScale = new Vector3(0.75f, 1, 1);

		if (LiveStageMain.Instance != null)
		{
			LiveStageMain.Instance.StageModel.Monitor.SetTexture(resultCamera.targetTexture);
		}
	}

	private IEnumerator Start()
	{
		// Without a LiveMain, the result sequence never starts.
		if( LiveMain.Instance == null )
		{
			yield break;
		}

		// WaitForSeconds and the deltaTime-driven counters use scaled time, so this makes them run
		// at normal speed.
		Time.timeScale = 1;
		SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateBgmRate(1f);
		InitUI();
		rankId = LiveData.ScoreRank.GetHashCode();

		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cheer_01, false);
		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(clearSeNames[rankId - 1], false);
		int voiceCharaType = GetCharaType();
		// A tie with the stored high score plays the high-score voice, while the NEW badge in
		// InitUI needs a strict excess.
		if (Tutorial.TutorialManager.IsEnd && LiveData.ResultData.result_data.high_score <= LiveData.Score)
		{
			// The voice name is a format template whose {0} receives the character type.
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(highScoreVoiceName, voiceCharaType), false);
		}
		else
		{
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(clearVoiceNames[rankId - 1], voiceCharaType), false);
		}

		yield return new WaitForSeconds(waitForStartAnime);

        StartCoroutine(PlayBoardAnime());

        // Any click during the sequence goes to OnNext, which starts the skip.
        this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(0)).Subscribe(_ => OnNext());
    }

	/// <summary>
	/// Returns 1 unless a character type is found. Inside a LiveUnit it comes from the oshimen
	/// unit, and otherwise from user data in either scene branch.
	/// </summary>
	int GetCharaType()
	{
		int ret = 1;
		if (LiveUnit.Instance != null)
		{
			ret = LiveUnit.OshimenUnit.CharaType.GetHashCode();
		}
		else
		{
			if (SceneManager.GetActiveScene().name == SceneName.Live2D.ToString() ||
				SceneManager.GetActiveScene().name == SceneName.LiveMovie.ToString())
			{
				ret = SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode();
			}
			else
			{
				ret = SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode();
			}
		}

		return ret;
	}

	void InitUI()
	{
		// Each rank is 0 to 4 and picks a sprite from gradeImageList.
		int scoreRank = GetScoreRank(LiveData.Score);
		int comboRank = GetComboRank(LiveData.MaxCombo);
		int clearRank = GetClearRank(LiveData.ResultData.result_data.clear_count);

		musicName.text = LiveData.LiveStageName;
		rankImage.sprite = gradeImageList[scoreRank];
		rankImage.gameObject.SetActive(false);
		scoreGradeImage.sprite = gradeImageList[scoreRank];
		comboGradeImage.sprite = gradeImageList[comboRank];
		clearGradeImage.sprite = gradeImageList[clearRank];
		// LevelType is 1-based, so 1 selects the first difficulty sprite.
		defficultImage.sprite = difficultImageList[LiveData.LevelType.GetHashCode() - 1];
		defficultImage.SetNativeSize();

		NwDataLiveResult.OutParameter.ResultData res = LiveData.ResultData.result_data;
		// Groups thousands, e.g. 1234567 shows "1,234,567" and 0 shows "0".
		scoreText.text = string.Format("{0:#,###0}", LiveData.Score);
		comboText.text = string.Format("{0:#,###0}", LiveData.MaxCombo);
		clearText.text = string.Format("{0:#,###0}", LiveData.ResultData.result_data.clear_count);
		newScoreImage.enabled = res.high_score < LiveData.Score;
		newComboImage.enabled = res.high_combo < LiveData.MaxCombo;
		totalScore.SetValue(0);

		//スライダーとランクの初期設定
		gauge.fillAmount = 0;

		maxScoreRank = LivePlayData.RankScores[LivePlayData.RankScores.Length - 1];
		// The last label's current x sets the gauge width, and every label is placed in
		// proportion. For thresholds {1000, 2000, 4000} and width 400, the labels go to 100, 200
		// and 400. rankLabels needs at least as many entries as RankScores.
		float width = rankLabels[rankLabels.Length - 1].transform.localPosition.x;
		for (int i = 0; i < LivePlayData.RankScores.Length; i++)
		{
			var pos = rankLabels[i].transform.localPosition;
			pos.x = (float)LivePlayData.RankScores[i] / maxScoreRank * width;
			rankLabels[i].transform.localPosition = pos;
		}

	}

	IEnumerator PlayBoardAnime()
	{
		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cardcatch_01, false);

		//獲得スコアに応じて、値をセット
		float scoreRate = Mathf.Min(1, (float)LiveData.Score / maxScoreRank);
		float rate = 0;
		int curRank = 0;

		while (rate < scoreRate && !isAllSkip)
		{
			// rate grows by scoreSpeed per second, so 0.5 fills an empty gauge in 2 seconds, and
			// it never overshoots scoreRate.
			rate = Mathf.Min(scoreRate, rate + scoreSpeed * Time.deltaTime);
			gauge.fillAmount = rate;
			totalScore.SetValue((int)(LiveData.Score * rate));
			// Crossing the next threshold shows that rating object and moves to the next gauge
			// sprite, so gaugeSprites needs one more entry than thresholds crossed.
			if(curRank < rankLabels.Length && (float)LivePlayData.RankScores[curRank] / maxScoreRank < rate)
			{
				ratingObjs[curRank].SetActive(true);
				curRank++;
				gauge.sprite = gaugeSprites[curRank];
			}
			if( isAllSkip )
			{
				break;
			}
			yield return null;
		}

		// Runs after a normal finish or a skip, so both end with the same sprite, fill and score.
		gauge.sprite = gaugeSprites[LiveData.ScoreRank.GetHashCode() - 1];
		gauge.fillAmount = scoreRate;
		totalScore.SetValue(LiveData.Score);

		PlayScoreAnime();
	}

	void PlayScoreAnime()
	{
		PlayAnime(scoreAnime, () =>
		{
			WaitForTimeOrSkip(waitForEvaluateTime, PlayEvaluateAnime);
		});
	}

	void PlayEvaluateAnime()
	{
		PlayAnime(evaluteAnime, () =>
		{
			WaitForTimeOrSkip(waitForTargetTime, PlayTargetAnime);
		});

		// The count-up texts start at once and run beside the evaluate animation.
		PlayEvaluateTexts();

		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_seriescompdeck_01, false);
	}

	void PlayTargetAnime()
	{
		targetAnime.gameObject.SetActive(true);

		PlayAnime(targetAnime, () =>
		{
			WaitForTimeOrSkip(waitForRankTime, PlayRankAnime);
		});
	}

	void PlayRankAnime()
	{
		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_idol_levelup_01, false);
		// Rank D gets no narrator line.
		if (LiveData.ScoreRank != Rank.D)
		{
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(clearNarratorNames[rankId - 1], false);
		}

		rankAnime.gameObject.SetActive(true);

		PlayAnime(rankAnime, () =>
		{
			OnNext();
		});
	}

	void OnNext()
	{
		// Only the first call arms the exit; later clicks and the chain's own call stop here.
		if (isAllSkip)
		{
			return;
		}
		isAllSkip = true;
		// Waiting a frame stops the click that set isAllSkip from also being read as the exit
		// click, because GetMouseButtonDown stays true for that frame.
		this.DelayFrame(1, () =>
		{
			//スマホのタップによるスリープ移行の判定がUpdateなので、UpdateでOnClickイベントを実行するように。
			this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(0)).Take(1).Subscribe(_ => 
			{
				Menu.NextMenu = MenuType.MenuResult;
					//次に綺麗に遷移するために色々した。
					SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.3f, Color.black, () =>
					{
						SceneManager.LoadScene("Menu");
					});
			});
			
		});
	}

	void PlayEvaluateTexts()
	{
		// The order Perfect to Miss matches evaluateTexts by index, so there can be at most seven
		// texts.
		int[] evaluates = {
			LiveData.EvaluateTypes[RhythmEvaluateType.Perfect],
			LiveData.EvaluateTypes[RhythmEvaluateType.Great],
			LiveData.EvaluateTypes[RhythmEvaluateType.Good],
			LiveData.EvaluateTypes[RhythmEvaluateType.Ok],
			LiveData.EvaluateTypes[RhythmEvaluateType.Fast],
			LiveData.EvaluateTypes[RhythmEvaluateType.Late],
            LiveData.EvaluateTypes[RhythmEvaluateType.Miss]
        };

		for (int i = 0; i < evaluateTexts.Length; i++)
		{
			// Each text starts evaluateSpaceTime later than the one before it.
			StartCoroutine(PlayEvaluateText(evaluateTexts[i], evaluates[i], evaluateSpaceTime * i));
		}
	}


	IEnumerator PlayEvaluateText(Text evaluateText, int maxCount, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		float time = 0;
		while (time < evaluateCountTime && !isAllSkip)
		{
			// The count rises linearly. With maxCount 200 and evaluateCountTime 1, the display at
			// 0.5s is "100". D3 pads to three digits, e.g. 7 becomes "007".
			int count = (int)((time / evaluateCountTime) * maxCount);
			evaluateText.text = string.Format("{0:D3}", count);
			time += Time.deltaTime;
			yield return null;
		}
		// Set after the loop so a skip still shows the exact total. The first delay is not cut
		// short by a skip.
		evaluateText.text = string.Format("{0:D3}", maxCount);
	}


	/// <summary>
	/// Counts how many of the first four score targets num reaches. With targets
	/// 1000/2000/3000/4000, 2500 gives 2. The list needs at least four entries.
	/// </summary>
	int GetScoreRank(int num)
	{
		int rank = 0;
		var scoreTarget = LiveData.ResultData.result_data.score_target_list;
		if (scoreTarget[0].score <= num)
		{
			rank++;
		}
		if (scoreTarget[1].score <= num)
		{
			rank++;
		}
		if (scoreTarget[2].score <= num)
		{
			rank++;
		}
		if (scoreTarget[3].score <= num)
		{
			rank++;
		}
		return rank;
	}

	/// <summary>
	/// Same counting as GetScoreRank, against the combo targets.
	/// </summary>
	int GetComboRank(int num)
	{
		int rank = 0;
		var comboTarget = LiveData.ResultData.result_data.combo_target_list;
		if (comboTarget[0].combo <= num)
		{
			rank++;
		}
		if (comboTarget[1].combo <= num)
		{
			rank++;
		}
		if (comboTarget[2].combo <= num)
		{
			rank++;
		}
		if (comboTarget[3].combo <= num)
		{
			rank++;
		}
		return rank;
	}

	/// <summary>
	/// Same counting, against the clear-count targets.
	/// </summary>
	int GetClearRank(int num)
	{
		int rank = 0;
		var clearTarget = LiveData.ResultData.result_data.clear_target_list;
		if (clearTarget[0].clear_count <= num)
		{
			rank++;
		}
		if (clearTarget[1].clear_count <= num)
		{
			rank++;
		}
		if (clearTarget[2].clear_count <= num)
		{
			rank++;
		}
		if (clearTarget[3].clear_count <= num)
		{
			rank++;
		}
		return rank;
	}

	void PlayAnime(Animator anime, System.Action completedEvent)
	{
		anime.Play("Action");
		var trigger = anime.GetBehaviour<ObservableStateMachineTrigger>();
		// Completes once the state passes one full play (normalizedTime > 1) or on the next update
		// after a skip. Take(1) runs the callback once, and AddTo ends the subscription with this
		// object. The Animator needs an ObservableStateMachineTrigger.
		trigger.OnStateUpdateAsObservable()
			.Where(info => info.StateInfo.normalizedTime > 1 || isAllSkip)
			.Take(1)
			.Subscribe(_ => completedEvent.Invoke())
			.AddTo(gameObject);
	}

	void WaitForTimeOrSkip(float waitTime, System.Action completedEvent)
	{
		float time = 0;
		// Counts time each frame. When waitTime is reached or a skip is set, TakeWhile ends the
		// stream and the completion callback runs. A waitTime of 0 completes on the first update.
		this.UpdateAsObservable()
			.TakeWhile(_ => time < waitTime && !isAllSkip)
			.Subscribe(_ => time += Time.deltaTime,
			() =>
			{
				completedEvent.Invoke();
			});
	}
}
