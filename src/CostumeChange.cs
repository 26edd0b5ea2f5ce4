/*
 * Plays a costume-change sequence in which the character model is stripped, a fan of cards is laid
 * out, and then shoes, bottoms (when not skipped), tops and the accessory are applied one at a
 * time. Each step shows one card, sets a camera clip and starts a change coroutine whose end
 * callback starts the next step. The last step plays a closing pose and then calls the stored
 * callback. Two parallel chains exist: the first Play uses the live scene singletons and adds
 * appeal-point bonuses, and the second Play uses an injected StartAction, CameraManager and model
 * and adds no bonuses. curActionCardIndex and isTopsAndBottoms are shared by every step and decide
 * which card is shown and whether the bottoms step runs.
 */
using System;
using System.Collections;
using UnityEngine;
using Dress;
using CRI.Adx2;
using MonoBehaviourExtension;

public class CostumeChange : MonoBehaviour
{
    private const string cameraAnimePathFormat = "{0}/ChangeCostume/";
    private const string unitFacialPathFormat = "{0}/Face/CosChange/coschange_{1}";

    /// <summary>
    /// Called with 1 for the opening body motion, 2 for the accessory-stage override and 3 for the
    /// closing pose; GetCameraAnime is only called with 2, for the final camera.
    /// </summary>
    private Func<int, AnimationClip> GetUnitAnime;
    private Func<int, AnimationClip> GetCameraAnime;

    /// <summary>
    /// Indexed 0 to 4: the card fan, then shoes, bottoms, tops and accessory, so at least five
    /// clips are needed.
    /// </summary>
    [SerializeField]
    private AnimationClip[] cameraAnimes;
    [SerializeField]
    private AnimationClip[] facialAnimes;

    /// <summary>
    /// threeCardPos is used when isTopsAndBottoms is set and fourCardPos otherwise; neither may be
    /// longer than mainCards, because each position is paired with a card.
    /// </summary>
    [SerializeField]
    private Vector3[] threeCardPos;
    [SerializeField]
    private Vector3[] fourCardPos;

    private LiveCard[] mainCards;

    /// <summary>
    /// 2 for shoes with four cards, 1 for shoes with three cards or for bottoms, and 0 for tops;
    /// MainCard reads it on every access.
    /// </summary>
    private int curActionCardIndex;

    private CharaModel charaModel;

    private bool isTopsAndBottoms;

    private Action Callback = () => { };

    /// <summary>
    /// Delay in seconds between laying out consecutive cards in FirstAction.
    /// </summary>
    [SerializeField]
    private float spacingTime = 0.1f;

    private readonly string narratorVoice = "vo_series_00";

    private Dress.StartAction actionInstance;
    private Dress.CameraManager cameraManager;

    /// <summary>
    /// Throws when curActionCardIndex is past the end of mainCards, so three-card mode needs at
    /// least two cards and four-card mode at least three.
    /// </summary>
    public LiveCard MainCard { get { return mainCards[curActionCardIndex]; } }

    /// <summary>
    /// The names are passed through ToString as Animator state names: a for the fan-out, then b for
    /// shoes, c for bottoms and d for tops.
    /// </summary>
    public enum CardAnimeName
    {
        StartAction03a,
        StartAction03b,
        StartAction03c,
        StartAction03d,
    }

    /// <summary>
    /// The object is activated before StartCoroutine because Unity refuses to start coroutines on
    /// an inactive GameObject. The model is stripped first so that every later step adds one part
    /// back.
    /// </summary>
    public void Play(LiveCard[] mainCards,
        Func<int, AnimationClip> getUnitAnime,
        Func<int, AnimationClip> getCameraAnime,
        bool isTopsAndBottoms,
        Action callback)
    {
        charaModel = LiveUnit.EventModel;
        charaModel.SetNaked();     // 服を消去しておく

        this.mainCards = mainCards;
        GetUnitAnime = getUnitAnime;
        GetCameraAnime = getCameraAnime;
        Callback = callback;
        this.isTopsAndBottoms = isTopsAndBottoms;

        gameObject.SetActive(true);

        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(narratorVoice, false, 1f, 1f, 0f, 0f);
        charaModel.SetSpringEnabled(true);
        charaModel.SetShadowAvailable(false);

        StartCoroutine(PlayAnime());
    }

    /// <summary>
    /// FirstAction lays out the cards alongside the camera clip and fade-in. After a fixed 2
    /// seconds every card is hidden and the model is shown with body clip 1, and only then does the
    /// chain start with SetShoes.
    /// </summary>
    private IEnumerator PlayAnime()
    {
        charaModel.Hide();
        StartCoroutine(FirstAction());

        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, cameraAnimes[0]);
        StartCoroutine(SingletonMonoBehaviour<LiveStartAction>.Instance.FadeIn(0.30f));

