/*
 * Animates the player experience bar on the result screen. It uses the same per-frame loop as the
 * character gauge, but its fill comes from raw exp over max exp instead of a percentage. Init
 * draws the before state, and Play fills the bar level by level. LevelUp pauses the filling while
 * an animator effect plays. Skip, or the end of the loop, lands on the after state before the
 * caller's callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class PlayerExpGauge : MonoBehaviour
{
    [SerializeField] private Image gauge;
    [SerializeField] private GameObject expAnime;
    [SerializeField] private NumberSprites addExpCount;
    [SerializeField] private NumberSprites levelCount;
    [SerializeField] private NumberSprites expCount;
    [SerializeField] private Animator levelupEffect;
    [SerializeField] private float gaugeupSpeed;

    private NwDataLiveResult.OutParameter.UserData userData;
    private int currentLevel;
    private float currentExpRate;
    private bool isEffect;
    private bool isSkip;
    private bool isCompleted;

    public void Init(NwDataLiveResult.OutParameter.UserData userData)
    {
        this.userData = userData;
        // The float casts avoid integer division: 300 exp of 1200 gives 0.25 instead of 0.
        gauge.fillAmount = (float)this.userData.before_exp / (float)this.userData.before_max_exp;
        levelCount.SetScore(this.userData.before_level);
        addExpCount.SetScore(this.userData.get_exp);
    }

    public void Play(System.Action completedEvent)
    {
        // The exp animation object is switched on even when the gauge was skipped.
        expAnime.SetActive(true);

        if (isSkip)
        {
            SetCompleted();
            completedEvent();
            return;
        }
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_cardcatch_01);
        currentLevel = userData.before_level;
        currentExpRate = (float)userData.before_exp / (float)userData.before_max_exp;
        // Target fill, computed once per Play: 600 exp of 1200 gives 0.5.
        float afterExpRate = (float)userData.after_exp / (float)userData.after_max_exp;
        this.UpdateAsObservable()
            .Where(_ => !isEffect)
            .TakeWhile(_ => !isSkip && (currentLevel < userData.after_level || currentExpRate < afterExpRate))
            .Subscribe(
                _ =>
                {
                    currentExpRate += gaugeupSpeed * Time.deltaTime;
                    gauge.fillAmount = currentExpRate;
                    if (currentLevel < userData.after_level && 1.0f < currentExpRate)
                    {
                        LevelUp();
                    }
                },
                () =>
                {
                    currentExpRate = afterExpRate;
                    // The completion path also runs after a skip, but only once.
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
        currentExpRate = 1.0f;
        currentLevel += 1;
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_user_levelup_01);
        levelCount.SetScore(currentLevel);
        levelupEffect.gameObject.SetActive(true);
        // The state machine trigger lives on the effect's Animator. The handler reacts to the
        // first update after the state has played through once. After a skip it does nothing.
        var observableStateMTrigger = levelupEffect.GetBehaviour<ObservableStateMachineTrigger>();
        observableStateMTrigger
            .OnStateUpdateAsObservable()
            .Where(info => info.StateInfo.normalizedTime > 1.0f)
            .Take(1)
            .Where(__ => !isSkip)
            .Subscribe(__ =>
                         {
                             levelupEffect.gameObject.SetActive(false);
                             // The bar empties for the next level unless the final exp equals the
                             // final max. For example, 1200 of 1200 leaves the bar full.
                             if (  userData.after_exp != userData.after_max_exp )
                             {
                                 currentExpRate = 0.0f;
                             }
                             isEffect = false;
                             SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_cardcatch_01);
                         })
            .AddTo(gameObject);
    }

    public void Skip()
    {
        currentLevel = userData.after_level;
        currentExpRate = (float)userData.after_exp / (float)userData.after_max_exp;
        // Unlike the character gauge, Skip draws the final fill immediately.
        gauge.fillAmount = currentExpRate;
        isSkip = true;
    }

    private void SetCompleted()
    {
        currentLevel = userData.after_level;
        currentExpRate = (float)userData.after_exp / (float)userData.after_max_exp;
        gauge.fillAmount = currentExpRate;

        levelCount.SetScore(userData.after_level);

        isCompleted = true;
    }
}
