/*
 * Drives the home menu screen. Init calls the home API and keeps the response in the static
 * NwData. It then refreshes the present and friend-request badges, loads the event icon and
 * banners, and loads the home character. Only when all of these succeed does it call FirstAction,
 * which shows the entry popups one after another. Each popup step starts the next only from its
 * completion callback. The order is: comeback offer, new-user bonus, every event login bonus,
 * premium bonus, daily bonus, notifications and two manuals. The chain ends by enabling purchases,
 * voice, news, the illustration-change rule and the review guide. Start separately wires the
 * button handlers, and the public static helpers let other screens start an event.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using VELBEVEX.Network;
using MonoBehaviourExtension;

/// <summary>
/// Every path through Init ends in base.Init(finished). On a failed step, networkError or
/// systemError is set first, and FirstAction runs only on full success.
/// </summary>
public class MenuTop : MenuObject
{
    /// <summary>
    /// Static, so it is shared by every instance for the life of the process. It is passed to
    /// NwCmdHome and cleared after the first successful home call. While it is true, the
    /// premium-ticket card refresh in ExecHomeApi is skipped.
    /// </summary>
    private static bool isFirstAccess = true;
    /// <summary>
    /// レビュー案内から起動
    /// </summary>
    private static bool isReviewGuide;

    /// <summary>
    /// Write-only from outside. FirstAction reads the flag at the end of its chain and clears it
    /// before opening the review guide, so one setting yields at most one guide.
    /// </summary>
    public static bool IsReviewGuide
    {
        set { isReviewGuide = value; }
    }

    [SerializeField] private MenuHomeChara homeChara = default;
    [SerializeField] private Button presentButton = default;
    [SerializeField] private Button newsButton = default;
    [SerializeField] private Button eventButton = default;
    [SerializeField] private Button friendButton = default;
    [SerializeField] private MenuBanner banner = default;
    [SerializeField] private GameObject scenarioNewObj = default;
    [SerializeField] private NumberSprites presentValue = default;
    [SerializeField] private GameObject presentNum = default;
    [SerializeField] private NumberSprites approvalFriendValue = default;
    [SerializeField] private GameObject approvalFriendNum = default;
    [SerializeField, HideInInspector] private MenuNewsList newsListPrefab = default;
    [SerializeField, HideInInspector] private MenuHistoryNewsList historyNewsListPrefab = default;
    [SerializeField, HideInInspector] private MenuNewsInfo newsInfoPrefab = default;
    [SerializeField] private PresentBoxPopUpController presentListCustomParts = default;
    [SerializeField] private LoginBonusPopUpController loginBonusCustomParts = default;
    [SerializeField] private EventLoginBonusPopUpController eventLoginBonusCustomParts = default;
    [SerializeField] private Button dressBattleButton = default;
    [SerializeField] private Button gachaButton = default;
    [SerializeField] private CardGetAnimationController cardGetAnime = default;
    [SerializeField] private CardGetListController getListPref = default;
    [SerializeField] private Button illustChangeTransitButton = null;
    /// <summary>
    /// Shared parent for the review guide, comeback popup and illustration-change rule. Each of
    /// them activates it before attaching its instance.
    /// </summary>
    [SerializeField] private GameObject ruleRes = null;
    [SerializeField] private BaseRuleController illustChangeRulePrefab = null;
    /// <summary>
    /// Passed to the Create call of each popup parented under ruleRes.
    /// </summary>
    [SerializeField] private Image blockImage = null;
    [SerializeField] private BaseRichTitlePopup reviewGuidancePrefab = null;
    [SerializeField] private NewUserLoginBonus NewUserLoginBonus;
    [SerializeField] private PremiumLoginBonus premiumLoginBonus;
    [SerializeField] private ComebackPopup comebackPrefab;

    //フッター
    [SerializeField] private Button myroomButton = default;
    [SerializeField] private Button shopButton = default;
    [SerializeField] private Button itemExchangeButton = default;
    [SerializeField] private Button cardButton = default;
    [SerializeField] private Button scenarioButton = default;
    [SerializeField] private Button optionButton = default;

    /// <summary>
    /// イラスト変更機能の説明文
    /// </summary>
    private BaseRuleController illustChangeRule = null;
    /// <summary>
    /// イラスト変更機能の説明文データ(プレハブ複数で参照)
    /// </summary>
    private RuleData illustChangeRuleData = null;

    //APIで受け取ったデータを保持する場所
    public static NwDataHome.OutParameter NwData { get; set; }

    /// <summary>
    /// 会話中のホームキャラクターの声を再生してよいかどうか
    /// </summary>
    public bool CanPlayVoice
    {
        // Forwards to homeChara. The present box turns voice off while it is open, and FirstAction
        // turns it on only after the whole entry-popup chain ends.
        get { return homeChara.CanPlayVoice; }
        set { homeChara.CanPlayVoice = value; }
    }

    /// <summary>
    /// 現在有効なイベントのバナー。
    /// </summary>
    private NwDataHome.OutParameter.EventBanner[] eventBanner = null;
    /// <summary>
    /// 今何日目のログインボーナスを表示しているか
    /// </summary>
    private int loginBonusProgress = 0;
    /// <summary>
    /// 今何番目のお知らせを表示しているか
    /// </summary>
    private int notificationProgress = 0;
    /// <summary>
    /// 承認リクエストの数
    /// </summary>
    private int approvalFriendCount = 0;

    [SerializeField]
    private GameObject shopButtonObj;

    /// <summary>
    /// Buttons are wired here, independently of Init and the home API. ObserveEveryValueChanged
    /// checks PresentCount each frame. It reruns UpdatePresentNum whenever the count changes, so
    /// the badge also follows changes made by other screens.
    /// </summary>
    void Start()
    {
        //ボタン系の初期化
        InitLeftButton();
        InitCenterButton();
        InitFooterButton();
        // プレゼントボックスの残りに応じて表示を変更する
        this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.PresentCount)
            .Subscribe(_ => UpdatePresentNum());
    }

    /// <summary>
    /// 左側のボタン群の初期化
    /// </summary>
    void InitLeftButton()
    {
        // フレンドボタンが押されたら、
        friendButton.OnClickAsObservable()
           .Subscribe(_ =>
           {
               // The Friend screen reads these statics. approvalCount comes from the
               // approval_count of the last successful home call.
               Friend.isRemainSetting = false;
               Friend.approvalCount = approvalFriendCount;
               SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Friend);
           })
           .AddTo(this);

        //プレゼンボックスボタン
        presentButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                // Voice stays off until PopupPresentBox's close callback sets it back to true.
                CanPlayVoice = false;
                PopupPresentBox();
            })
            .AddTo(this);

        // お知らせボタンを押した時
        newsButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                //お知らせポップアップ
                SingletonMonoBehaviour<MenuNewsPopup>.Instance.OpenNewsPopup();
            })
            .AddTo(this);

        // イラスト変更ボタンを押した時
        illustChangeTransitButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.HomeIllustChange);
            })
            .AddTo(this);
    }

    /// <summary>
    /// 中央上側のボタン群の初期化
    /// </summary>
    void InitCenterButton()
    {
        // ドレスバトル
        dressBattleButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.DressTop);
          });

        // ガシャ
        gachaButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              // Goes through the public tap handler below, so the button and any other caller
              // change menus the same way.
              OnCarddass();
          });
    }

    /// <summary>
    /// 一番下のメニューボタン群の初期化
    /// </summary>
    void InitFooterButton()
    {
        // マイルーム
        myroomButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              // Each footer button only forwards to its public On handler or to ChangeMenu. None
              // of them touches NwData.
              OnMyRoom();
          });

        // アイテム交換
        itemExchangeButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              OnItemExchange();
          });

        // ショップ
        shopButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              OnFcShop();
          });

        // カード
        cardButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              OnCard();
          });

        // Chapter
        scenarioButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.ScenarioTop);
          });

        // 設定
        optionButton.OnClickAsObservable()
          .Subscribe(_ =>
          {
              OnMenu();
          });
    }

    /// <summary>
    /// まだ一度も初期化していない時に実行される初期化
    /// 画像のロード物を参照する場合はここを使用する
    /// </summary>
    public override void Init(Action finished)
    {
        // Everything after this reads NwData, so the home API must succeed before badges, banners
        // or the character are touched.
        ExecHomeApi(() =>
        {
            //「プレゼント」を更新
            UpdatePresentNum();

            //「承認リクエスト」を更新
            UpdateApprovalFriendNum();

            //新着の「Chapter」アイコンを更新
            scenarioNewObj.SetActive(SingletonClass<GameData>.Instance.UserData.UnreadFlags.IsUnreadAll());

            // Banners load before the character. A banner failure skips homeChara.Load entirely,
            // and FirstAction is then never reached.
            LoadBanners(() =>
            {
                // The character is built from the API's message data. force_home_cardid is passed
                // last, after the success and failure callbacks.
                homeChara.Load(
                    NwData.message_data,
                    () =>
                    {
                        // base.Init runs before the tutorial step and FirstAction, so the menu
                        // reports itself ready before the entry popups start.
                        base.Init(finished);

                        //チュートリアル進行
                        if (!Tutorial.TutorialManager.IsEnd)
                        {
                            Tutorial.TutorialManager.Next();
                        }

                        FirstAction();
                    },
                    () =>
                    {
                        // A failed character asset download is reported as DownloadAsset. No entry
                        // popups are shown.
                        systemError = SystemErrorType.DownloadAsset;
                        base.Init(finished);
                    },
                    NwData.force_home_cardid
                );
            }, () =>
            {
                // Reached when the event icon or the banners fail to load.
                systemError = SystemErrorType.DownloadAsset;
                base.Init(finished);
            });
        }, (error) =>
        {
            // The error is stored for base.Init to handle. NwData is not used on this path.
            this.networkError = error;
            base.Init(finished);
        });
    }

    /// <summary>
    /// バナー画像をロードする
    /// </summary>
    private void LoadBanners(Action succeededEvent, Action errorEvent)
    {
        //初期化
        EventLiveTopController.SelectEventId = 0;

        // SelectEventId is reset just above, so no event id from an earlier visit is kept. An
        // event_id of zero or less means no active event; the event button is then neither
        // subscribed nor shown here.
        if (0 < NwData.event_id)
        {
            //イベントボタンを押したら初プレイなら会話、2回目以降はイベントトップへ
            eventButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                // is_event_initial picks the path. On the first play, LoadEventScenario may show a
                // special scenario before the event top. Otherwise the event top opens directly.
                if (NwData.is_event_initial)
                {
                    LoadEventScenario(NwData.event_id);
                }
                else
                {
                    PlayEvent(NwData.event_id);
                }
            })
            .AddTo(gameObject);

            // The icon asset name is built from EventIconFileFormat with the event id as its
            // argument.
            string eventIconFile = string.Format(GameMaster.GetData<AssetName>().EventIconFileFormat, NwData.event_id);
            LoaderManager.LoadData<Sprite>(eventIconFile,
            (assetName, asset) =>
            {
                // The banners start only after the icon has loaded. A null icon calls errorEvent,
                // so banner setup is skipped and Init reports a DownloadAsset error.
                if (asset != null)
                {
                    eventButton.gameObject.SetActive(true);
                    eventButton.image.sprite = asset;
                    banner.InitBanner(eventBanner, succeededEvent, errorEvent, (bannerId, type, linkName) => MenuBanner.ClickBanner(bannerId, type, linkName));
                }
                else
                {
                    errorEvent();
                }
            });
        }
        else
        {
            // Without an event, the banners initialise at once from eventBanner, which ExecHomeApi
            // copied from the response.
            banner.InitBanner(eventBanner, succeededEvent, errorEvent, (bannerId, type, linkName) => MenuBanner.ClickBanner(bannerId, type, linkName));
        }
    }

    /// <summary>
    /// Clears static scenario and dress state kept by earlier screens before the entry popups
    /// start.
    /// </summary>
    private void FirstAction()
    {
        //自分で始めたプロデュースの状態を初期化する
        Scenario.ScenarioEventList.ResetPageSetting();
        Scenario.ScenarioListApi.Release(Scenario.ScenarioType.Event);

        // ドレスリストデータを初期化
        Dress.DressTop.ReleaseStaticDataList();

        //ログインボーナス初期化
        loginBonusProgress = 0;

        // The nesting fixes the popup order. Each step calls the next only when its popup is
        // closed or it has nothing to show, so two popups never overlap.
        OpenComebackPopup(() =>
        {
            OpenNewUserLoginBonus(() =>
            {
               EventLoginBonusExcute(() =>
               {
                   // The premium and daily steps report whether they showed anything. The final
                   // step uses this to decide whether to open the news popup.
                   OpenPremiumLoginBonus((isPremiumBonus) =>
                   {
                       LoginBonusExcute((isLoginBonus) =>
                       {
                           // Reset before OpenNotifications walks notification_list from index 0.
                           notificationProgress = 0;
                           OpenNotifications(() =>
                           {
                               SingletonMonoBehaviour<Manual.ManualManager>.Instance.Show(Manual.ManualType.OshimenSelect, () =>
                               {
                                   SingletonMonoBehaviour<Manual.ManualManager>.Instance.Show(Manual.ManualType.Notification, () =>
                                   {
                                       //ガシャ課金終了待ち
                                       if (Tutorial.TutorialManager.IsEnd)
                                       {
                                           // The purchase manager starts only after the tutorial
                                           // has ended. Its two callbacks handle gacha and item
                                           // purchases reported through it.
                                           var productIdList = SingletonClass<GameData>.Instance.ProductIdList;
                                           SingletonMonoBehaviour<Purchase.PurchaseManager>.Instance.Initialize(productIdList, this.OnGachaPurchaseSucceeded, this.OnItemPurchaseSucceeded);
                                       }

                                       //タッチセリフを再生する
                                       CanPlayVoice = true;

                                       //ログインボーナスかお知らせが起動したらお知らせを見れるようボタンを生成して表示
                                       bool isOpenNews = isPremiumBonus || isLoginBonus;
                                       // The rule callback is registered before the news popup
                                       // opens, so reading the news triggers the rule. Without any
                                       // bonus, the rule opens directly, but only after the
                                       // tutorial. If neither bonus was shown and the tutorial is
                                       // still running, the rule is not shown.
                                       if (isOpenNews)
                                       {
                                           //NwDataが削除された後に説明文を開くように、先に「おしらせ」を
                                           //表示の登録、「おしらせ」を開く際に説明文が始動するようにする
                                           if (!UserDataLoader.SaveData.IsReadIllustChangeRule)
                                           {
                                               SingletonMonoBehaviour<MenuNewsPopup>.Instance.CallBackEvent = OpenIllustChangeRule;
                                           }
                                           SingletonMonoBehaviour<MenuNewsPopup>.Instance.OpenNewsPopup();
                                       }
                                       else if (Tutorial.TutorialManager.IsEnd)
                                       {
                                           if(!UserDataLoader.SaveData.IsReadIllustChangeRule)
                                           {
                                               OpenIllustChangeRule();
                                           }
                                       }

                                       //レビュー依頼を開く
                                       if (isReviewGuide)
                                       {
                                           // Cleared before the guide opens, so the next
                                           // FirstAction does not open it again unless
                                           // IsReviewGuide is set anew.
                                           isReviewGuide = false;
                                           OpenReviewGuidance();
                                       }
                                   });
                               });
                           });
                       });
                   });
               });
            });
        });
    }

    /// <summary>
    /// 新規登録時限定ログインボーナスを開く
    /// </summary>

    void OpenNewUserLoginBonus(Action completeEvent)
    {
        // Shown only when the data exists and has a positive bonus_id. Otherwise the chain
        // continues at once.
        if (NwData.new_user_login_bonus_data != null && NwData.new_user_login_bonus_data.bonus_id > 0)
        {
            var bonus = Instantiate(NewUserLoginBonus);
            bonus.Init(NwData.new_user_login_bonus_data, () =>
            {
                var window = PopupWindowManager.OpenCustom(bonus.gameObject);
                // Waits for the first frame on which the window is no longer animating. Take(1)
                // then makes the effects and get animation start exactly once.
                this.UpdateAsObservable()
                    .Where(_ => !window.IsAnime)
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        //全部表示でも参照するのでチェックを付ける
                        bonus.DisplayEffects(true);
                        bonus.PlayGetAnime(() =>
                        {
                            window.Close(() =>
                            {
                                // The instance is destroyed only after the window's close
                                // animation, and the chain goes on after that.
                                Destroy(bonus.gameObject);
                                completeEvent();
                            });
                        });
                    })
                    .AddTo(this);
            });
        }
        else
        {
            completeEvent();
        }
    }

    /// <summary>
    /// プレミアムログインボーナスを開く
    /// </summary>

    void OpenPremiumLoginBonus(Action<bool> completeEvent)
    {
        // Same flow as the new-user bonus. It reports true only when a premium bonus was actually
        // shown, and false when it was skipped.
        if (NwData.premium_login_bonus_data != null && NwData.premium_login_bonus_data.bonus_id > 0)
        {
            var bonus = Instantiate(premiumLoginBonus);
            bonus.Init(NwData.premium_login_bonus_data, () =>
            {
                var window = PopupWindowManager.OpenCustom(bonus.gameObject);
                this.UpdateAsObservable()
                    .Where(_ => !window.IsAnime)
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        //全部表示でも参照するのでチェックを付ける
                        bonus.DisplayEffects(true);
                        bonus.PlayGetAnime(() =>
                        {
                            window.Close(() =>
                            {
                                Destroy(bonus.gameObject);
                                completeEvent(true);
                            });
                        });
                    })
                    .AddTo(this);
            });
        }
        else
        {
            completeEvent(false);
        }
    }

    /// <summary>
    /// レビューガイダンスの表示
    /// </summary>
    void OpenReviewGuidance()
    {
        // When the title texture does not load, LoadTexture calls nothing, so no guide appears and
        // nothing else waits on it.
        var reviewTitleFile = string.Format(GameMaster.GetData<AssetName>().ReviewTitleFormat);
        LoadTexture(reviewTitleFile, (tex) =>
        {
            if (tex != null)
            {
                var review = Instantiate(reviewGuidancePrefab);
                ruleRes.gameObject.SetActive(true);
                review.transform.SetParent(ruleRes.transform, false);
                review.Create(tex, blockImage, () =>
                {
                    // The guide's action callback opens the store page.
                    UniStoreOpener.OpenStore();
                });

                // IsClosed is checked every frame, and the instance is destroyed on the first
                // frame it reads true.
                this.UpdateAsObservable().Where(unit => review.IsClosed).Take(1).Subscribe(unit =>
                {
                    Destroy(review.gameObject);
                }).AddTo(gameObject);
            }
        });
    }

    /// <summary>
    /// 復帰時購入ポップアップを開く
    /// </summary>
    void OpenComebackPopup(Action completeEvent)
    {
        // An empty or null comeback_item_message skips the popup, and the chain continues at once.
        if (!string.IsNullOrEmpty(NwData.comeback_item_message))
        {
            var comebackTitleFile = string.Format(GameMaster.GetData<AssetName>().ComebackTitleFormat);
            // The texture is loaded directly so that a failed load still calls completeEvent and
            // the later entry popups run.
            LoaderManager.LoadData<Texture2D>(comebackTitleFile, (assetName, tex) =>
            {
                if (tex != null)
                {
                    var clone = Instantiate(comebackPrefab);
                    ruleRes.gameObject.SetActive(true);
                    clone.transform.SetParent(ruleRes.transform, false);
                    var message = NwData.comeback_item_message;

                    clone.Create(message, tex, blockImage);

                    // completeEvent runs only after the popup has closed and been destroyed. This
                    // keeps the next entry popup from opening over it.
                    this.UpdateAsObservable().Where(unit => clone.IsClosed).Take(1).Subscribe(unit =>
                    {
                        Destroy(clone.gameObject);
                        completeEvent();
                    }).AddTo(gameObject);
                }
                else
                {
                    completeEvent();
                }
            });
        }
        else
        {
            completeEvent();
        }
    }

    /// <summary>
    /// スプライトの取得(よく使用するロード処理)
    /// </summary>
    void LoadTexture(string path, Action<Texture2D> successEvent)
    {
        // successEvent runs only for a non-null texture. A failed load calls nothing, so callers
        // that must continue have to load directly, as OpenComebackPopup does.
        LoaderManager.LoadData<Texture2D>(path,
        (assetName, asset) =>
        {
            if (asset != null)
            {
                successEvent(asset);
            }
        });
    }

    /// <summary>
    /// ガシャ課金成功時の処理
    /// </summary>
    private void OnGachaPurchaseSucceeded(NwDataPurchasePlayGacha.OutParameter param)
    {
        //ガシャ課金データを更新
        SingletonClass<GameData>.Instance.UserData.Set(param.user_data);

        //受領アニメーション用コンテンツ初期化
        var getCardDatas = new List<GetCardData>();
        // Each purchased card is wrapped in a GetCardData with a fresh CardOverAllData, filled by
        // SetValueData, keeping its is_new flag.
        foreach (var CardDatum in param.get_card_list)
        {
            var getData = new GetCardData(0, new CardOverAllData(), CardDatum.is_new, null);

            getData.CardData.SetValueData(CardDatum);
            getCardDatas.Add(getData);
        }

        //既所持カードを強化した場合、既所持カード強化情報を更新
        if (param.update_card_list != null)
        {
            // Entries in update_card_list are existing cards whose data changed. They are merged
            // into the card manager.
            foreach (var updateData in param.update_card_list)
            {
                SingletonClass<CardDataManager>.Instance.AddValueData(updateData);
            }
        }

        //新規カードを取得した場合、カードデータを更新
        var isPresent = param.update_card_list == null || param.update_card_list.Length == 0;
        // isPresent is true when update_card_list is null or empty. For example, a list of length
        // 0 gives true, and a list of length 2 gives false. The animation starts only after the
        // card resources have loaded.
        SingletonClass<CardDataManager>.Instance.LoadCardResources(getCardDatas, (getCards) =>
        {
            this.PlayGetCardAnimation(getCards, isPresent);
        });
    }

    /// <summary>
    /// 通常課金アイテム所得成功時の処理
    /// </summary>
    private void OnItemPurchaseSucceeded()
    {
        // Shows a small text popup with a Close button. Its callback does nothing.
        var message = VELBEVEX.TextManager.Get(VELBEVEX.TextType.Purchase.ItemPurchaseResumeMessage);
        PopupWindowManager.Open(message, () => { }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
    }

    /// <summary>
    /// カード取得アニメーションの開始
    /// </summary>
    private void PlayGetCardAnimation(GetCardData[] getCardList, bool isPresent)
    {
        // The menu object and the menu canvas are hidden for the whole animation. Every ending
        // path below restores both.
        var getAnime = Instantiate(cardGetAnime);
        var situation = CardGetAnimationController.CardGetSituation.PremiumGacha;

        gameObject.SetActive(false);
        SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(false);

        getAnime.PlayAnimation(situation, getCardList, () =>
        {
            var cardCount = getCardList.Length;
            var dispScreen = Instantiate(getListPref);

            // A single card goes to the single-card screen, and the animation object is kept until
            // that screen closes. Several cards go to a list, and the animation object is
            // destroyed before the list shows.
            if (cardCount == 1)
            {
                dispScreen.SetSingle(getCardList[0].CardData, isPresent, () =>
                {
                    SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(true);
                    Destroy(getAnime.gameObject);
                    gameObject.SetActive(true);
                    BgmManager.Prev();
                });
            }
            else
            {
                Destroy(getAnime.gameObject);
                dispScreen.SetMultiple(getCardList, isPresent, () =>
                {
                    SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(true);
                    // On the multi-card path, closing also resets the background texture and
                    // releases the shown cards' data before the menu reappears.
                    SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(BgTexture, false, true, MenuBackGroundController.PivotPoint.Middle);
                    SingletonClass<CardDataManager>.Instance.ReleaseCardDatas(getCardList.Select(getCard => getCard.CardData).ToArray());
                    gameObject.SetActive(true);
                    BgmManager.Prev();
                });
            }
        });
    }

    /// <summary>
    /// Home API 実行
    /// </summary>
    void ExecHomeApi(Action completedEvent, Action<NetworkError> errorEvent)
    {
        // isFirstAccess is read at creation, so the request carries its value from before this
        // call.
        NwCmdHome cmd = new NwCmdHome(isFirstAccess);
        // NwData is assigned in the command's success event, before the callback below runs, so
        // that callback can read the new response.
        cmd.SucceededEvent = (data) => NwData = data;

        NetworkManager.ExecCmd(cmd, (error) =>
        {
            if (error == null)
            {
                // The order matters here. User data is stored first, then the banner list and
                // approval count are copied, and only then does Init continue.
                Action updateUserData = () =>
                {
                    //ユーザーデータを保持
                    SingletonClass<GameData>.Instance.UserData.Set(NwData.user_data);

                    this.eventBanner = NwData.event_banner_list;
                    this.approvalFriendCount = NwData.approval_count;

                    completedEvent();
                };

                // チュートリアル終了済み、かつ、初回アクセスでなく、かつ、プレミアムガシャチケット数が変わってたらカードを更新
                if (Tutorial.TutorialManager.IsEnd && !isFirstAccess && SingletonClass<GameData>.Instance.UserData.PremiumGachaTicket != NwData.user_data.premium_ticket)
                {
                    // The ticket check compares the stored user data with the response before
                    // updateUserData overwrites it. When the count changed, all cards are
                    // refreshed first, and updateUserData runs as the refresh callback.
                    SingletonClass<CardDataManager>.Instance.RefreshAllCards(updateUserData);
                }
                else
                {
                    //ユーザーデータを保持
                    updateUserData();
                }
                // Cleared only on success. A failed first call therefore still sends the
                // first-access flag on the next attempt.
                isFirstAccess = false;
            }
            else
            {
                // On failure NwData is not read, and no user data is stored.
                errorEvent(error);
            }
        });
    }

    /// <summary>
    /// 「プレゼント」を更新
    /// </summary>
    public void UpdatePresentNum()
    {
        // The badge object is hidden when the count is zero. The number is still set on it.
        presentValue.SetScore(SingletonClass<GameData>.Instance.UserData.PresentCount);
        presentNum.SetActive(SingletonClass<GameData>.Instance.UserData.PresentCount > 0);
    }

    /// <summary>
    /// 「承認リクエスト」を更新
    /// </summary>
    public void UpdateApprovalFriendNum()
    {
        // Uses the count cached by ExecHomeApi, so it shows the value from the last home call.
        approvalFriendValue.SetScore(approvalFriendCount);
        approvalFriendNum.SetActive(approvalFriendCount > 0);
    }

    /// <summary>
    /// ログインボーナスの処理
    /// </summary>
    void LoginBonusExcute(Action<bool> completedEvent)
    {
        // The daily bonus is shown only when both login_bonus_data and its bonus_list are present
        // (an empty list has no day to show); the bool tells FirstAction whether it was shown.
        if (NwData.login_bonus_data != null && NwData.login_bonus_data.bonus_list != null && 0 < NwData.login_bonus_data.bonus_list.Length)
        {
            LoginBonusPopUpController loginBonusList = Instantiate(loginBonusCustomParts) as LoginBonusPopUpController;
            loginBonusList.Init(NwData.login_bonus_data, () =>
            {
                var window = PopupWindowManager.OpenCustom(loginBonusList.gameObject);
                // Closing the bonus window destroys the popup and reports true, which makes
                // FirstAction open the news popup.
                loginBonusList.SetWindow(window, () =>
                {
                    window.Close(() =>
                    {
                        Destroy(loginBonusList.gameObject);
                        window = null;
                        completedEvent(true);
                    });
                });
            });
        }
        else
        {
            completedEvent(false);
        }
    }

    /// <summary>
    /// イベントログインボーナスの処理
    /// </summary>
    void EventLoginBonusExcute(Action completedEvent)
    {
        // Walks event_login_bonus_list from loginBonusProgress and shows one popup per entry.
        // Entries that are null or have no bonus_list are skipped. For example, with three entries
        // and a null middle one, entry 0 shows, entry 1 is skipped, entry 2 shows, and at index 3
        // the chain completes.
        if (NwData.event_login_bonus_list != null && loginBonusProgress < NwData.event_login_bonus_list.Length)
        {
            NwDataHome.OutParameter.EventLoginBonus eventLoginBonus = NwData.event_login_bonus_list[loginBonusProgress];
            if (eventLoginBonus != null && eventLoginBonus.bonus_list != null)
            {
                EventLoginBonusPopUpController eventLoginBonusList = Instantiate(eventLoginBonusCustomParts) as EventLoginBonusPopUpController;
                eventLoginBonusList.Init(eventLoginBonus, () =>
                {
                    var window = PopupWindowManager.OpenCustom(eventLoginBonusList.gameObject);
                    eventLoginBonusList.SetWindow(window, () =>
                    {
                        window.Close(() =>
                        {
                            Destroy(eventLoginBonusList.gameObject);
                            window = null;
                            loginBonusProgress++;
                            // The next entry is shown only after this window has closed, so event
                            // bonus popups never overlap.
                            EventLoginBonusExcute(completedEvent);
                        });
                    });
                });
            }
            else
            {
                loginBonusProgress++;
                EventLoginBonusExcute(completedEvent);
            }
        }
        else
        {
            completedEvent();
        }
    }
    /// <summary>
    /// お知らせ群を開く。
    /// </summary>
    void OpenNotifications(Action completedEvent)
    {
        // Same walk as the event bonuses, driven by notificationProgress. Null entries or empty
        // messages are skipped, and each popup's callback moves to the next one.
        if (NwData.notification_list != null && notificationProgress < NwData.notification_list.Length)
        {
            var notification = NwData.notification_list[notificationProgress];
            if (notification != null && !string.IsNullOrEmpty(notification.message))
            {
                PopupWindowManager.Open(notification.message, () =>
                {
                    notificationProgress++;
                    OpenNotifications(completedEvent);
                }, null, null);
            }
            else
            {
                notificationProgress++;
                OpenNotifications(completedEvent);
            }
        }
        else
        {
            completedEvent();
        }
    }
    /// <summary>
    /// プレゼントボックスを表示
    /// </summary>
    void PopupPresentBox()
    {
        // The popup is shown only after LoadData's callback, so the window opens with the present
        // list already loaded.
        var presentList = Instantiate(presentListCustomParts);
        presentList.LoadData(() =>
        {
            presentList.gameObject.SetActive(true);
            var window = PopupWindowManager.OpenCustom(presentList.gameObject);

            presentList.SetWindow(window, () =>
            {
                window.Close(() =>
                {
                    CanPlayVoice = true;
                    // Voice comes back as the window closes. The instance itself is destroyed one
                    // frame later.
                    this.DelayFrame(1, () =>
                    {
                        Destroy(presentList.gameObject);
                    });
                });
            });
        });
    }

    /// <summary>
    /// 特殊な条件を満たした専用シナリオをロードしたあとイベントトップへ
    /// </summary>
    public static void LoadEventScenario(int eventId)
    {
        // Static, so other screens can call it without a MenuTop instance. The event info is
        // fetched from the server before the choice is made.
        NwCmdLiveEventInfo cmd = new NwCmdLiveEventInfo(eventId);
        NetworkManager.ExecCmd(cmd, err =>
        {
            if (err == null)
            {
                EventLiveTopController.EventInfo = cmd.Data.OutParam;
                NwDataLiveEventInfo.OutParameter.EventData eventData = EventLiveTopController.EventInfo.event_data;
                // The special scenario plays only when the event data has a positive event_id and
                // its scenario has a positive corner_id. In every other case the flow falls back
                // to PlayEvent.
                if (eventData != null && 0 < eventData.event_id && eventData.scenario_data != null && 0 < eventData.scenario_data.corner_id)
                {
                    EventLiveTopController.SelectEventId = eventId;
                    Scenario.Scenario.PlayData = new Scenario.ScenarioData(
                        eventData.event_id,
                        eventData.scenario_data.corner_id,
                        eventData.scenario_data.story_title
                    );
                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Scenario);
                }
                else
                {
                    PlayEvent(eventId);
                }
            }
            else
            {
                // On a network error, NwErrorProcess handles it and the menu does not change.
                NwErrorProcess.Analyze(err);
            }
        });
    }

    /// <summary>
    /// 指定したイベントを開始
    /// </summary>
    public static void PlayEvent(int eventId)
    {
        // SelectEventId must be set before the menu change, so the event top reads the right
        // event.
        EventLiveTopController.SelectEventId = eventId;
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.EventLiveTop);
    }

    /// <summary>
    /// イラスト変更機能オープン時に、説明文を開く処理
    /// </summary>
    private void OpenIllustChangeRule()
    {
        // The read flag is saved at once, so the rule is not shown again even if the user never
        // returns to this menu. The news callback is cleared so that opening the news later does
        // not show the rule again.
        if (!UserDataLoader.SaveData.IsReadIllustChangeRule)
        {
            //メニューに戻ってこなくても見れるようにセーブ
            UserDataLoader.SaveData.IsReadIllustChangeRule = true;
            UserDataLoader.Save();
            //「最新のお知らせ」を開く時にコールバックするのを作っていれば解除する
            SingletonMonoBehaviour<MenuNewsPopup>.Instance.CallBackEvent = null;
        }

        // Reuses an existing instance if there is one. Once closed, the instance is destroyed and
        // the field is nulled, so the next call creates a fresh one.
        Action showRule = () =>
        {
            illustChangeRule = illustChangeRule ?? Instantiate(illustChangeRulePrefab);
            ruleRes.gameObject.SetActive(true);
            illustChangeRule.transform.SetParent(ruleRes.transform, false);
            illustChangeRule.Create(illustChangeRuleData,blockImage);
            this.UpdateAsObservable().Where(unit => illustChangeRule.IsClosed).Take(1).Subscribe(unit =>
            {
                Destroy(illustChangeRule.gameObject);
                illustChangeRule = null;
            }).AddTo(this.gameObject);
        };

        // The rule data is cached in illustChangeRuleData after the first load, and later calls
        // show the rule without loading it again.
        if (illustChangeRuleData != null)
        {
            showRule();
        }
        else
        {
            // アセット名作成
            var assetName = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat, MenuRule.MenuRule.HomeIllust.ToString());
            // アセットをロード
            LoaderManager.LoadData<RuleData>(assetName,
                (name, data) =>
                {
                    // イラスト変更機能説明文データ受け取り
                    illustChangeRuleData = data;
                    // showRule runs with whatever the loader returned, and that value is also what
                    // gets cached.
                    showRule();
                });
        }
    }

    /// <summary>
    /// マイルームボタン,マイルームフッターボタンタップ時の処理
    /// </summary>
    public void OnMyRoom()
    {
        // The my-room manager's flag is set before the menu change, so it is already set when the
        // my-room screen opens.
        SingletonClass<MyroomDataManager>.Instance.IsExecMyroom = true;
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.NewMyRoom);
    }

    /// <summary>
    /// LIVEボタンタップ時の動作
    /// </summary>
    public void OnLive()
    {
        // 楽曲のアンバインドとプレビューのアンバインドを行っておく
        LoaderManager.UnbindAllCpkSafe(CRI.Adx2.BinderType.Music);
        LoaderManager.UnbindAllCpkSafe(CRI.Adx2.BinderType.Preview);
        // The scenario binder is unbound as well, along with music and preview, before the live
        // select screen opens.
        LoaderManager.UnbindAllCpkSafe(CRI.Adx2.BinderType.Scenario);
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.LiveSelect);
    }

    /// <summary>
    /// CARDDASSボタンタップ時の動作
    /// </summary>
    public void OnCarddass()
    {
        // These tap handlers only switch menus. They read no NwData, so they work whether or not
        // Init succeeded.
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Gacha);
    }

    /// <summary>
    /// CARDボタンタップ時の動作
    /// </summary>
    public void OnCard()
    {
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.CardSelect);
    }

    /// <summary>
    /// MENUボタンタップ時の動作
    /// </summary>
    public void OnMenu()
    {
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Option);
    }

    /// <summary>
    /// SHOPボタンタップ時の動作
    /// </summary>
    public void OnFcShop()
    {
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Shop);
    }

    /// <summary>
    /// アイテム交換ボタンタップ時の動作
    /// </summary>
    public void OnItemExchange()
    {
        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.ItemExchangeTop);
    }
}
