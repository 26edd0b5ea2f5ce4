/*
 * Plays the costume-change opening before a live as a chain of coroutines. Play stores the end
 * callback and, if the object is active, waits for LiveUnit loading, closes tips, fades the screen
 * in and builds cards from the selected deck before PlayFirstCut runs the front and acceleration
 * cuts. Control passes to CostumeChange, whose completion runs PlayFinished, and seriesComp's
 * completion calls EndTransform. EndTransform sets isSkip, stops CostumeChange if it is active,
 * covers the screen with a curtain, restores the model and camera and finally invokes the stored
 * callback. Each stage checks isSkip after its waits, so once it is set the cuts stop progressing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CRI.Adx2;
using MonoBehaviourExtension;
using Tutorial;

/// <summary>ライブ開始演出 着替え</summary>
public class LiveStartAction : SingletonMonoBehaviour<LiveStartAction>
{
    #region Property

    /// <summary>
    /// Starts as an empty delegate; Play replaces it with the caller's action, which SetFinished
    /// invokes at the very end.
    /// </summary>
    private event System.Action EndEvent = () => { };

    #endregion

    #region SerializeField

    /// <summary>着替えアニメ[正面]</summary>
    [SerializeField]
    private AnimationClip[] unitAnimes;

    /// <summary>カメラアニメ</summary>
    [SerializeField]
    private AnimationClip[] cameraAnimes;

    /// <summary>系列</summary>
    [SerializeField]
    private LiveSeriesComp seriesComp;

    [SerializeField]
    private CostumeChange costumeChange;

    [SerializeField]
    private Button skipBtn;
    [SerializeField]
    private Image fadeImage;
    [SerializeField]
    private LiveCard baseCard;
    [SerializeField]
    private Vector3[] cardDefaultPos;
    [SerializeField]
    private GameObject floatingCards;

    [SerializeField]
    private GameObject cardTailEffect;

    [SerializeField]
    private GameObject throwBgEffect;

    [SerializeField]
    private GameObject landingStar;

    #endregion

    private LiveCard[] mainCards;
    /// <summary>
    /// Set by EndTransform; each coroutine stage returns early once it is true, and WaitForSeconds
    /// then drops its callback.
    /// </summary>
    private bool isSkip;
    /// <summary>
    /// True when deck card 1 is in the tops-and-bottoms category; it changes the card layout and is
    /// handed to CostumeChange.
    /// </summary>
    private bool isTopsAndBottoms;
    /// <summary>
    /// Kept so SetFinished can stop the jin_startaction sound if it is still held.
    /// </summary>
    private CriAtomSource jinSrc;

    /// <summary>アニメ取得[共通]</summary>
    private AnimationClip GetUnitAnime(int index)
    {
        return unitAnimes[index];
    }

    /// <summary>カメラ用アニメ取得</summary>
    private AnimationClip GetCameraAnime(int index)
    {
        return cameraAnimes[index];
    }

    /// <summary>演出再生</summary>
    public void Play(System.Action endEvent)
    {
        EndEvent = endEvent;
        // Unity cannot start coroutines on an inactive object, so in that case only the callback
        // is stored and nothing plays.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(PlayChangeCostume());
        }
    }

    private IEnumerator PlayChangeCostume()
    {
        while (!LiveUnit.IsLoadingFinished)
        {
            yield return null;
        }

        SingletonMonoBehaviour<TipsManager>.Instance.Close(() =>
        {
            SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn(1.0f, Color.white);
            var cards=new System.Collections.Generic.List<CardOverAllData>(SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards());
            
            // One card is created per configured position, parented to this object at its preset
            // local position.
            mainCards = new LiveCard[cardDefaultPos.Length];

            for (int i = 0; i < cardDefaultPos.Length; i++)
            {
                mainCards[i] = Instantiate(baseCard);
                mainCards[i].transform.SetParent(transform);
                mainCards[i].transform.localPosition = cardDefaultPos[i];
                mainCards[i].transform.localRotation = Quaternion.identity;
            }

            // Needs at least four deck entries. Normally cards 1, 2, 3 and 0 fill slots 0 to 3;
            // with tops and bottoms, slots 0 to 2 take cards 1, 3 and 0, card 2 is not shown and
            // only three positions need data.
            mainCards[0].SetData(cards[1]);

            isTopsAndBottoms = cards[1].Values.Category == (int)CategoryType.TopsBottoms;

            if (!isTopsAndBottoms)
            {
                mainCards[1].SetData(cards[2]);
                mainCards[2].SetData(cards[3]);
                mainCards[3].SetData(cards[0]);
            }
            else
            {
                mainCards[1].SetData(cards[3]);
                mainCards[2].SetData(cards[0]);
            }

            StartCoroutine(PlayFirstCut());
        });
    }

    private IEnumerator PlayFirstCut()
    {
        // The skip button is offered only once the tutorial is finished.
        if (TutorialManager.IsEnd)
        {
            skipBtn.gameObject.SetActive(true);
        }

        floatingCards.SetActive(true);

        floatingCards.GetComponent<ParticleUnitColor>().SetColor(GameMaster.GetData<UnitColorSet>().GetCurrentMemberColor());

        // Camera and cards are scaled by the model's TallRate so the framing matches the
        // character's height.
        LiveCameraManager.MainLiveCamera.SetScale(LiveUnit.EventModel.TallRate);

        foreach (var card in mainCards)
        {
            card.transform.localScale = Vector3.one * LiveUnit.EventModel.TallRate;
        }

        // 正面カット1
        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, GetCameraAnime(0));
        SingletonMonoBehaviour<LiveUnit>.Instance.HideDanceUnits();
        LiveUnit.EventModel.Show();
        LiveUnit.EventModel.MyMotionController.IsEyeAction = false;
        LiveUnit.EventModel.HideMike();
        LiveUnit.EventModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(0));
        LiveUnit.EventModel.SetCustomTrans(Vector3.zero, Vector3.zero);

        mainCards[0].Play("StartAction01a");
        mainCards[1].Play("StartAction01b");

        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cardtextline_01);

        yield return new WaitForSeconds(2.0f);

        // First skip check, after the 2-second card cut.
        if (isSkip)
        {
            yield break;
        }
        // The voice name uses CharaType's hash code in two digits, so a hash of 3 gives
        // vo_change_03_kiss.
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format("vo_change_{0:D2}_kiss", LiveUnit.EventModel.CharaType.GetHashCode()));

        // SEと掛け合わせタメを作る
        yield return new WaitForSeconds(0.2f);

        // ボイス
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format("vo_change_{0:D2}", LiveUnit.EventModel.CharaType.GetHashCode()), false, 1.5f);

        // 気合い
        jinSrc = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.jin_startaction);

        // SEと掛け合わせタメを作る
        yield return new WaitForSeconds(0.133f);

        // The waits before the acceleration cut add up to 2.0 + 0.2 + 0.133 + 1.166 + 0.5 = 3.999
        // seconds.
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cheer_03);

        // 演出待ち
        yield return new WaitForSeconds(1.166f);

        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cardstart_01);

        // SEの再生を待つことにより、被り防止
        yield return new WaitForSeconds(0.5f);

        if (isSkip)
        {
            yield break;
        }

        // 加速カット

        LiveCameraManager.MainLiveCamera.Settings.SetBloomIntensity(LiveCameraSettings.BloomType.Strong);

        // Only card 0 continues into the throw; card 1 is hidden and the model and stage are
        // removed for the acceleration shot.
        mainCards[0].Play("StartAction02");
        mainCards[1].gameObject.SetActive(false);

        cardTailEffect.SetActive(true);
        throwBgEffect.SetActive(true);

        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, GetCameraAnime(1));
        LiveUnit.EventModel.Hide();
        SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.Hide();
        floatingCards.SetActive(false);

        yield return new WaitForSeconds(0.7f);

        // Fades the overlay to opaque white over 0.3 seconds, covering the switch to the costume
        // cut.
        yield return StartCoroutine(FadeOut(0.3f));

        // カードの非表示待ち
        yield return new WaitForSeconds(0.1f);

        if (isSkip)
        {
            yield break;
        }

        // Effects are switched off before control passes to CostumeChange, which gets the cards,
        // both clip lookups, the layout flag and OnEndChangeCostume as its completion.
        cardTailEffect.SetActive(false);
        throwBgEffect.SetActive(false);


        // 着替えカットへ
        costumeChange.Play(mainCards, GetUnitAnime, GetCameraAnime, isTopsAndBottoms, OnEndChangeCostume);
    }

    private void OnEndChangeCostume()
    {
        StartCoroutine(PlayFinished());
    }

    private IEnumerator PlayFinished()
    {
        VELBEVEX.LHDebug.Log("CostumeChange Finished.");
        SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.Show();

        // Cards are hidden before the skip check, so they disappear whether or not the sequence
        // continues.
        foreach (var card in mainCards)
        {
            card.gameObject.SetActive(false);
        }

        if (isSkip)
        {
            yield break;
        }

        LiveUnit.EventModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(4));
        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, GetCameraAnime(3));

        // The landing star follows the model by being parented to it. The sound scheduled through
        // DelayTime here is not filtered by isSkip, unlike this class's WaitForSeconds.
        GameObject star = Instantiate(landingStar);
        star.transform.SetParent(LiveUnit.EventModel.transform);
        star.transform.localPosition = Vector3.zero;
        star.transform.localRotation = Quaternion.identity;
        this.DelayTime(0.2f, () =>
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_transformation_03);
        });

        yield return new WaitForSeconds(1.8f); // この時間は固定

        yield return StartCoroutine(FadeOut(0.3f));

        yield return new WaitForSeconds(0.25f);

        if (isSkip)
        {
            yield break;
        }

        // 系列再生
        seriesComp.Play(EndTransform);

        // Waits one frame after the series starts, then fades the white overlay back out over 0.2
        // seconds.
        yield return null;
        StartCoroutine(FadeIn(0.2f));
    }

    /// <summary>着替え終了でライブ開始へ</summary>
    public void EndTransform()
    {
        VELBEVEX.LHDebug.Log("End Transform.");

        // 着替えが終わってしまってるとき用
        HideSkip();
        // Reached both from the series completion and as the skip path; isSkip halts any coroutine
        // stage still waiting.
        isSkip = true;
        if (costumeChange.gameObject.activeSelf)
        {
            costumeChange.Skip();
        }

        StartCoroutine(Skip());
    }

    public void HideSkip()
    {
        skipBtn.gameObject.SetActive(false);
    }

    /// <summary>カードの衣装チェンジで使う変数をすべて戻す</summary>
    private IEnumerator Skip()
    {
        // The curtain to white must finish before the model and cards are reset, so the reset is
        // hidden.
        yield return StartCoroutine(SingletonMonoBehaviour<ScreenCurtain>.Instance.CurtainAnimation(0.3f, Color.white));

        SetLiveSettings();
        StartCoroutine(SetFinished());
    }

    /// <summary>ライブ用の設定をする</summary>
    private void SetLiveSettings()
    {
        // Puts the model into its live costume and restores render queues, outline length and
        // shadow changed during the opening.
        LiveUnit.EventModel.SetCostume();

        // ライブ前のRenderQueue設定になおしたり、デフォルトの大きさになおしたり
        LiveUnit.EventModel.ResetMaterials();
        LiveUnit.EventModel.ResetOutlineLength();
        LiveUnit.EventModel.UpdateShadow(null);

        foreach (var card in mainCards)
        {
            card.gameObject.SetActive(false);
        }

    }

    /// <summary>ライブ開始演出を終了する</summary>
    private IEnumerator SetFinished()
    {
        VELBEVEX.LHDebug.Log("SetFinished.");
        LiveUnit.EventModel.SetSpringEnabled(false);
        LiveUnit.EventModel.ResetTrans();
        LiveUnit.EventModel.MyMotionController.Rebind(false);

        LiveUnit.EventModel.Hide();
        LiveCameraManager.MainLiveCamera.ResetScale();

        SingletonMonoBehaviour<LiveCameraManager>.Instance.ResetWeight();

        seriesComp.Release();
        // Waits for LiveUnit loading before stopping jinSrc and invoking EndEvent, so the live
        // starts only after loading ends.
        while (!LiveUnit.IsLoadingFinished)
        {
            yield return null;
        }

        if (jinSrc != null)
        {
            jinSrc.Stop();
        }

        seriesComp.Release();

        EndEvent();
    }
    public IEnumerator FadeIn(float fadeTime)
    {
        // Alpha falls from 1 to 0; with fadeTime 0.2, at time 0.05 alpha is 0.75. The final line
        // pins it to exactly 0, and a fadeTime of 0 skips the loop.
        for (float time = 0.0f; time < fadeTime; time += Time.deltaTime)
        {
            fadeImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - time / fadeTime);
            yield return null;
        }
        fadeImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }
    public IEnumerator FadeOut(float fadeTime)
    {
        for (float time = 0.0f; time < fadeTime; time += Time.deltaTime)
        {
            // The inverse of FadeIn: alpha rises from 0 and ends pinned to opaque white.
            fadeImage.color = new Color(1.0f, 1.0f, 1.0f, time / fadeTime);
            yield return null;
        }
        fadeImage.color = Color.white;
    }

    public void WaitForSeconds(float waitTime, System.Action endEvent)
    {
        // The callback runs after waitTime only if no skip happened in the meantime.
        this.DelayTime(waitTime, () =>
        {
            if (!isSkip)
            {
                endEvent();
            }
        });
    }
}
