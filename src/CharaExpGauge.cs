/*
 * Animates one character's experience gain on the result screen, from the before level and
 * percentage to the after values sent with the live result. Init draws the starting state, and
 * Play fills the bar a little each frame. When the bar passes full and levels remain, LevelUp
 * pauses the filling until the level-up animation ends, then the bar restarts from empty. Skip, or
 * reaching the target, leads to SetCompleted, which draws the final state once before the caller's
 * callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class CharaExpGauge : MonoBehaviour
{
    private System.Action CompletedEvent;
    [SerializeField] private RawImage charaImage;
    [SerializeField] private Texture[] charaTexs;
    [SerializeField] private Texture[] charaUpTexs;
    [SerializeField] private Image gauge;
    [SerializeField] private GameObject expAnime;
    [SerializeField] private NumberSprites levelCount;
    [SerializeField] private NumberSprites addExpCount;
    [SerializeField] private Image plusImage;
    [SerializeField] private GameObject levelupEffect;
    [SerializeField] private GameObject levelmax;
    [SerializeField] private GameObject exps;
    [SerializeField] private float gaugeupSpeed;

    /// <summary>
    /// Animated level and bar fill, with fill on a 0 to 1 scale. Play starts them from the before
    /// values and moves them toward the after values; a fill above 1.0 means a level-up is due.
    /// </summary>
    private int currentLevel;    private float currentExpRate;
    /// <summary>
    /// True while a level-up effect plays. The per-frame filter in Play drops those frames, so the
    /// bar holds still.
    /// </summary>
    private bool isEffect;
    private bool isSkip;
    private bool isCompleted;
    private NwDataLiveResult.OutParameter.ResultData.UnitExp unitExpData;

    public void Init(NwDataLiveResult.OutParameter.ResultData.UnitExp unitExpData)
    {
        gameObject.SetActive(true);
        this.unitExpData = unitExpData;
        // unit_id is used 1-based as an index: unit_id 3 picks charaTexs[2]. LevelUp indexes
        // charaUpTexs the same way.
        charaImage.texture = charaTexs[this.unitExpData.unit_id - 1];
        levelCount.SetScore(this.unitExpData.before_level);
        // Percent to fill amount: a before_exp_percent of 40 gives a fill of 0.4.
        gauge.fillAmount = this.unitExpData.before_exp_percent * 0.01f;
        addExpCount.SetScore(this.unitExpData.get_exp);
        // A character already at its max level shows the max marker instead of the exp display.
        if(SingletonClass<GameData>.Instance.GetMaxLevel((GameUnit.Name)this.unitExpData.unit_id) <= this.unitExpData.before_level)
        {
            levelmax.gameObject.SetActive(true);
            exps.gameObject.SetActive(false);
        }
    }

    public void Play(System.Action completedEvent)
    {
        // If Skip ran before this gauge's turn, jump to the final state and notify at once without
        // animating.
        if(isSkip)
        {
            SetCompleted();
            completedEvent();
            return;
        }
        currentLevel = unitExpData.before_level;
        currentExpRate = unitExpData.before_exp_percent * 0.01f;
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_seriescompdeck_01);
        // Runs every frame until TakeWhile fails, either after a skip or once both the level and
        // the rate reach their targets. With no gain at all, it fails on the first unpaused frame
        // and the completion branch runs immediately.
        this.UpdateAsObservable()
            .Where(_ => !isEffect)
            .TakeWhile(_ => !isSkip && (currentLevel < unitExpData.after_level || currentExpRate < unitExpData.after_exp_percent * 0.01f))
            .Subscribe(
                _ =>
                {
                    // gaugeupSpeed is in full bars per second. At 0.5 the bar fills in 2 seconds
                    // at any frame rate.
                    currentExpRate += gaugeupSpeed * Time.deltaTime;
                    gauge.fillAmount = currentExpRate;
                    // An overshoot triggers a level-up only while levels remain. On the final
                    // level the rate simply climbs until it passes the after rate.
                    if (currentLevel < unitExpData.after_level && 1.0f < currentExpRate)
                    {
                        LevelUp();
                    }
                },
                () =>
                {
                    // Per-frame steps overshoot the target, so the rate is snapped to the exact
                    // final value.
                    currentExpRate = unitExpData.after_exp_percent * 0.01f;
                    if (!isCompleted)
                    {
                        SetCompleted();
                        completedEvent();
                    }
                }
            );
    }

    private void LevelUp()
    {
        isEffect = true;
        // Clamped to 1 so the bar shows as full while the effect plays.
        currentExpRate = 1.0f;
        currentLevel += 1;
        charaImage.texture = charaUpTexs[unitExpData.unit_id - 1];
        levelCount.SetScore(currentLevel);
        if (SingletonClass<GameData>.Instance.GetMaxLevel((GameUnit.Name)unitExpData.unit_id) <= currentLevel)
        {
            levelmax.gameObject.SetActive(true);
            exps.gameObject.SetActive(false);
        }
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_idol_levelup_01);
        levelupEffect.SetActive(true);
        var anim = levelupEffect.GetComponentInChildren<Animator>();        var observableStateMTrigger = anim.GetBehaviour<ObservableStateMachineTrigger>();
        // Waits until the effect's state has played through once (normalizedTime past 1.0) and
        // reacts only to the first such update. Nothing happens if the gauge has already
        // completed. AddTo ends the subscription when this GameObject is destroyed.
        observableStateMTrigger
            .OnStateUpdateAsObservable()
            .Where(info => info.StateInfo.normalizedTime > 1.0f)
            .Take(1)
            .Where(__ => !isCompleted)
            .Subscribe(__ =>
                         {
                             levelupEffect.SetActive(false);
                             // Below max level the bar restarts from empty for the next level; at
                             // max level it stays full.
                             if(currentLevel < SingletonClass<GameData>.Instance.GetMaxLevel((GameUnit.Name)unitExpData.unit_id))
                             {
                                 currentExpRate = 0.0f;
                             }
                             // Clearing the flag lets the per-frame loop in Play resume.
                             isEffect = false;
                             SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_seriescompdeck_01);
                         })
            .AddTo(gameObject);
    }

    public void Skip()
    {
        // Only sets the targets and the flag. A running loop sees isSkip on its next evaluated
        // frame and completes, and SetCompleted draws the final state.
        currentLevel = unitExpData.after_level;
        currentExpRate = unitExpData.after_exp_percent * 0.01f;
        isSkip = true;
    }

    private void SetCompleted()
    {
        // The guard ensures the final state is applied only once, whether the skip path or the
        // loop reaches it first.
        if (!isCompleted)
        {
            currentLevel = unitExpData.after_level;
            currentExpRate = unitExpData.after_exp_percent * 0.01f;
            levelCount.SetScore(this.unitExpData.after_level);
            gauge.fillAmount = currentExpRate;
            isCompleted = true;
        }
    }
}
