/*
 * Runs the live deck selection screen, from loading deck bonus data to starting the live scene.
 * Init sends the deck select request, which loads the background and runs the parameterless Init.
 * Alongside, an observer waits for IsComplete and then runs base.Init, shows the music board and
 * plays a selection voice. Confirming a deck calls OnDecision, which plays the ticket animation,
 * may reload card sprites, and then opens the flick screen with a back event in prevEvent. An
 * upward flick starts the card animation and ChangeLive, which requests the play and loads live
 * data; the scene loads only when the animation has ended and canPlay is true. Clearing prevEvent,
 * which the back event does, disposes the flick subscription, stops the narrator voice and
 * destroys the flick card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;
using Tutorial;
using VELBEVEX.Network;
using AnimatorExtension;

public class SelectDeckController : BaseDeckController
{
    /// <summary>
    /// Animator state played on the instantiated flick card in FlickOnStart; the scene change waits
    /// for the completion callback of that Play call.
    /// </summary>
    private const string flickAnimState = "FlickFly";

    /// <summary>
    /// 読み込みシーンの名前
    /// </summary>
    [SceneNameAttribute(true)]
    public string liveSceneName;

    // -------------------------------------------------------------------------
    // ----- SerializeField --------------------------------------------------

    /// <summary>
    /// 音楽のタイトル等が乗っている板
    /// </summary>
    [SerializeField]
    private GameObject musicBoard;

    [SerializeField]
    private GameObject uiCanvas;

    [SerializeField]
    private GameObject flickCanvas;

    /// <summary>
    /// 通常時背景テクスチャ
    /// </summary>
    [SerializeField]
    private Texture2D normalBgTexture;
    /// <summary>
    /// スペシャル時背景テクスチャ
    /// </summary>
    [SerializeField]
    private Texture2D specialBgTexture;


    /// <summary>
    /// Camera position used every frame while the flick canvas is active; Init replaces its x with
    /// the 3D camera's x, so only the inspector's y and z are kept.
    /// </summary>
    [SerializeField]
    private Vector3 cameraPosOnFlick = new Vector3(0, 0.5f, -8.88f);   // フリック後のカメラ位置

    /// <summary>
    /// Minimum upward movement, in Input.mousePosition pixels from press to release, for a gesture
    /// to count as a flick; the test is strictly greater than.
    /// </summary>
    [SerializeField]
    private float flickDistanse = 10.0f;                     //上下に10ピクセル以上をフリック判定とする

    /// <summary>
    /// Maximum angle in degrees between the drag vector and straight up. With 30, a drag of (40,
    /// 20) is about 63 degrees off and is ignored, while a drag of (5, 50) is about 6 degrees off
    /// and passes.
    /// </summary>
    [SerializeField]
    private float deltaAngle = 30.0f;              //上下30度以内をフリック判定とする．

    /// <summary>
    /// Duration in seconds of the tween that fades the white board after a flick is accepted.
    /// </summary>
    [SerializeField]
    private float fadeEndTime = 1.5f;

    /// <summary>
    /// Local Euler rotation forced onto UnitTrans when the flick screen opens; the back event puts
    /// the rotation captured before it back.
    /// </summary>
    [SerializeField]
    private Vector3 unitDefaultRotation = new Vector3(0, 155.0f, 0);

    /// <summary>
    /// Parent of the card instantiated for each flick screen; it is shown in ChangeFlick and hidden
    /// by the back event and OnDisable.
    /// </summary>
    [SerializeField]
    private GameObject flickCardParent = null;

    [SerializeField]
    private GameObject flickCardPrefab = null;

    /// <summary>
    /// Used instead of flickCardPrefab when the selected deck's Tops slot holds a card whose
    /// category is TopsBottoms.
    /// </summary>
    [SerializeField]
    private GameObject flickCardThreePrefab = null;


    [SerializeField]
    private GameObject ticketCollectParent = null;

    /// <summary>
    /// Set is called while its GameObject is still inactive; the ticket step ends when its
    /// Animator's layer 0 normalizedTime passes 1.
    /// </summary>
    [SerializeField]
    private TicketCollectController ticketCollect = null;

    [SerializeField]
    private GameObject ticketCollectBgAnim = null;
    /// <summary>
    /// 白板
    /// </summary>
    [SerializeField]
    private Image whiteBoard;

    [SerializeField]
    private Image boardBrandImage;

    [SerializeField]
    private Button transitEditButton;

    /// <summary>
    /// 1件ごと誕生日ボーナス発生ボタンのエフェクト
    /// </summary>
    [SerializeField]
    private GameObject birthDayEffectPrefab;



    /// <summary>
    /// Created from birthDayEffectPrefab only when some deck has birthday bonus AP. It is hidden
    /// during the ticket and flick steps, shown again by the back event and destroyed in OnDisable.
    /// </summary>
    private GameObject birthDayEffect;

    /// <summary>
    /// フリック後のナレータのボイス
    /// </summary>
    private readonly string narratorVoice002 = "vo_live_002";

    /// <summary>
    /// ボイス名のフォーマット
    /// 0...推し0・虹坂1
    /// 1...ランダム
    /// </summary>
    private readonly string voiceNameFormat = "vo_deckselect_{0:D2}_{1:D2}";

    /// <summary>
    /// BGMソース
    /// </summary>
    private CriAtomSource bgmSrc;
    /// <summary>
    /// アピールポイントデータセット
    /// </summary>
    private DeckAPData deckApData = null;
    /// <summary>
    /// ニジボーナスIDリスト文字列
    /// </summary>
    private string bonusSeriesIds = null;

    /// <summary>
    /// Each controller receives the limited AP data after the deck select request and is refreshed
    /// once a recommended deck has been applied and shown.
    /// </summary>
    [SerializeField]
    private DisCordancesController[] discordanceControllers = null;
    /// <summary>
    /// ライブ画面に行けるか？
    /// </summary>
    private bool canPlay = false;

    /// <summary>
    /// フリック後のナレータの声のソース
    /// </summary>
    private CriAtomSource narratorVoice = null;

    // -------------------------------------------------------------------------
    // ----- プロパティ ------------------------------------------------------

    /// <summary>
    /// ライブデッキで表示する限定アピールポイントデータ
    /// </summary>
    public LimitedApData LimitedAppealPointData { get; private set; } = null;

    /// <summary>
    /// 編成確定時に呼ばれる
    /// </summary>
    public override void OnDecision()
    {
        // Has no effect until loading is done, because AnimationTicketCollect returns at once
        // while IsComplete or the character load is unfinished.
        AnimationTicketCollect();
    }

    /// <summary>
    /// ホームへの遷移処理
    /// </summary>
    /// <returns></returns>
    public override bool MoveHome()
    {
        // Stops the narrator voice only if one was started in AnimationTicketCollect and is still
        // playing; the move home is always allowed.
        if (narratorVoice != null && narratorVoice.status == CriAtomSource.Status.Playing)
        {
            narratorVoice.Stop();
        }
        return true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // The effect is destroyed, not hidden, so the next InitFinished that finds birthday bonus
        // AP instantiates a new one.
        if (birthDayEffect != null)
        {
            Destroy(birthDayEffect.gameObject);
        }
        flickCanvas.gameObject.SetActive(false);
        flickCardParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Two paths start together. The network callback loads the background and calls the
    /// parameterless Init, and the IsComplete observer below runs base.Init with finished.
    /// bonusSeriesIds and LimitedAppealPointData from the response are read later by ChangeLive and
    /// the discordance controllers.
    /// </summary>
    public override void Init(Action finished)
    {
        // APデータを取得(通信)
        var cmd = new NwCmdLiveDeckSelect(LiveSelect.CurrentMasterId);
        cmd.SucceededEvent = (data) =>
        {
            bonusSeriesIds = data.bonus_series_ids;
            SingletonClass<DeckDataManager>.Instance.SetDeckAPBonus(data);
            // The null-conditional chain yields false when limited_ap_data or its list is missing
            // as well as when the list is empty, so in all three cases the property becomes null.
            if (data.limited_ap_data?.limited_ap_list?.Length > 0)
            {
                LimitedAppealPointData = new LimitedApData();
                LimitedAppealPointData.Set(data.limited_ap_data);
            }
            else
            {
                LimitedAppealPointData = null;
            }
            // Every controller receives the same instance, or null when there is no limited AP
            // list.
            foreach (var controller in discordanceControllers)
            {
                controller.SetLimitedApData(LimitedAppealPointData);
            }
        };
        NetworkManager.ExecCmd(cmd,
            (err) =>
            {
                if (err == null)
                {
                    // アンバインドしたAssetBundleのアンロード
                    LoaderManager.UnbindAllCpkSafe(CRI.Adx2.BinderType.All);

                    // BGM退避
                    bgmSrc = SingletonMonoBehaviour<CriSoundManager>.Instance.BgmSrc;
                    // 背景を読み込む
                    SetBackGround(() =>
                    {
                        // 初期化
                        Init();
                        // Read after the parameterless Init returns, so the flick camera keeps the
                        // x the 3D camera has at that moment.
                        cameraPosOnFlick = new Vector3(Camera3d.transform.position.x, cameraPosOnFlick.y, cameraPosOnFlick.z);
                    });

                }
                else
                {
                    // For errors of type Others the message is shown first, and networkError is
                    // set only when that popup closes; any other error type sets it at once.
                    if (err.Type == NetworkError.ErrorType.Others)
                    {
                        PopupWindowManager.Open(err.ErrorMessage, () =>
                        {
                            networkError = err;
                        }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
                    }
                    else
                    {
                        networkError = err;
                    }
                }
            });

        // Reacts only to the first time IsComplete becomes true and is disposed with the
        // GameObject. base.Init is delayed until then because the config and characters it needs
        // are loaded by that point.
        this.ObserveEveryValueChanged(_ => IsComplete)
            .Where(flag => flag == (true))
            .Take(1)
            .Subscribe(_ =>
            {
                // ロード失敗時
                if (IsFailedLoadDeck || Character.IsLoadingError)
                {
                    // A failed deck or character load is recorded as a download error before
                    // base.Init runs; when IsInitFailed is then true, InitFinished is skipped so
                    // the error screen stays visible.
                    systemError = SystemErrorType.DownloadAsset;
                }

                // 基底クラスのInitが呼ばれた時点でconfigやキャラが読み込めているので、文字列を取得可能
                base.Init(finished);

                musicBoard.gameObject.SetActive(true);
                this.boardBrandImage.sprite = SingletonClass<BrandDataManager>.Instance
                    .GetBrandData(LivePlayData.SaveData.Brand).MusicBrandSprite;
                this.boardBrandImage.SetNativeSize();

                // デッキ選択ボイスの再生
                var voiceName = string.Format(voiceNameFormat,
                    SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode(), UnityEngine.Random.Range(1, 3));
                // Example: an OshimenType whose hash code is 1 and a random pick of 2 give
                // "vo_deckselect_01_02". Random.Range with int arguments excludes the upper bound,
                // so the second number is 1 or 2.
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(voiceName);

                // 初期化終了時のみ処理
                if (IsInitFailed)
                {
                    // -----------------------------------
                    // -- エラー画面を見せたいため処理はスキップ
                    // 
                    // -----------------------------------
                }
                else
                {
                    // -----------------------------------
                    // -- 正常値(エラーしてない場合)
                    // 
                    // -----------------------------------
                    // メインの処理
                    InitFinished();
                }
            }).AddTo(gameObject);
    }


	/// <summary>
	/// 初回Update内で画面を初期化する処理
	/// </summary>
    private void InitFinished()
    {
        // Each frame the 3D camera is pinned to CameraPosOnDeck, or to cameraPosOnFlick while the
        // flick canvas is active; this stops when the GameObject is destroyed.
        this.UpdateAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(observer =>
            {
                if (flickCanvas.gameObject.activeSelf != true)
                {
                    Camera3d.transform.position = CameraPosOnDeck;
                }
                else
                {
                    Camera3d.transform.position = cameraPosOnFlick;
                }
            })
            .AddTo(gameObject);

        // Take(1) lets only the first click start the move to the edit screen.
        transitEditButton.OnClickAsObservable()
            .Take(1)
            .Subscribe(unit =>
            {
				// 編集画面へ遷移する
				TransitionManager.Instance.FadeOut(0.2f, Color.black, () =>
				{
					// After the fade, the character is destroyed on the first frame on which the
					// current menu is no longer SelectDeck, so it is gone before the edit screen
					// loads its cards.
					Menu.Instance.ChangeMenu(MenuType.CardDeck);

					// 編集画面が有効になったらライブ編成用の物を破棄する(そうしないとカードロード時に表示がおかしくなるため)
					this.UpdateAsObservable()
						.Where(x => Menu.CurMenuType != MenuType.SelectDeck)
						.Take(1)
						.Subscribe(x =>
						{
							DestroyCharacter();
						})
						.AddTo(gameObject);
				});
			})
            .AddTo(gameObject);
        
        // Birthday handling is set up only when at least one deck has a nonzero BirthDayBonusAp.
        if (SingletonClass<DeckDataManager>.Instance.DeckDatas.FirstOrDefault(deck => deck.DeckAPData.BirthDayBonusAp != 0) != null)
        {
            // The effect is instantiated on the next Update rather than at once.
            this.UpdateAsObservable().Take(1).Subscribe(unit =>
            {
                birthDayEffect = Instantiate(birthDayEffectPrefab);
            });
            // On every frame in which both the selected and the current menu differ from
            // SelectDeck, the effect is hidden; the subscription lasts as long as the GameObject.
            this.UpdateAsObservable()
                .Where(unit => Menu.SelectMenu != MenuType.SelectDeck && Menu.CurMenuType != MenuType.SelectDeck)
                .Subscribe(unit =>
                {
                    if (birthDayEffect != null)
                    {
                        birthDayEffect.gameObject.SetActive(false);
                    }
                })
                .AddTo(gameObject);
        }
    }


    /// <summary>
    /// 背景設定
    /// </summary>
    private void SetBackGround(Action finished)
    {
        // Event lives load the background from the bundle of the selected event; other music types
        // pick the special or normal inspector texture.
        if (LiveSelect.SelectMusicType == Live.MusicType.Event)
        {
            var bundle = string.Format(GameMaster.GetData<AssetName>().EventDataFormat, EventLiveTopController.SelectEventId);
            var assetPath = GameMaster.GetData<AssetName>().EventSelectLiveBackGroundPath;
            LoaderManager.LoadData(bundle, assetPath, (string name, Texture2D asset) =>
            {
                if (asset != null)
                {
                    BgTexture = asset;
                    finished.Invoke();
                }
                else
                {
                    // On a failed load, finished is not invoked, so the caller's Init and camera
                    // setup do not run; systemError reports the download failure.
                    systemError = SystemErrorType.DownloadAsset;
                }
            });
        }
        else
        {
            BgTexture = LiveSelect.SelectMusicType == Live.MusicType.Special ? specialBgTexture : normalBgTexture;
            finished.Invoke();
        }
    }

    /// <summary>
    /// 選択せたデッキの詳細を表示する処理
    /// </summary>
    /// <param name="detailData"></param>
    protected override void BonusDetailShow(NwDataCardDeckDetail.OutParameter detailData)
    {
        // Closing the popup re-enables movement and destroys it; PopUpObject is read right after
        // PopUp, so it refers to this popup.
        CardPopUpWindow.Instance.PopUp(Card.MenuPopUp.BonusSelectDetail, () =>
        {
            canMove = true;
            CardPopUpWindow.Instance.DestroyPopUp();
        });

        var bonusDetail = CardPopUpWindow.Instance.PopUpObject.GetComponent<SelectBonusDetailPopUpController>();
        bonusDetail.Set(SelectDeckData, detailData);
    }

    // -------------------------------------------------------------------------
    // ----- Private メソッド ------------------------------------------------

    /// <summary>
    /// レコメンドボタンを押下時の挙動
    /// </summary>
    protected override void OnRecommendButton()
    {
        // Movement stays blocked while the recommend request runs; the success branch enables it
        // again.
        canMove = false;

        // 通信に必要なカードIDリスト作成
        int selectGenre = LivePlayData.SaveData.Genre;

        // Each category's recommendation is requested for the genre saved in LivePlayData.
        var accessoryCardId = SingletonClass<DeckDataManager>.Instance.GetRecommend(selectGenre, CategoryType.Accessory).Values.CardId;
        var shoesCardId = SingletonClass<DeckDataManager>.Instance.GetRecommend(selectGenre, CategoryType.Shoes).Values.CardId;
        
        string tbCardId = string.Empty;
        string topsCardId = string.Empty;  

        CardOverAllData topsbottomCard = SingletonClass<DeckDataManager>.Instance.GetRecommend(selectGenre, CategoryType.TopsBottoms);
        CardOverAllData topsCard = SingletonClass<DeckDataManager>.Instance.GetRecommend(selectGenre, CategoryType.Tops);
        CardOverAllData bottomsCard = SingletonClass<DeckDataManager>.Instance.GetRecommend(selectGenre, CategoryType.Bottoms);
	    // Separate tops and bottoms are used when there is no TopsBottoms card, when it misses the
	    // genre but tops or bottoms matches, or when their summed AP reaches its AP. Example: 300
	    // plus 250 is 550, at least a TopsBottoms AP of 500, so tbCardId gets the tops ID and
	    // topsCardId the bottoms ID.
	    if (topsbottomCard == null || (topsbottomCard.Values.Genre != selectGenre && (topsCard.Values.Genre == selectGenre || bottomsCard.Values.Genre  == selectGenre)) || topsCard.Values.AppealPoint + bottomsCard.Values.AppealPoint >= topsbottomCard.Values.AppealPoint)
        {
            tbCardId = topsCard.Values.CardId;
            topsCardId = bottomsCard.Values.CardId;
        }
        else
        {
            // Otherwise the TopsBottoms card alone fills tbCardId and topsCardId stays an empty
            // string.
            tbCardId = topsbottomCard.Values.CardId;
        }

        // The order accessory, tbCardId, topsCardId, shoes is sent as CSV and reused as the card
        // ID array for BaseDeckData.Set.
        List<string> idList = new List<string>()
        {
            accessoryCardId,
            tbCardId,
            topsCardId,
            shoesCardId,
        };

        var csv = CSVExtentions.StringsToCSV(idList.ToArray());

        var cmd = new NwCmdLiveRecommend(LivePlayData.SaveData.MasterId, csv);
        cmd.SucceededEvent = (data) =>
        {
            // One DeckAPData is created on the first request and overwritten by Set on later ones.
            if (deckApData == null)
            {
                deckApData = new DeckAPData();
            }
                
            // Every value comes from the response except the room and birthday bonuses, which are
            // copied from the currently selected deck.
            deckApData.Set(
                    data.deck_data.total_ap,
                    data.deck_data.deck_ap,
                    data.deck_data.stage_bonus_ap,
                    data.deck_data.series_bonus_ap,
                    data.deck_data.brand_bonus_ap,
                    data.deck_data.genre_bonus_ap,
                    data.deck_data.event_costume_bonus_ap,
                    data.deck_data.oshimen_bonus_ap,
                    data.deck_data.weekly_bonus_type,
                    (float)data.deck_data.weekly_bonus_count,
                    SelectDeckData.DeckAPData.MyRoomBonusAp,
                    SelectDeckData.DeckAPData.BirthDayBonusAp,
                    data.deck_data.discordance_total_ap,
    				data.deck_data.limited_ap_attention);
		};

        NetworkManager.ExecCmd(cmd, (error) =>
        {
            if (error == null)
            {
                // A new deck is built from the recommended IDs and AP and its cards start loading;
                // it replaces the selected deck only when the popup is closed.
                var deckData = new DeckOverAllData();
                deckData.BaseDeckData.Set(SingletonClass<DeckDataManager>.Instance.SelectIdx, idList.ToArray());
                deckData.DeckAPData.Set(deckApData);
                SingletonClass<DeckDataManager>.Instance.LoadDeckCards(deckData.BaseDeckData);

                // 読込中の場合，全ての画像が読み込まれたときにポップアップが表示される
                // Observableを毎frame発行させてるのは，LoaderManagerがMonoの外にあるため
                this.UpdateAsObservable()
                    .Where(_ => LoaderManager.IsLoading == false)
                    .Take(1)    // 必ず1回だけ受け取る
                    .Subscribe(_ =>
                    {
                        // 表示する
                        CardPopUpWindow.Instance.PopUp(Card.MenuPopUp.DeckSelectRecommend, null);

                        var deckSelectRecommendData = CardPopUpWindow.Instance.PopUpObject.GetComponent<DeckSelectRecommendPopUpController>();
                        // The popup receives the current deck's total AP and the recommended total
                        // so the two can be compared.
                        deckSelectRecommendData.Set(deckData, SelectDeckData.DeckAPData.TotalAp, deckApData.TotalAp);
                        deckSelectRecommendData.OnClosed = () =>
                        {
                            SingletonClass<DeckDataManager>.Instance.SelectDeck.SetDeckOverAllData(deckData);
                            // The list entry for the selected index is refilled, and its cards are
                            // shown only once it reports IsSettingComplete, so an empty deck is
                            // never displayed.
                            DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].Setting(SingletonClass<DeckDataManager>.Instance.SelectIdx, deckData);

                            // セットが完了次第表示させる。中身が空だと，見栄えが悪いので、終わったら呼ぶ
                            this.UpdateAsObservable()
                                .Where(unit => DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].IsSettingComplete)
                                .Take(1)
                                .Subscribe(unit =>
                                {
                                    DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].SetActiveDeckCards(true);

                                    // Costume and discordance controllers are updated in the same
                                    // frame the cards become visible.
                                    costumeController.ChangeCostume(deckData);
                                    foreach (var controller in discordanceControllers)
                                    {
                                        controller.Refresh();
                                    }
                                })
                                .AddTo(gameObject);
                        };
                    });
                // Movement is enabled as soon as the request succeeds, without waiting for the
                // popup to open or close.
                canMove = true;
            }
            else
            {
                // Errors go to NwErrorProcess with no callback, so no retry follows here.
                NwErrorProcess.Analyze(error, null);
            }
        });
    }

    // -------------------------------------------------------------------------
    // ----- Animation ------------------------------------------------------

    /// <summary>
    /// チケット消費演出を行う処理
    /// </summary>
    void AnimationTicketCollect()
    {
        // Runs only after the deck data and the character have both finished loading.
        if (!(IsComplete && Character.IsLoadingFinished))
            return;

        // The BGM stops, and the narrator voice handle is kept so MoveHome, the scene change and
        // the flick cleanup can stop it.
        SingletonMonoBehaviour<CriSoundManager>.Instance.StopBgm(false);
        // ナレータのボイスを再生
        narratorVoice = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(narratorVoice002, true);

        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_decision_01, false);

        // ---------------------------------
        // キャラクターとGUIを非表示にする
        Character.gameObject.SetActive(false);
        // Character, canvases, music board, view button and menu header, footer and home button
        // are hidden; the back event in ChangeFlick restores them.
        uiCanvas.gameObject.SetActive(false);
        BonusCanvas.SetActive(false);
        musicBoard.gameObject.SetActive(false);
        ViewButton.gameObject.SetActive(false);
        Menu.Instance.SetHomeButton(false);
        Menu.Instance.Footer.gameObject.SetActive(false);
        Menu.Instance.Header.gameObject.SetActive(false);
        // ---------------------------------

        // ---------------------------------
        // チケット演出のUTを有効化する
        ticketCollectParent.SetActive(true);
        ticketCollect.Set();
        // 内部処理が実行されるように、ここでオブジェクトを有効化する
        ticketCollect.gameObject.SetActive(true);
        // ---------------------------------

        // 誕生日ボーナスのエフェクト
        if (birthDayEffect != null)
        {
            birthDayEffect.gameObject.SetActive(false);
        }

        // ----- アニメーションが終了したタイミングを取得したい
        this.UpdateAsObservable()
            .TakeUntilDestroy(this.gameObject)
            .Where(_ =>ticketCollect.TicketCollectAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
            .Take(1)
            .Subscribe(_ =>
            {
                // Runs once, on the first frame layer 0's normalizedTime exceeds 1, which is after
                // the current ticket state has played through once.
                ticketCollectParent.SetActive(false);
                ticketCollect.gameObject.SetActive(false);
                ticketCollectBgAnim.SetActive(false);

                // レアリティB以下でシリエル起動できませんからの救済処理
                var cards = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards();
                // Counts non-null cards whose CardB resource is empty. If there is at least one,
                // normal sprites are loaded for every non-null card and ChangeFlick waits until
                // LoaderManager is idle; otherwise it runs at once.
                int emptyResourceCount = cards.Where(card => card != null && card.Resource.IsEmpty(Card.CardDataType.CardB, false)).Count();

                if (emptyResourceCount > 0)
                {
                    // 枚数分のカードのリソースを読み込み
                    foreach (var card in cards)
                    {
                        if (card == null) continue;

                        SingletonClass<CardDataManager>.Instance.LoadNormalSprites(card, null);
                    }

                    // ここに入るということは、読み込みコルーチンは動いている
                    this.UpdateAsObservable()
                           .Where(unit => LoaderManager.IsLoading == false)
                           .Take(1)
                           .Subscribe(unit =>
                           {
                               ChangeFlick();
                           })
                           .AddTo(this.gameObject);
                }
                else
                {
                    ChangeFlick();
                }
            })
            .AddTo(this.gameObject);
    }

	/// <summary>
	/// フリック画面に遷移する
	/// </summary>
	private void ChangeFlick()
	{
		// The flick view uses the default viewport; the back event sets Camera3d.rect back to
		// ViewPort.
		Camera3d.rect = defaultViewPort;

		flickCanvas.gameObject.SetActive(true);
		flickCardParent.gameObject.SetActive(true);

		// 現在の回転を退避し、デフォルトの回転にする
		var unitTransRotation = UnitTrans.gameObject.transform.localEulerAngles;
		// The rotation read just before is captured by the back event closure and restored from
		// it.
		UnitTrans.gameObject.transform.localEulerAngles = unitDefaultRotation;

		// チュートリアル
		if (TutorialManager.IsEnd)
		{
			// The home button and a Return footer are offered only once the tutorial has ended;
			// during the tutorial both stay hidden.
			Menu.Instance.SetHomeButton(true);
			Menu.Instance.Footer.gameObject.SetActive(true);
			Menu.Instance.Footer.SetType(MenuFooter.Type.Return);
		}
		else
		{
			Menu.Instance.SetHomeButton(false);
			Menu.Instance.Footer.gameObject.SetActive(false);
		}

		// 「前へ戻る」イベント
		prevEvent = new MenuObject.PrevEvent(() =>
		{
			// キャラクターとGUI等を再描画
			Character.gameObject.SetActive(true);
			// The back event restores everything AnimationTicketCollect and ChangeFlick changed
			// and resumes the BGM saved in Init. Setting prevEvent to null then triggers the
			// cleanup observer created in FlickOnStart.
			CharacterShow();
			UnitTrans.gameObject.transform.localEulerAngles = unitTransRotation;
			uiCanvas.gameObject.SetActive(true);
			BonusCanvas.SetActive(true);
			musicBoard.gameObject.SetActive(true);
			ViewButton.gameObject.SetActive(true);
			Menu.Instance.Header.gameObject.SetActive(true);
			Menu.Instance.Footer.SetType(FooterType);

			Camera3d.rect = ViewPort;
			flickCanvas.gameObject.SetActive(false);
			flickCardParent.gameObject.SetActive(false);
			if (birthDayEffect != null)
			{
				birthDayEffect.gameObject.SetActive(true);
			}
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayBgm(bgmSrc);
			prevEvent = null;
			return true;
		});

		// Called after prevEvent is assigned, because FlickOnStart's cleanup waits for prevEvent
		// to become null.
		FlickOnStart();
	}

	/// <summary>
	/// フリック開始時に実行される．
	/// </summary>
	private void FlickOnStart()
	{
		// Checks the card in the selected deck's Tops slot; a TopsBottoms category there selects
		// the three-card prefab.
		bool topbottomFlag = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards()[PartsType.Tops.GetHashCode()].Values.Category == CategoryType.TopsBottoms.GetHashCode();
		var flickCard = topbottomFlag ? Instantiate(flickCardThreePrefab) : Instantiate(flickCardPrefab);
		flickCard.transform.SetParent(flickCardParent.transform, false);
		var cardFlickAnimator = flickCard.GetComponent<Animator>();

		// カードフリックアニメを終了したか？
		// アニメーション終了時にカードを破棄するためため，
		// 最初から画面に存在しないカードでフリックをやり直すのを
		// 防ぐために待たせる

		// フリック許可
		bool onPush = false;
		// マウスを押した場所を取得する．
		var observable1 = this.UpdateAsObservable()
										.Where(_ => Input.GetMouseButtonDown(0) && !Menu.IsBusy && !onPush)
										.Select(_ =>
										{
											// onPush makes presses and releases alternate, so
											// every accepted release belongs to the press before
											// it.
											onPush = true;
											return Input.mousePosition;
										})
										.TakeUntilDisable(gameObject);

		// マウスを離した場所を取得する．
		var observable2 = this.UpdateAsObservable()
										.Where(_ => Input.GetMouseButtonUp(0) && !Menu.IsBusy && onPush == true)
										.Select(_ =>
										{
											// Zip pairs the n-th press with the n-th release into
											// a delta. A delta must have y above flickDistanse and
											// lie within deltaAngle of straight up, otherwise it
											// is dropped and the next gesture is tested. Take(1)
											// ends the stream after the first accepted flick.
											onPush = false;
											return Input.mousePosition;
										})
										.TakeUntilDisable(gameObject);

        //フリック演出まとめ
        //+yのみ、30度以内、10ピクセル以上をフリック判定とする．
        //パターンは下から、左右の3つがある（カード位置による）
        var stream = observable1.Zip(observable2, (pos1, pos2) => new { x = pos2.x - pos1.x, y = pos2.y - pos1.y })//ピクセルの移動値をデフォルト位置からの移動値に
										.Where(pos => pos.y > flickDistanse && deltaAngle > Vector2.Angle(new Vector2(pos.x, pos.y), Vector2.up)) //判定
                                        .Where(_ => onPush == false)
										.Take(1)
										.Subscribe(deltaPosition =>
										{
											// finishedAnim is set by the animation's completion
											// callback, and ChangeLive starts in parallel. The
											// scene loads only once the animation has ended and
											// canPlay is true, whichever comes last.
											bool finishedAnim = false;
											StartCoroutine(cardFlickAnimator.Play(flickAnimState, () => { finishedAnim = true; }));
											ChangeLive();

											// With the footer set to None and the home button
											// hidden, the screen cannot be left while the live
											// data loads.
											Menu.Instance.Footer.SetType(MenuFooter.Type.None);
											Menu.Instance.SetHomeButton(false);

											//白板を透明にしていく．
											var col = whiteBoard.color;
											// Only the white board's alpha follows the tween value
											// over fadeEndTime; RGB stays as read before the
											// tween.
											var tween = new TweenData(gameObject, TweenType.EaseOutQuad, fadeEndTime, (val) => {
												whiteBoard.color = new Color(col.r, col.g, col.b, val);	//白の塗りを消していく
											});
											tween.Play(d => {
												// When the tween ends, the original color is
												// reapplied at alpha 1.
												col.a = 1.0f;
												whiteBoard.color = col;

												this.UpdateAsObservable()
													.Where(_ => canPlay && finishedAnim == true)
													.Take(1)
													.Subscribe(_ =>
													{
														// Inside an instant white fade, CRI binders are
														// unbound, the narrator stops and unused assets are
														// unloaded; liveSceneName, set by ChangeLive from
														// the play mode, is then loaded.
														LoaderManager.UnbindAllCpkSafe(CRI.Adx2.BinderType.All);
														// シーン遷移
														TransitionManager.Instance.FadeOut(0f, Color.white, () =>
														{
															if (narratorVoice != null)
															{
																narratorVoice.Stop();
															}
															Resources.UnloadUnusedAssets();
															SceneManager.LoadScene(liveSceneName);
														});
													})
													.AddTo(this.gameObject);
											});
										})
										.AddTo(this.gameObject);

		// Cleanup after the back event: once prevEvent is null, the flick subscription is
		// disposed, the narrator stopped and the flick card destroyed.
		this.UpdateAsObservable()
			.Where(_ => prevEvent == null)
			.Take(1)
			.Subscribe(_ =>
			{
				if (stream != null)
				{
					stream.Dispose();
				}

				if (narratorVoice != null)
				{
					narratorVoice.Stop();
				}

				if (flickCard != null)
				{
					Destroy(flickCard);
				}
			})
			.AddTo(this.gameObject);
	}
    /// <summary>
    /// 選曲確定時にライブにパフォーマンスのデータ(計算したアピールポイント等)を渡す
    /// </summary>
    private void ChangeLive()
	{
		// 選択デッキid取得(フリックが先で消えるから，ここで取得しておく...)
		int selectId = SingletonClass<DeckDataManager>.Instance.SelectIdx + 1;

		// selectId is one-based, so SelectIdx 0 is sent as deck 1. canPlay stays false until the
		// live data has loaded successfully.
		canPlay = false;

		List<string> jacketPath = new List<string>();

		// An empty jacket path list is sent with the stamina rate as a string.
		var cmd = new NwCmdLivePlay(LivePlayData.SaveData.MasterId, LivePlayData.SaveData.StaminaRate.ToString(), selectId, jacketPath);
		cmd.SucceededEvent = (data) =>
		{
			// DeckDataから取得
			var ap = SingletonClass<DeckDataManager>.Instance.DeckDatas[SingletonClass<DeckDataManager>.Instance.SelectIdx].DeckAPData;
			// The selected deck's AP converted to network form, its one-based ID and
			// bonusSeriesIds from Init go into LivePlayData before the response data itself.
			var apData = ap.GetNwAPData();

			LivePlayData.Set(selectId, apData, bonusSeriesIds);

			LivePlayData.Set(data);
		};

		NetworkManager.ExecCmd(cmd, (err) =>
		{
			if (err == null)
			{
				// Tips stay open while the live data loads in the background.
				TipsManager.Instance.Open();
				Action<bool> loadFinished = (isSucceeded) =>
				{
					// 読み込み完了後にライブ開始
					if (isSucceeded)
					{
						canPlay = true;
					}
					else
					{
						// On a load failure the header returns and the menu goes back to
						// LiveSelect after the error popup closes.
						PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
						{
							Menu.Instance.Header.gameObject.SetActive(true);
							Menu.Instance.ChangeMenu(MenuType.LiveSelect, true);
						}, PopupWindow.SizeType.Small);
					}
				};

				// 2D live game mode uses Live2D with LoadLive2DData(false), and movie mode uses
				// LiveMovie with LoadLive2DData(true). Any other mode follows the user's
				// PlayLiveTwoD setting, choosing Live with LoadLiveData or Live2D with
				// LoadLive2DData(false).
				if (LivePlayData.SaveData.PlayMode == Live.PlayType.TwoDLiveGame.GetHashCode())
				{
					liveSceneName = Live.SceneName.Live2D.ToString();
					LiveData.LoadLive2DData( (isSucceeded) =>
					{
						loadFinished.Invoke(isSucceeded);
					}, false);
				}
				else if (LivePlayData.SaveData.PlayMode == Live.PlayType.MovieLiveGame.GetHashCode())
				{
					liveSceneName = Live.SceneName.LiveMovie.ToString();
					LiveData.LoadLive2DData((isSucceeded) =>
					{
						loadFinished.Invoke(isSucceeded);
					}, true);
				}
				else
				{
                    if (UserDataLoader.SaveData.PlayLiveTwoD == false)
					{
						liveSceneName = Live.SceneName.Live.ToString();
						LiveData.LoadLiveData((isSucceeded) =>
						{
							loadFinished.Invoke(isSucceeded);
						});
					}
					else
					{
						liveSceneName = Live.SceneName.Live2D.ToString();
						LiveData.LoadLive2DData((isSucceeded) =>
						{
							loadFinished.Invoke(isSucceeded);
						}, false);
					}
				}
			}
			else
			{
				NwErrorProcess.Analyze(err, () =>
				{
					// After NwErrorProcess handles the error, any error not of type Others sends
					// the same request again. Others with one of the four listed server types
					// shows the message and returns to LiveSelect, and other server types lead to
					// no further step here.
					if (err.Type != NetworkError.ErrorType.Others)
					{
						this.ChangeLive();
					}
					else
					{
						switch (err.ServerErrorType)
						{
							case NetworkError.OtherErrorType.STAMINA_NOT_ENOUGH:
							case NetworkError.OtherErrorType.LIMITED_LIVE_ERROR:
							case NetworkError.OtherErrorType.EVENT_START_TIME_OUT:
							case NetworkError.OtherErrorType.EVENT_TICKET_NOT_ENOUGH:
							{
								PopupWindowManager.Open(err.ErrorMessage, () =>
								{
									Menu.Instance.ChangeMenu(MenuType.LiveSelect, true);
								}, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
							}
							break;
						}
					}
				});
			}
		});
	}

    // 限定ボーナス用クラス
    public class LimitedApData
    {
        public bool HasNongenreLimited { get; private set; }

        public float TopsbottomsRate { get; private set; }

        public LimitedAp[] LimitedApList { get; private set; } = null;

        public class LimitedAp
        {
            /// <summary>
            /// The server rarity is cast to Card.Rarity and the limited AP copied as is.
            /// </summary>
            public LimitedAp(NwDataLiveDeckSelect.OutParameter.LimitedApData.LimitedAp levelLimitedData)
            {
                this.Rarity = (Card.Rarity)levelLimitedData.rarity;
                this.LimitedAppealPoint = levelLimitedData.limited_ap;
            }

            public Card.Rarity Rarity { get; private set; }

            public int LimitedAppealPoint { get; private set; }
        }

        public void Set(NwDataLiveDeckSelect.OutParameter.LimitedApData limitedData)
        {
            HasNongenreLimited = limitedData.has_nongenre_limited;
            float topsbottomsRate = 1.0f;
            // A topsbottoms_rate that cannot be parsed, including null, falls back to 1.0; for
            // example "1.5" gives 1.5 and "abc" gives 1.0.
            if (!float.TryParse(limitedData.topsbottoms_rate, out topsbottomsRate))
            {
                topsbottomsRate = 1.0f;
            }
            TopsbottomsRate = topsbottomsRate;

            // A missing or empty list leaves LimitedApList null, so readers must check for null
            // before indexing.
            if (limitedData.limited_ap_list?.Length > 0)
            {
                this.LimitedApList = new LimitedAp[limitedData.limited_ap_list.Length];
                for (int i = 0; i < limitedData.limited_ap_list.Length; i++)
                {
                    this.LimitedApList[i] = new LimitedAp(limitedData.limited_ap_list[i]);
                }
            }
            else
            {
                this.LimitedApList = null;
            }
        }

        /// <summary>
        /// Clears each entry but keeps the array and its length, along with the other two
        /// properties.
        /// </summary>
        public void Release()
        {
            if (this.LimitedApList != null)
            {
                for (int i = 0; i < this.LimitedApList.Length; i++)
                {
                    this.LimitedApList[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Releases the limited AP data and clears the property so the discordance controllers' shared
    /// instance is emptied.
    /// </summary>
    protected override void OnDestroy()
    {
        if (LimitedAppealPointData != null)
        {
            LimitedAppealPointData.Release();
            LimitedAppealPointData = null;
        }
    }
}
