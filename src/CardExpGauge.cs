/*
 * Animates a card's experience gauge on the live result screen, from the before level and
 * percentage in the update data to the after values. Init must run first: it builds the card icon
 * under this object, loads the card data and sets the starting fill. Play then raises the fill
 * each frame through an update stream. The stream pauses while LevelUp shows its effect, and
 * LevelUp releases it by clearing isEffect once the effect animation ends. Skip only sets a flag
 * that ends the stream or makes Play finish at once, and both paths reach SetCompleted.
 * SetCompleted writes the final level, values and fill only once, guarded by isCompleted.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using CRI.Adx2;

/// <summary>
/// 経験値ゲージバー
/// </summary>
public class CardExpGauge : MonoBehaviour
{
	/// <summary>
	/// Filled image whose fillAmount, from 0 to 1, is the experience rate within the current level.
	/// </summary>
	[SerializeField] 
	private Image gauge = null;
	/// <summary>
	/// 必要経験値
	/// </summary>
	[SerializeField]
	private GameObject expAnime = null;
	/// <summary>
	/// 獲得経験値
	/// </summary> 
	[SerializeField] 
	private NumberSprites addExpCount = null;  
	/// <summary>
	/// 獲得経験値"+"
	/// </summary> 
	[SerializeField] 
	private Image plusImage = null;
	/// <summary>
	/// レベルアップ
	/// </summary>
	[SerializeField] 
	private GameObject levelupEffect = null;
	/// <summary>
	/// レベル最大テキスト
	/// </summary>
    [SerializeField]
	private GameObject levelmax = null;
	/// <summary>
	/// 経験値コンポーネント
	/// </summary>
	[SerializeField]
	private GameObject exps = null;
	/// <summary>ゲージの増加速度</summary>
	[SerializeField]
	private float gaugeupSpeed = 0;

	/// <summary>獲得経験値</summary>
	private NwDataLiveResult.OutParameter.ResultData.UpdateCard updateData = null;
	/// <summary>カードアイコン</summary>
	private CardIconController cardIcon = null;
	/// <summary>カードデータ</summary>
	private CardOverAllData cardData = null;
	/// <summary>現在のレベル</summary>
	private int currentLevel = 0;
	/// <summary>現在の経験値進行度</summary>
	private float currentExpRate = 0.0f;
	/// <summary>レベルアップエフェクト中か</summary>
	private bool isEffect = false;
	/// <summary>スキップされたか</summary>
	private bool isSkip = false;
	/// <summary>画面更新が完了しているか</summary>
	private bool isCompleted = false;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="updateData">経験値更新データ</param>
	public void Init(NwDataLiveResult.OutParameter.ResultData.UpdateCard updateData)
	{
		this.gameObject.SetActive(true);

		this.updateData = updateData;

		// プレハブから作る
		cardIcon = Instantiate(SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon());
		// The icon is placed at the local origin at unit scale, and sibling index 0 makes it draw
		// first, behind this object's other UI children.
		cardIcon.transform.SetParent(this.transform);
		cardIcon.transform.localPosition = Vector3.zero;
		cardIcon.transform.localScale = Vector3.one;
		cardIcon.transform.SetSiblingIndex(0);
		cardIcon.EnableIconButton(false);

		// The icon shows this data and is refreshed after every change to it.
		cardData = SingletonClass<CardDataManager>.Instance.GetCardData(this.updateData.card_id);
		cardIcon.SetCardData(cardData);

		// ゲージ初期化
		gauge.fillAmount = this.updateData.before_exp_percent * 0.01f;
	}

	/// <summary>
	/// ゲージ開始
	/// </summary>
	/// <param name="completedEvent">終了イベント</param>
	public void Play(System.Action completedEvent)
	{
		// Uses the level held before the gain, so a card that was already at max shows the max
		// text instead of the gained amount.
		UpdateAddExp(updateData.before_level);

		expAnime.SetActive(true);
		// スキップされていたらすぐ終わらせる
		if (isSkip)
		{
			// Skip was called before Play, so the final state is shown at once, with no sound or
			// animation.
			SetCompleted();
			completedEvent();
			return;
		}

		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_seriescompdeck_01, false);

		// Percentages become rates; for example, 40 becomes 0.4.
		currentLevel = updateData.before_level;
		currentExpRate = updateData.before_exp_percent * 0.01f;

		// Runs once per frame. Frames during a level-up effect are filtered out, so the gauge
		// holds at full. The stream completes when skipped, or once both level and rate reach the
		// after values. For example, with before 3/40% and after 4/20%, the rate passes 1.0 at
		// level 3, LevelUp moves to level 4 and resets the rate to 0, and the rate then climbs
		// until it reaches 0.2.
		this.UpdateAsObservable()
			.Where(_ => !isEffect)
			.TakeWhile(_ => !isSkip && ((currentLevel < updateData.after_level) || (currentExpRate < (updateData.after_exp_percent * 0.01f))))
			.Subscribe(_ =>
			{
				// ゲージアニメ
				currentExpRate += gaugeupSpeed * Time.deltaTime;
				gauge.fillAmount = currentExpRate;
				// Level-ups happen only below the target level; on the last level the rate just
				// rises until TakeWhile fails.
				if (currentLevel < updateData.after_level && (1.0f < currentExpRate))
				{
					// レベルアップ処理
					LevelUp();
                }
            }, () => 
            {
				// 完了
				currentExpRate = updateData.after_exp_percent * 0.01f;
                // SetCompleted may already have run on another path, so the callback fires only
                // once.
                if (!isCompleted)
                {
                    SetCompleted();
                    completedEvent();
                }
            });
	}

	/// <summary>
	/// レベルアップエフェクト
	/// </summary>
	private void LevelUp()
	{
		// Pauses the Play stream through isEffect and pins the rate at full while the effect
		// plays.
		isEffect = true;
		currentExpRate = 1.0f;

		currentLevel++;

		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_card_levelup_01, false);
		// Appeal moves toward the final value by the fraction of levels gained so far. For
		// example, with before 3 and after 5, level 4 gives 0.5. The start value is the card's
		// current appeal, which the SetValueData below overwrites on each level-up.
		var ap = (int)Mathf.Lerp(cardData.Values.AppealPoint, updateData.ap, (currentLevel - updateData.before_level) / (float)(updateData.after_level - updateData.before_level));
		cardData.SetValueData(currentLevel, ap);

		cardIcon.SetCardData(cardData);

		levelupEffect.SetActive(true);

		// アニメーションが終わったら非表示にする
		var animator = levelupEffect.GetComponentInChildren<Animator>();
		var trigger = animator.GetBehaviour<ObservableStateMachineTrigger>();
		// Waits for the first state update past the end of the clip (normalizedTime above 1), then
		// does nothing if the gauge has already completed.
		trigger.OnStateUpdateAsObservable()
			.Where(info => info.StateInfo.normalizedTime > 1.0f)
			.Take(1)
			.Where(_ => !isCompleted)
			.Subscribe(_ =>
			{
				levelupEffect.SetActive(false);
				// At max level the rate stays at 1, so the gauge remains full.
				if (currentLevel < cardData.Values.MaxLevel)
				{
					currentExpRate = 0.0f;
				}
				// Lets the Play stream resume counting.
				isEffect = false;

				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_seriescompdeck_01, false);
			}).AddTo(this.gameObject);
	}

    // checkLevelはシーケンスが終わる可能性もあるのでキャッシュしたものを使用
    private void UpdateAddExp(int checkLevel)
    {
		// Below max level the gained experience count is shown; at max, the experience display is
		// hidden and the max text shown.
		if (checkLevel < cardData.Values.MaxLevel)
			{
				levelmax.SetActive(false);
				exps.SetActive(true);
				addExpCount.SetScore(updateData.get_exp, -1f);
			}
			else
			{
			levelmax.SetActive(true);
			exps.SetActive(false);
		}
    }

	/// <summary>
	/// スキップ
	/// </summary>
	public void Skip()
	{
		// Only sets the final values and the flag; the display is updated by SetCompleted, through
		// Play's stream or Play's early return.
		currentLevel = updateData.after_level;
		currentExpRate = updateData.after_exp_percent * 0.01f;
		cardData.SetValueData(updateData.after_level, updateData.ap, updateData.bp);
		isSkip = true;
	}

	/// <summary>
	/// ゲージ更新を完了させる
	/// </summary>
	private void SetCompleted()
	{
		// Repeated calls after the first do nothing.
		if (!isCompleted)
		{
			currentLevel = updateData.after_level;
			currentExpRate = updateData.after_exp_percent * 0.01f;
			gauge.fillAmount = currentExpRate;
			cardData.SetValueData(updateData.after_level, updateData.ap, updateData.bp);
			cardIcon.SetCardData(cardData);
			UpdateAddExp(updateData.after_level);

			isCompleted = true;
		}
	}
}
