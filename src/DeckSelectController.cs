/*
 * Runs the deck-selection step before a live performance. It asks the server for deck bonus data,
 * waits for the decks and the character to finish loading, and then shows the music board, the
 * edit button and an optional birthday effect. Confirming a deck plays a ticket-collect animation
 * and then opens a flick screen. An upward swipe there sends the live-play request and fades in a
 * white board; the live scene loads once the live data is ready (canPlay) and the card animation
 * has ended. Backing out runs prevEvent, which restores the deck view and removes the flick card
 * and its swipe stream.
 */
#region Namespace Imports
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;
using AnimatorExtension;
using VELBEVEX.Network;
using Card;
#endregion

public class DeckSelectController : BaseDeckController
{
  /// <summary>
  /// Scene passed to SceneManager.LoadScene at the end of the flick sequence.
  /// </summary>
  [SceneNameAttribute(true)]
  public string liveSceneName;
  [SerializeField]
  private GameObject musicBoard;
  [SerializeField]
  private GameObject uiCanvas;
  [SerializeField]
  private GameObject flickCanvas;
  [SerializeField]
  private GameObject flickCardParent;
  [SerializeField]
  private GameObject flickCardPrefab;
  [SerializeField]
  private GameObject flickCardThreePrefab;
  [SerializeField]
  private GameObject ticketCollectParent;
  [SerializeField]
  private Animator ticketCollectAnim;
  [SerializeField]
  private GameObject ticketCollectBgAnim;
  [SerializeField]
  private Image whiteBoard;
  [SerializeField]
  private Image boardBrandImage;
  [SerializeField]
  private Button transitEditButton;
  [SerializeField]
  private GameObject birthDayEffectPrefab;
  /// <summary>
  /// Camera position used while the flick canvas is active. Init replaces x with the 3D camera's
  /// current x, so only the y and z defaults here take effect.
  /// </summary>
  [SerializeField]
  private Vector3 cameraPosOnFlick = new Vector3(0.0f, 0.5f, -8.88f);
  /// <summary>
  /// Minimum upward drag, in screen units of Input.mousePosition, that a press/release pair must
  /// exceed to count as a flick.
  /// </summary>
  [SerializeField]
  private float flickDistanse = 10f;
  /// <summary>
  /// Maximum angle in degrees between the drag and straight up. A drag of (5, 40) is about 7.1° and
  /// passes; a drag of (30, 20) is about 56.3° and is rejected.
  /// </summary>
  [SerializeField]
  private float deltaAngle = 30f;
  [SerializeField]
  private float fadeEndTime = 1.5f;
  /// <summary>
  /// Rotation forced onto UnitTrans during the flick screen; prevEvent puts back the rotation it
  /// had before.
  /// </summary>
  [SerializeField]
  private Vector3 unitDefaultRotation = new Vector3(0.0f, 155f, 0.0f);
  /// <summary>
  /// Created only when some deck has a birthday bonus, and destroyed in OnDisable.
  /// </summary>
  private GameObject birthDayEffect;
  /// <summary>
  /// BGM source captured after a successful deck-select request and replayed when the player backs
  /// out of the flick screen.
  /// </summary>
  private CriAtomSource bgmSrc;
  /// <summary>
  /// Holds the AP figures of the last recommend response; it is created on first use and then
  /// reused.
  /// </summary>
  private DeckAPData deckApData;
  /// <summary>
  /// Taken from the deck-select response and stored with the play data in ChangeLive.
  /// </summary>
  private string bonusSeriesIds;
  /// <summary>
  /// Cleared when ChangeLive starts and set only after live data loads successfully; it gates the
  /// scene load.
  /// </summary>
  private bool canPlay;
  /// <summary>
  /// Started in AnimationTicketCollect and stopped on MoveHome, when leaving the flick screen, or
  /// before the live scene loads.
  /// </summary>
  private CriAtomSource narratorVoice;
  private readonly string narratorVoice002 = "vo_live_002";
  /// <summary>
  /// The first slot takes GetHashCode of the oshimen enum and the second a random 1 or 2, because
  /// the integer Random.Range excludes its maximum. For example, 3 and 1 give
  /// "vo_deckselect_03_01".
  /// </summary>
  private readonly string voiceNameFormat = "vo_deckselect_{0:D2}_{1:D2}";