        yield return new WaitForSeconds(2f);

        foreach (var card in mainCards) card.gameObject.SetActive(false);

        charaModel.SetOutlineLength(0.0003f);
        charaModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(1));
        charaModel.Show();

        SetShoes();
    }

    private void SetShoes()
    {
        // In four-card mode the chain is shoes(2) then bottoms(1) then tops(0). In three-card mode
        // it is shoes(1) then tops(0), and bottoms are applied together with tops.
        curActionCardIndex = isTopsAndBottoms ? 1 : 2;
        MainCard.gameObject.SetActive(true);
        MainCard.Play(CardAnimeName.StartAction03b.ToString());
        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, cameraAnimes[1]);

        if (!isTopsAndBottoms) StartCoroutine(ChangeParts(GameUnit.CharaMeshType.Shoes, SetBottomWear));
        else StartCoroutine(ChangeParts(GameUnit.CharaMeshType.Shoes, SetTopWear));
    }

    private void SetBottomWear()
    {
        // The outgoing card is hidden before the index changes, because after the change MainCard
        // points at a different card.
        MainCard.gameObject.SetActive(false);
        curActionCardIndex = 1;
        MainCard.gameObject.SetActive(true);
        MainCard.Play(CardAnimeName.StartAction03c.ToString());
        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, cameraAnimes[2]);
        StartCoroutine(ChangeParts(GameUnit.CharaMeshType.BottomWear, SetTopWear));
    }

    private void SetTopWear()
    {
        MainCard.gameObject.SetActive(false);
        curActionCardIndex = 0;
        MainCard.gameObject.SetActive(true);
        MainCard.Play(CardAnimeName.StartAction03d.ToString());

        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, cameraAnimes[3]);
        StartCoroutine(ChangeParts(GameUnit.CharaMeshType.TopWear, SetFace));
    }

    private void SetFace()
    {
        MainCard.gameObject.SetActive(false);

        charaModel.MyMotionController.OverrideMotion(CharacterMotions.Body.StartAction, GetUnitAnime.Invoke(2));
        // Reads the type from LiveUnit.EventModel, the same object Play stored in charaModel.
        charaModel.MyMotionController.OverrideMotion(CharacterMotions.Facial.Custom, facialAnimes[(int)LiveUnit.EventModel.CharaType - 1]);
        charaModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, null);
        charaModel.MyMotionController.PlayCustomFacialMotion();

        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, cameraAnimes[4]);

        //アクセサリー
        StartCoroutine(ChangeParts(GameUnit.CharaMeshType.Accessory, () =>
        {
            StartCoroutine(AnimationFinished());
        }));
    }

    /// <summary>
    /// The card is moved to the origin, and after 0.38 s a short fade-out, the effect and the sound
    /// cover the swap. The part is set and its material reset, then the routine waits for loading,
    /// fades in over 0.25 s, holds 0.5 s and calls endEvent. endEvent is what starts the next step.
    /// </summary>
    private IEnumerator ChangeParts(GameUnit.CharaMeshType type, Action endEvent)
    {
        MainCard.transform.position = Vector3.zero;
        yield return new WaitForSeconds(0.38f);

        StartCoroutine(SingletonMonoBehaviour<LiveStartAction>.Instance.FadeOut(0.1f));
        SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayCostumeChangeEffect();
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_idol_levelup_01);

        charaModel.SetCostume(type);
        charaModel.ResetMaterial(type);

        if (type == GameUnit.CharaMeshType.TopWear)
        {
            // For tops the head material is reset too. In three-card mode BottomWear is set here
            // as well, since that chain never runs a bottoms step.
            charaModel.ResetMaterial(GameUnit.CharaMeshType.Head);

            if (isTopsAndBottoms) charaModel.SetCostume(GameUnit.CharaMeshType.BottomWear);
        }

        //AP増加
        int apBonus = 0;
        // Each bonus handler gets apBonus by ref, starting from 0. Only a positive total is shown
        // and added; for example, a total of 5 is passed to PlayBonusAp together with the point
        // value before the 5 is added.
        switch (type)
        {
            case GameUnit.CharaMeshType.Accessory:
                Skill.EventRegister.AccessoryBonusEvent(ref apBonus, PartsType.Accessory, true);
                break;
            case GameUnit.CharaMeshType.TopWear:
                Skill.EventRegister.TopsBonusEvent(ref apBonus, PartsType.Tops, true);
                break;
            case GameUnit.CharaMeshType.BottomWear:
                Skill.EventRegister.BottomsBonusEvent(ref apBonus, PartsType.Bottoms, true);
                break;
            case GameUnit.CharaMeshType.Shoes:
                Skill.EventRegister.ShoesBonusEvent(ref apBonus, PartsType.Shoes, true);
                break;
        }
        if (0 < apBonus)
        {
            SingletonMonoBehaviour<LiveUI>.Instance.PlayBonusAp(LiveData.AppealPoint, apBonus);
            LiveData.AppealPoint += apBonus;
        }
        //衣装読み込みが終わるまで待つ
        while (!charaModel.IsLoadingFinished) yield return null;

        // Yielding on the nested coroutine holds the 0.5 s pause until the fade-in has finished.
        yield return StartCoroutine(SingletonMonoBehaviour<LiveStartAction>.Instance.FadeIn(0.25f));
        yield return new WaitForSeconds(0.5f);

        endEvent();
    }

    /// <summary>
    /// The 0.5 s fade-out is awaited, but the fade-in runs alongside the closing pose and camera.
    /// After 50/60 s (about 0.83 s) shadows come back, the object is hidden, bloom is cleared and
    /// the callback runs.
    /// </summary>
    private IEnumerator AnimationFinished()
    {
        yield return StartCoroutine(SingletonMonoBehaviour<LiveStartAction>.Instance.FadeOut(0.5f));
        StartCoroutine(SingletonMonoBehaviour<LiveStartAction>.Instance.FadeIn(0.5f));

        charaModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(3));
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_transformation_02);

        //カメラは最後のポーズを定位置
        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.StartAction, GetCameraAnime(2));

        yield return new WaitForSeconds(50.0f / 60.0f);

        charaModel.SetShadowAvailable(true);
        // Deactivating stops this object's coroutines at their next yield. This method has no
        // yield left, so the lines below still run.
        gameObject.SetActive(false);

        LiveCameraManager.MainLiveCamera.Settings.SetBloomIntensity(LiveCameraSettings.BloomType.None);

        Callback();
    }

    /// <summary>
    /// Same sequence as the first Play, but the fades come from actionInstance, the camera from
    /// cameraManager and the model from actionModel. No appeal bonuses are applied.
    /// </summary>
    public void Play(
        Dress.StartAction actionInstance,
        Dress.CameraManager cameraManager,
        CharaModel actionModel,
        LiveCard[] mainCards,
        Func<int, AnimationClip> getUnitAnime,
        Func<int, AnimationClip> getCameraAnime,
        bool isTopsAndBottoms,
        Action callback)
    {
        this.actionInstance = actionInstance;
        this.cameraManager = cameraManager;

        charaModel = actionModel;
        charaModel.SetNaked();     // 服を消去しておく

        this.mainCards = mainCards;
        GetUnitAnime = getUnitAnime;
        GetCameraAnime = getCameraAnime;
        Callback = callback;
        this.isTopsAndBottoms = isTopsAndBottoms;

        gameObject.SetActive(true);

        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(narratorVoice, false, 1f, 1f, 0f, 0f);
        charaModel.SetSpringEnabled(true);
        charaModel.SetShadowAvailable(false);

        StartCoroutine(PlayAnimeForDress());
    }

    private IEnumerator PlayAnimeForDress()
    {
        charaModel.Hide();
        StartCoroutine(FirstAction());

        cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, cameraAnimes[0]);
        StartCoroutine(this.actionInstance.FadeIn(0.30f));

        yield return new WaitForSeconds(2f);

        foreach (var card in mainCards) card.gameObject.SetActive(false);

        charaModel.SetOutlineLength(0.0003f);
        charaModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(1));
        charaModel.Show();

        SetShoesForDress();
    }

    private void SetShoesForDress()
    {
        // Same card-index choice as SetShoes: index 1 with three cards and 2 with four.
        curActionCardIndex = isTopsAndBottoms ? 1 : 2;
        MainCard.gameObject.SetActive(true);
        MainCard.Play(CardAnimeName.StartAction03b.ToString());
        cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, cameraAnimes[1]);

        if (!isTopsAndBottoms) StartCoroutine(ChangePartsForDress(GameUnit.CharaMeshType.Shoes, SetBottomWearForDress));
        else StartCoroutine(ChangePartsForDress(GameUnit.CharaMeshType.Shoes, SetTopWearForDress));
    }

    private void SetBottomWearForDress()
    {
        MainCard.gameObject.SetActive(false);
        curActionCardIndex = 1;
        MainCard.gameObject.SetActive(true);
        MainCard.Play(CardAnimeName.StartAction03c.ToString());
        cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, cameraAnimes[2]);
        StartCoroutine(ChangePartsForDress(GameUnit.CharaMeshType.BottomWear, SetTopWearForDress));
    }

    private void SetTopWearForDress()
    {
        MainCard.gameObject.SetActive(false);
        curActionCardIndex = 0;
        MainCard.gameObject.SetActive(true);
        MainCard.Play(CardAnimeName.StartAction03d.ToString());

        cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, cameraAnimes[3]);
        StartCoroutine(ChangePartsForDress(GameUnit.CharaMeshType.TopWear, SetFaceForDress));
    }

    private void SetFaceForDress()
    {
        MainCard.gameObject.SetActive(false);

        charaModel.MyMotionController.OverrideMotion(CharacterMotions.Body.StartAction, GetUnitAnime.Invoke(2));
        // The facial index comes from the injected model's CharaType rather than
        // LiveUnit.EventModel.
        charaModel.MyMotionController.OverrideMotion(CharacterMotions.Facial.Custom, facialAnimes[(int)charaModel.CharaType - 1]);
        charaModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, null);
        charaModel.MyMotionController.PlayCustomFacialMotion();

        cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, cameraAnimes[4]);

        //アクセサリー
        StartCoroutine(ChangePartsForDress(GameUnit.CharaMeshType.Accessory, () =>
        {
            StartCoroutine(AnimationFinishedForDress());
        }));
    }

    /// <summary>
    /// Matches ChangeParts step for step, except that it fades through actionInstance and computes
    /// no appeal bonus.
    /// </summary>
    private IEnumerator ChangePartsForDress(GameUnit.CharaMeshType type, Action endEvent)
    {
        MainCard.transform.position = Vector3.zero;
        yield return new WaitForSeconds(0.38f);

        StartCoroutine(this.actionInstance.FadeOut(0.1f));
        SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayCostumeChangeEffect();
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_idol_levelup_01);

        charaModel.SetCostume(type);
        charaModel.ResetMaterial(type);

        if (type == GameUnit.CharaMeshType.TopWear)
        {
            charaModel.ResetMaterial(GameUnit.CharaMeshType.Head);
            if (isTopsAndBottoms) charaModel.SetCostume(GameUnit.CharaMeshType.BottomWear);
        }
        //衣装読み込みが終わるまで待つ
        while (!charaModel.IsLoadingFinished) yield return null;

        yield return StartCoroutine(this.actionInstance.FadeIn(0.25f));
        yield return new WaitForSeconds(0.5f);

        endEvent();
    }

    private IEnumerator AnimationFinishedForDress()
    {
        // Fade-out is awaited and fade-in is not, as in AnimationFinished.
        yield return StartCoroutine(this.actionInstance.FadeOut(0.5f));
        StartCoroutine(this.actionInstance.FadeIn(0.5f));

        charaModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(3));
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_transformation_02);

        //カメラは最後のポーズを定位置
        cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, GetCameraAnime(2));

        yield return new WaitForSeconds(50.0f / 60.0f);

        charaModel.SetShadowAvailable(true);
        gameObject.SetActive(false);

        // Bloom is cleared on the dress camera held by cameraManager instead of the live camera.
        this.cameraManager.MainDressCamera.Settings.SetBloomIntensity(LiveCameraSettings.BloomType.None);

        Callback();
    }

    /// <summary>
    /// Deactivation stops any running chain. Callback is not called, and shadows disabled by Play
    /// stay off.
    /// </summary>
    public void Skip()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A 0.7 s delay and the card-line sound are handed to DelayTime, then cards are placed
    /// spacingTime apart. Positions run in reverse card order: with four positions, card 3 goes to
    /// position 0 and card 0 to position 3.
    /// </summary>
    IEnumerator FirstAction()
    {
        this.DelayTime(0.7f, () =>
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cardtextline_01);
        });

        var cardPos = isTopsAndBottoms ? threeCardPos : fourCardPos;
        for (int i = 0; i < cardPos.Length; i++)
        {
            int cardId = cardPos.Length - i - 1;
            mainCards[cardId].gameObject.SetActive(true);
            mainCards[cardId].SetShineEffect(true);
            mainCards[cardId].transform.position = cardPos[i];
            mainCards[cardId].Play(CardAnimeName.StartAction03a.ToString());
            yield return new WaitForSeconds(spacingTime);
        }
    }
}