  /// <summary>
  /// AnimationTicketCollect ignores the call until the deck and the character have loaded, so an
  /// early confirm does nothing.
  /// </summary>
  public override void OnDecision()
  {
    this.AnimationTicketCollect();
  }

  /// <summary>
  /// Stops the narrator only if it is playing, and returns true in every case.
  /// </summary>
  public override bool MoveHome()
  {
    if ((UnityEngine.Object) this.narratorVoice != (UnityEngine.Object) null && this.narratorVoice.status == CriAtomSource.Status.Playing)
      this.narratorVoice.Stop();
    return true;
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    // Removes the birthday effect and hides the flick canvases, so a later enable starts from the
    // deck view.
    if ((UnityEngine.Object) this.birthDayEffect != (UnityEngine.Object) null)
      UnityEngine.Object.Destroy((UnityEngine.Object) this.birthDayEffect.gameObject);
    this.flickCanvas.gameObject.SetActive(false);
    this.flickCardParent.gameObject.SetActive(false);
  }

  /// <summary>
  /// Two paths run side by side: the deck-select request, and an observer that waits for
  /// IsComplete. On success the parameterless Init starts loading, and the observer later calls
  /// base.Init(finished). On failure, base.Init(finished) is called from the error branch with
  /// networkError set.
  /// </summary>
  public override void Init(Action finished)
  {
    NwCmdLiveDeckSelect deckSelectCmd = new NwCmdLiveDeckSelect(LiveSelect.CurrentMasterId);
    deckSelectCmd.SucceededEvent = (Action<NwDataLiveDeckSelect.OutParameter>) (data =>
    {
      // Bonus series ids are kept for ChangeLive; the AP bonus goes to the shared DeckDataManager.
      this.bonusSeriesIds = data.bonus_series_ids;
      SingletonClass<DeckDataManager>.Instance.SetDeckAPBonus(data);
    });
    NetworkManager.ExecCmd(deckSelectCmd, (Action<NetworkError>) (err =>
    {
      if (err == null)
      {
        // Unbinds every CPK before the scene's own loading begins.
        LoaderManager.UnbindAllCpkSafe(CRI.Adx2.BinderType.All);
        this.bgmSrc = SingletonMonoBehaviour<CriSoundManager>.Instance.BgmSrc;
        this.Init();
        this.cameraPosOnFlick = new Vector3(this.Camera3d.transform.position.x, this.cameraPosOnFlick.y, this.cameraPosOnFlick.z);
      }
      else if (err.Type != NetworkError.ErrorType.Others)
      {
        this.networkError = err;
        base.Init(finished);
      }
      else
        PopupWindowManager.Open(err.ErrorMessage, (Action) (() =>
        {
          this.networkError = err;
          base.Init(finished);
        }), (Action) null, (Action) null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
    }));
    // Fires once, on the first frame IsComplete reads true.
    this.ObserveEveryValueChanged<DeckSelectController, bool>((Func<DeckSelectController, bool>) (_ => this.IsComplete)).Where<bool>((Func<bool, bool>) (flag => flag)).Take<bool>(1).Subscribe<bool>((Action<bool>) (_ =>
    {
      // A deck or character load failure is reported as a DownloadAsset system error before base
      // initialisation.
      if (this.IsFailedLoadDeck || this.Character.IsLoadingError)
        this.systemError = SystemErrorType.DownloadAsset;
      base.Init(finished);
      this.musicBoard.gameObject.SetActive(true);
      this.boardBrandImage.sprite = SingletonMonoBehaviour<BrandDataManager>.Instance.GetBrandData(LivePlayData.SaveData.Brand).MusicBrandSprite;
      this.boardBrandImage.SetNativeSize();
      SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(this.voiceNameFormat, (object) ((Enum) SingletonClass<GameData>.Instance.UserData.OshimenType).GetHashCode(), (object) UnityEngine.Random.Range(1, 3)));
      // A failed init stops here, so the camera loop, edit button and birthday effect are never
      // set up.
      if (this.IsInitFailed)
        return;
      // Every frame, the camera follows the deck position or the flick position depending on
      // whether the flick canvas is active.
      this.UpdateAsObservable().TakeUntilDestroy<UniRx.Unit>(this.gameObject).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (observer =>
      {
        if (!this.flickCanvas.gameObject.activeSelf)
          this.Camera3d.transform.position = this.CameraPosOnDeck;
        else
          this.Camera3d.transform.position = this.cameraPosOnFlick;
      })).AddTo(this.gameObject);
      // Responds to the first click only: fades to black over 0.2 seconds, then switches to the
      // card deck menu and destroys the character.
      this.transitEditButton.OnClickAsObservable().Take<UniRx.Unit>(1).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (unit => SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.2f, Color.black, (Action) (() =>
      {
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.CardDeck);
        this.DestroyCharacter();
      })))).AddTo(this.gameObject);
      // The birthday effect is shown only when at least one deck has a non-zero BirthDayBonusAp.
      if (SingletonClass<DeckDataManager>.Instance.DeckDatas.FirstOrDefault<DeckOverAllData>((Func<DeckOverAllData, bool>) (deck => deck.DeckAPData.BirthDayBonusAp != 0)) == null)
        return;
      this.UpdateAsObservable().Take<UniRx.Unit>(1).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (unit => this.birthDayEffect = UnityEngine.Object.Instantiate<GameObject>(this.birthDayEffectPrefab)));
      // Hides the effect on every frame in which neither the current nor the selected menu is
      // SelectDeck.
      this.UpdateAsObservable().Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (unit => Menu.SelectMenu != MenuType.SelectDeck && Menu.CurMenuType != MenuType.SelectDeck)).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (unit =>
      {
        if (!((UnityEngine.Object) this.birthDayEffect != (UnityEngine.Object) null))
          return;
        this.birthDayEffect.gameObject.SetActive(false);
      })).AddTo(this.gameObject);
    })).AddTo(this.gameObject);
  }

  protected override void BonusDetailShow(NwDataCardDeckDetail.OutParameter detailData)
  {
    SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.BonusSelectDetail);
    ((Component) SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject).GetComponent<SelectBonusDetailPopUpController>().Set(this.SelectDeckData, detailData);
  }

  /// <summary>
  /// Builds a recommended deck for the saved genre from one recommendation per category, sends it
  /// to the server for AP figures, and shows a popup comparing those with the current deck.
  /// </summary>
  protected override void OnRecommendButton()
  {
    int genre = LivePlayData.SaveData.Genre;
    string cardId1 = SingletonClass<DeckDataManager>.Instance.GetRecommend(genre, CategoryType.Accessory).Values.CardId;
    string cardId2 = SingletonClass<DeckDataManager>.Instance.GetRecommend(genre, CategoryType.Shoes).Values.CardId;
    string cardId3 = string.Empty;
    string cardId4 = string.Empty;
    CardOverAllData recommend = SingletonClass<DeckDataManager>.Instance.GetRecommend(genre, CategoryType.TopsBottoms);
    CardOverAllData recommendTops = SingletonClass<DeckDataManager>.Instance.GetRecommend(genre, CategoryType.Tops);
    CardOverAllData recommendBottoms = SingletonClass<DeckDataManager>.Instance.GetRecommend(genre, CategoryType.Bottoms);
    // Separate tops and bottoms win in three cases: no combined card exists; the combined card
    // misses the genre while a separate one matches it; or their summed appeal is at least the
    // combined card's. For example, 300 + 250 = 550 beats a combined 500, but a combined 600 wins
    // and cardId4 stays empty.
    if (recommend == null || recommend.Values.Genre != genre && (recommendTops.Values.Genre == genre || recommendBottoms.Values.Genre == genre) || (double) (recommendTops.Values.AppealPoint + recommendBottoms.Values.AppealPoint) >= (double) recommend.Values.AppealPoint)
    {
      cardId3 = recommendTops.Values.CardId;
      cardId4 = recommendBottoms.Values.CardId;
    }
    else
      cardId3 = recommend.Values.CardId;
    // Slot order is accessory, tops or combined, bottoms (empty when combined), shoes. The same
    // array is sent as CSV and stored in the new deck.
    string[] PartsList = new string[4]
    {
      cardId1,
      cardId3,
      cardId4,
      cardId2
    };
    string deckPartsCsvString = CSVExtentions.StringsToCSV(PartsList);
    NwCmdLiveRecommend recommendCmd = new NwCmdLiveRecommend(LivePlayData.SaveData.MasterId, deckPartsCsvString);
    recommendCmd.SucceededEvent = (Action<NwDataLiveRecommend.OutParameter>) (data =>
    {
      if (this.deckApData == null)
        this.deckApData = new DeckAPData();
      this.deckApData.Set(data.deck_data.total_ap, data.deck_data.deck_ap, data.deck_data.series_bonus_ap, data.deck_data.brand_bonus_ap, data.deck_data.genre_bonus_ap, data.deck_data.event_costume_bonus_ap, data.deck_data.oshimen_bonus_ap, data.deck_data.weekly_bonus_type, (float) data.deck_data.weekly_bonus_count);
    });
    NetworkManager.ExecCmd(recommendCmd, (Action<NetworkError>) (error =>
    {
      if (error == null)
      {
        DeckOverAllData data = new DeckOverAllData();
        // The candidate deck uses the current SelectIdx. Its cards load first, and the popup waits
        // until LoaderManager is idle.
        data.BaseDeckData.Set(SingletonClass<DeckDataManager>.Instance.SelectIdx, PartsList);
        data.DeckAPData.Set(this.deckApData);
        SingletonClass<DeckDataManager>.Instance.LoadDeckCards(data.BaseDeckData);
        this.UpdateAsObservable().Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (_ => !LoaderManager.IsLoading)).Take<UniRx.Unit>(1).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (_ =>
        {
          SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.DeckSelectRecommend);
          DeckSelectRecommendPopUpController component = ((Component) SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject).GetComponent<DeckSelectRecommendPopUpController>();
          // The popup receives the current deck's total AP and the recommended total AP.
          component.Set(data, this.SelectDeckData.DeckAPData.TotalAp, this.deckApData.TotalAp);
          // Closing the popup writes the candidate into the selected deck, refreshes its list
          // entry and changes the costume.
          component.OnClosed = (Action) (() =>
          {
            SingletonClass<DeckDataManager>.Instance.SelectDeck.SetDeckOverAllDAta(data);
            this.DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].Setting(SingletonClass<DeckDataManager>.Instance.SelectIdx, data);
            this.DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].SetActiveDeckCards(true);
            this.costumeController.ChangeCostume(data);
          });
        }));
      }
      else
        NwErrorProcess.Analyze(error, (Action) null);
    }));
  }

  /// <summary>
  /// Stops the BGM, starts the narrator and decision sound, hides the deck UI and menu bars, and
  /// plays the ticket-collect animation, then moves on to the flick screen.
  /// </summary>
  private void AnimationTicketCollect()
  {
    if (!this.IsComplete || !this.Character.IsLoadingFinished)
      return;
    SingletonMonoBehaviour<CriSoundManager>.Instance.StopBgm();
    this.narratorVoice = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(this.narratorVoice002, true);
    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_decision_01);
    this.Character.gameObject.SetActive(false);
    this.uiCanvas.gameObject.SetActive(false);
    this.BonusCanvas.SetActive(false);
    this.musicBoard.gameObject.SetActive(false);
    this.ViewButton.gameObject.SetActive(false);
    SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
    SingletonMonoBehaviour<Menu>.Instance.Footer.gameObject.SetActive(false);
    SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(false);
    this.ticketCollectParent.SetActive(true);
    this.ticketCollectAnim.gameObject.SetActive(true);
    if ((UnityEngine.Object) this.birthDayEffect != (UnityEngine.Object) null)
      this.birthDayEffect.gameObject.SetActive(false);
    // Waits until layer 0's normalizedTime passes 1.0, meaning the current state has played once
    // through.
    this.UpdateAsObservable().TakeUntilDestroy<UniRx.Unit>(this.gameObject).Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (_ => (double) this.ticketCollectAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0)).Take<UniRx.Unit>(1).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (_ =>
    {
      this.ticketCollectParent.SetActive(false);
      this.ticketCollectAnim.gameObject.SetActive(false);
      this.ticketCollectBgAnim.SetActive(false);
      CardOverAllData[] cards = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards();
      // If any selected card lacks its CardB resource, normal sprites are loaded for all non-null
      // cards and the flick screen waits for loading to finish; otherwise it opens at once.
      if (((IEnumerable<CardOverAllData>) cards).Where<CardOverAllData>((Func<CardOverAllData, bool>) (card =>
      {
        if (card != null)
          return card.Resource.IsEmpty(CardDataType.CardB);
        return false;
      })).Count<CardOverAllData>() > 0)
      {
        foreach (CardOverAllData cardOverAllData in cards)
        {
          if (cardOverAllData != null)
            SingletonClass<CardDataManager>.Instance.LoadNormalSprites(cardOverAllData);
        }
        this.UpdateAsObservable().Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (unit => !LoaderManager.IsLoading)).Take<UniRx.Unit>(1).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (unit => this.ChangeFlick())).AddTo(this.gameObject);
      }
      else
        this.ChangeFlick();
    })).AddTo(this.gameObject);
  }

  private void ChangeFlick()
  {
    // Switches the camera to the full default viewport and saves the unit's rotation so prevEvent
    // can restore it.
    this.Camera3d.rect = this.defaultViewPort;
    this.flickCanvas.gameObject.SetActive(true);
    this.flickCardParent.gameObject.SetActive(true);
    Vector3 unitTransRotation = this.UnitTrans.gameObject.transform.localEulerAngles;
    this.UnitTrans.gameObject.transform.localEulerAngles = this.unitDefaultRotation;
    // Before the tutorial ends, the home button and footer stay hidden, so the player cannot leave
    // the flick screen that way.
    if (Tutorial.TutorialManager.IsEnd)
    {
      SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(true);
      SingletonMonoBehaviour<Menu>.Instance.Footer.gameObject.SetActive(true);
      SingletonMonoBehaviour<Menu>.Instance.Footer.SetType(MenuFooter.Type.Return);
    }
    else
    {
      SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
      SingletonMonoBehaviour<Menu>.Instance.Footer.gameObject.SetActive(false);
    }
    // Undoes everything done for the ticket and flick screens. Setting prevEvent back to null is
    // also what FlickOnStart watches to remove its card and swipe stream.
    this.prevEvent = new MenuObject.PrevEvent((MenuObject.PrevEvent) (() =>
    {
      this.Character.gameObject.SetActive(true);
      this.UnitTrans.gameObject.transform.localEulerAngles = unitTransRotation;
      this.uiCanvas.gameObject.SetActive(true);
      this.BonusCanvas.SetActive(true);
      this.musicBoard.gameObject.SetActive(true);
      this.ViewButton.gameObject.SetActive(true);
      SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
      SingletonMonoBehaviour<Menu>.Instance.Footer.SetType(this.FooterType);
      this.Camera3d.rect = this.ViewPort;
      this.flickCanvas.gameObject.SetActive(false);
      this.flickCardParent.gameObject.SetActive(false);
      if ((UnityEngine.Object) this.birthDayEffect != (UnityEngine.Object) null)
        this.birthDayEffect.gameObject.SetActive(true);
      SingletonMonoBehaviour<CriSoundManager>.Instance.PlayBgm(this.bgmSrc);
      this.prevEvent = (MenuObject.PrevEvent) null;
      return true;
    }));
    this.FlickOnStart();
  }

  private void FlickOnStart()
  {
    // Chooses the three-card prefab when the tops slot, indexed by GetHashCode of PartsType.Tops,
    // holds a TopsBottoms card.
    bool flag = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards()[PartsType.Tops.GetHashCode()].Values.Category == CategoryType.TopsBottoms.GetHashCode();
    GameObject gameObject = !flag ? UnityEngine.Object.Instantiate<GameObject>(this.flickCardPrefab) : UnityEngine.Object.Instantiate<GameObject>(this.flickCardThreePrefab);
    gameObject.transform.SetParent(this.flickCardParent.transform, false);
    Animator cardFlickAnimator = gameObject.GetComponent<Animator>();
    // Press and release positions are ignored while the menu is busy, and stop when this object is
    // disabled.
    UniRx.IObservable<Vector3> first = this.UpdateAsObservable().Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (_ => Input.GetMouseButtonDown(0) && !SingletonMonoBehaviour<Menu>.Instance.IsBusy)).Select<UniRx.Unit, Vector3>((Func<UniRx.Unit, Vector3>) (_ => Input.mousePosition)).TakeUntilDisable<Vector3>(this.gameObject);
    UniRx.IObservable<Vector3> second = this.UpdateAsObservable().Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (_ => Input.GetMouseButtonUp(0) && !SingletonMonoBehaviour<Menu>.Instance.IsBusy)).Select<UniRx.Unit, Vector3>((Func<UniRx.Unit, Vector3>) (_ => Input.mousePosition)).TakeUntilDisable<Vector3>(this.gameObject);
    // Zip pairs each press with the matching release, and the delta is release minus press. Only
    // the first delta that passes both the distance and the angle test triggers the flick.
    IDisposable stream = first.Zip<Vector3, Vector3, Vector2>(second, (Func<Vector3, Vector3, Vector2>) ((pos1, pos2) => new Vector2(pos2.x - pos1.x, pos2.y - pos1.y))).Where<Vector2>((Func<Vector2, bool>) (pos => (double) pos.y > (double) this.flickDistanse && (double) this.deltaAngle > (double) Vector2.Angle(new Vector2(pos.x, pos.y), Vector2.up))).Take<Vector2>(1).Subscribe<Vector2>((Action<Vector2>) (deltaPosition =>
    {
      bool finishedAnim = false;
      this.StartCoroutine(cardFlickAnimator.Play("FlickFly", (Action) (() => finishedAnim = true)));
      // The live-play request starts at once and runs alongside the fly animation and the white
      // fade.
      this.ChangeLive();
      SingletonMonoBehaviour<Menu>.Instance.Footer.SetType(MenuFooter.Type.None);
      SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
      Color col = this.whiteBoard.color;
      // Tweens the white board's alpha over fadeEndTime while keeping its colour, then sets alpha
      // to exactly 1 at the end.
      new TweenData(this.gameObject, TweenType.EaseOutQuad, this.fadeEndTime, (TweenValueDelegate) (val => this.whiteBoard.color = new Color(col.r, col.g, col.b, val))).Play((TweenEndCallback) (d =>
      {
        col.a = 1f;
        this.whiteBoard.color = col;
        // The scene loads only when the live data is ready and the fly animation has ended. Unused
        // assets are released and the GC is run before LoadScene.
        this.UpdateAsObservable().Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (_ => this.canPlay && finishedAnim)).Take<UniRx.Unit>(1).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (_ => SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.0f, Color.white, (Action) (() =>
        {
          this.narratorVoice.Stop();
          Resources.UnloadUnusedAssets();
          System.GC.Collect();
          SceneManager.LoadScene(this.liveSceneName);
        })))).AddTo(this.gameObject);
      }));
    })).AddTo(this.gameObject);
    // Fires when prevEvent becomes null on backing out: stops the swipe stream and narrator and
    // destroys the flick card.
    this.UpdateAsObservable().Where<UniRx.Unit>((Func<UniRx.Unit, bool>) (_ => this.prevEvent == null)).Take<UniRx.Unit>(1).Subscribe<UniRx.Unit>((Action<UniRx.Unit>) (_ =>
    {
      stream.Dispose();
      this.narratorVoice.Stop();
      UnityEngine.Object.Destroy((UnityEngine.Object) gameObject);
    })).AddTo(this.gameObject);
  }

  private void ChangeLive()
  {
    // The server numbers decks from 1, so SelectIdx 0 is sent as 1.
    int selectId = SingletonClass<DeckDataManager>.Instance.SelectIdx + 1;
    this.canPlay = false;
    List<string> friendFriendRankingRewardList = new List<string>();
    NwCmdLivePlay livePlayCmd = new NwCmdLivePlay(LivePlayData.SaveData.MasterId, selectId, friendFriendRankingRewardList);
    livePlayCmd.SucceededEvent = (Action<NwDataLivePlay.OutParameter>) (data =>
    {
      // Copies the selected deck's AP figures into the deck-select deck structure, so LivePlayData
      // gets them alongside the bonus series ids and the play response.
      NwDataLiveDeckSelect.OutParameter.Deck deckData = new NwDataLiveDeckSelect.OutParameter.Deck();
      DeckAPData deckApData = SingletonClass<DeckDataManager>.Instance.DeckDatas[SingletonClass<DeckDataManager>.Instance.SelectIdx].DeckAPData;
      deckData.total_ap = deckApData.TotalAp;
      deckData.deck_ap = deckApData.DeckAp;
      deckData.series_bonus_ap = deckApData.SeriesBonusAp;
      deckData.brand_bonus_ap = deckApData.BrandBonusAp;
      deckData.genre_bonus_ap = deckApData.GenreBonusAp;
      deckData.event_costume_bonus_ap = deckApData.EventCostumeBonusAp;
      deckData.oshimen_bonus_ap = deckApData.OshimenBonusAp;
      deckData.weekly_bonus_type = deckApData.WeeklyBonusType;
      deckData.weekly_bonus_count = deckApData.WeeklyBonusAp;
      LivePlayData.Set(selectId, deckData, this.bonusSeriesIds);
      LivePlayData.Set(data);
    });
    NetworkManager.ExecCmd(livePlayCmd, (Action<NetworkError>) (err =>
    {
      if (err == null)
      {
        // Tips stay open while the live data loads.
        SingletonMonoBehaviour<TipsManager>.Instance.Open();
        LiveData.LoadLiveData((Action<bool>) (isSucceeded =>
        {
          if (isSucceeded)
          {
            this.canPlay = true;
          }
          else
          {
            // If the live data fails to load, an error popup sends the player back to live select
            // with the header shown again.
            PopupWindowManager.Error(SystemErrorType.DownloadAsset, (Action) (() =>
            {
              SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
              SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.LiveSelect, true);
            }));
          }
        }));
      }
      else
        NwErrorProcess.Analyze(err, (Action) (() =>
        {
          // Error types other than Others retry ChangeLive after analysis. Under Others, only
          // limited-live and stamina errors show their message and return to live select; other
          // server error types end here.
          if (err.Type != NetworkError.ErrorType.Others)
            this.ChangeLive();
          else
          {
            switch (err.ServerErrorType)
            {
              case NetworkError.OtherErrorType.LIMITED_LIVE_ERROR:
              case NetworkError.OtherErrorType.STAMINA_NOT_ENOUGH:
                PopupWindowManager.Open(err.ErrorMessage, (Action) (() => SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.LiveSelect, true)), (Action) null, (Action) null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
                break;
            }
          }
        }));
    }));
  }
}
