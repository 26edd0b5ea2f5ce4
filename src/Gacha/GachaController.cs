/*
 * Runs the gacha menu screen. Init downloads the gacha list, fills gachaList with GachaData in
 * server order and builds the tabs, and each change to selectId re-lays out the buttons and
 * textures through ChangeUISetting. A play press goes through CallBackPressGachaPlay to a ticket
 * or purchase confirmation, then the matching server play call, card resource loading, PlayGacha's
 * animation and GetResult's card list. ResultClose then reloads the list, destroys the animation
 * object and redraws the UI. CanChange blocks tab switches until a fade-in ends, isInitEnd gates
 * texture swaps, and a non-null animationObj marks a draw in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Purchase;
using VELBEVEX;
using VELBEVEX.Network;
using Tutorial;
using RichTextUtility;
using Manual;
using Gacha;

namespace Gacha
{
    /// <summary>
    /// ガチャ管理クラス
    /// </summary>
    public class GachaController : MenuObject
    {
        /// <summary>
        /// Inspector-set placement for the play button group. ChangeUISetting uses premiumlayOut
        /// for Premium and LimitedTime gachas and freelayOut for every other type.
        /// </summary>
        [Serializable]
        class UILayOut
        {
            [SerializeField]
            Vector3 buttonsPosition;
            public Vector3 ButtonsPosition
            { get { return buttonsPosition; } }
            [SerializeField]
            float buttonSpacing;
            public float ButtonSpacing
            { get { return buttonSpacing; } }
        }

        //価格が取得できなかった時に表示する価格
        const string dummyPrice = "¥2000";

        //背景エフェクトを格納するオブジェクト(インスペクタ指定)
        [SerializeField]
        GameObject bgObject;

        //メインで表示するテクスチャ(インスペクタ指定)
        [SerializeField]
        RawImage mainTexImage = null;

        //ガチャ演出のPrefab(インスペクタ指定)
        [SerializeField]
        GameObject animationPrefab;
        //ガチャ演出を流すオブジェクト
        GameObject animationObj;
        //ガチャ演出の制御クラス参照用(演出開始時設定)
        CardGetAnimationController gachaAnimation;
        /// <summary>
        /// Re-reads the component from animationObj on each access and stores it in the field. It
        /// returns null when both gachaAnimation and animationObj are null. PlayGacha reads it
        /// right after creating animationObj.
        /// </summary>
        CardGetAnimationController GachaAnimation
        {
            get
            {
                return gachaAnimation = ((gachaAnimation != null || animationObj != null) ? animationObj.GetComponent<CardGetAnimationController>() : null);
            }
        }

        /// <summary>
        /// Font size that ChangeFontSize applies to the combined product and price line in the
        /// purchase confirmation.
        /// </summary>
        [SerializeField]
        int purchasePriceFontSize = 35;

        [SerializeField]
        CanvasGroup uiCanvas = null;

        [SerializeField]
        Sprite confirmTitleSprite = null;

        /// <summary>
        /// ChangeUISetting hands it the selected GachaData and CallBackPressGachaPlay, so play
        /// presses come back here with a pack id.
        /// </summary>
        [SerializeField]
        GachaPlayController playController = null;

        [SerializeField]
        Image titleImage = null;
        /// <summary>
        /// Indexed by the GachaType value minus one, as in GetTitleSprite. tabSprites, tabOnSprites
        /// and tabFrameSprites use the same layout.
        /// </summary>
        [SerializeField]
        Sprite[] titleSprites = null;

        /// <summary>
        /// One tab per gacha slot. Tab i selects gachaList[i], and UIInit hides tabs beyond
        /// gachaList.Count.
        /// </summary>
        [SerializeField]
        Button[] tabButtons = null;
        [SerializeField]
        Sprite[] tabSprites = null;
        [SerializeField]
        Sprite[] tabOnSprites = null;
        [SerializeField]
        Image tabFrameImage = null;
        [SerializeField]
        Sprite[] tabFrameSprites = null;

        /// <summary>
        /// Wired in Start. Its callback receives an object that is instantiated as the popup
        /// content.
        /// </summary>
        [SerializeField]
        PlayButtonForMonoBehavior lineUp = null;
        [SerializeField]
        Sprite lineupSprite = null;
        [SerializeField]
        PlayButtonForMonoBehavior shopDetail = null;
        [SerializeField]
        Sprite shopDetailSprite = null;
        [SerializeField]
        PlayButtonForMonoBehavior specifiedTransact = null;
        [SerializeField]
        Sprite specifiedSprite = null;

        /// <summary>
        /// ChangeUISetting shows this button only for Premium and LimitedTime gachas.
        /// </summary>
        [SerializeField]
        Button gachaHistoryButton;
        [SerializeField]
        GachaHistoryList historyList = null;
        [SerializeField]
        Sprite historyTitleSprite = null;

        // 背景Canvas
        List<Image> bgImageList = null;

        // ガチャのリスト
        List<GachaData> gachaList = new List<GachaData>();

        // ガチャのプレハブ
        [SerializeField]
        CardGetListController listPref;

        // ガチャID
        int selectId = 0;

        // 表示しているガチャ
        GachaData SelectGacha
        { get { return gachaList[selectId]; } }

        // 初期化が終了しているか
        bool isInitEnd = false;

        // 切り替えできるか
        bool CanChange = false;

        // while文回数
        int loopCount = 0;

        /// <summary>
        /// ChangeUISetting switches its spacing between the two UILayOut values.
        /// </summary>
        [SerializeField]
        VerticalLayoutGroup buttonGroup;
        [SerializeField]
        UILayOut freelayOut;
        [SerializeField]
        UILayOut premiumlayOut;

        /// <summary>
        /// 戻った時にするイベント
        /// </summary>
        public override void OnReturn()
        {
            // ガチャ演出中でない場合は戻る時のイベントを消す
            if (animationObj == null)
            {
                // The inherited return event is cleared only when no animation object exists, so
                // returning during a draw keeps it.
                prevEvent = null;
            }
        }

        /// <summary>
        /// Wires the history button and the three info buttons once. Each callback reads
        /// SelectGacha at press time, so it always acts on the tab selected at that moment.
        /// </summary>
        void Start()
        {
            // AddTo(gameObject) ties the click subscription to this object's lifetime.
            gachaHistoryButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnOpenHistory();
            }).AddTo(gameObject);

            //ラインナップボタン
            this.lineUp.Set(null, (obj) =>
            {
                // The success handler stores the reply in paramData. The completion callback hands
                // it to LineupPopup.Init when err is null.
                NwCmdGachaInfo cmd = new NwCmdGachaInfo(this.SelectGacha.GachaId);
                NwDataGachaInfo.OutParameter paramData = null;
                cmd.SucceededEvent = (data) => { paramData = data; };

                NetworkManager.ExecCmd(cmd, (err) =>
                {
                    if (err == null)
                    {
                        LineupPopup cl = Instantiate(obj).GetComponent<LineupPopup>();
                        // The popup gets the gacha type as an int plus the server line-up data.
                        // Its close action destroys the created instance.
                        cl.Init((int)this.SelectGacha.GachaType, paramData);
                        var sp = lineupSprite;
                        PopupWindowManager.OpenCustom(cl.gameObject, () =>
                        {
                            Destroy(cl.gameObject);
                        }, null, sp);
                    }
                    else
                    {
                        // Line-up errors go to NwErrorProcess.Analyze with no retry action.
                        NwErrorProcess.Analyze(err, null);
                    }
                });
            }, null);

            //購入時詳細ボタン
            this.shopDetail.Set(null, (obj) =>
            {
                GachaShopDescriptionPopup cl = Instantiate(obj).GetComponent<GachaShopDescriptionPopup>();
                // Init receives an empty string, and closing the popup destroys the instance.
                cl.Init(string.Empty);
                var sp = shopDetailSprite;
                PopupWindowManager.OpenCustom(cl.gameObject, () =>
                {
                    Destroy(cl.gameObject);
                }, null, sp);
            }, null);

            //特定商取引表記ボタン
            this.specifiedTransact.Set(null, (obj) =>
            {
                DisplaySpecifiedTrancationsPopup cl = Instantiate(obj).GetComponent<DisplaySpecifiedTrancationsPopup>();
                cl.OnEnable();
                var sp = specifiedSprite;
                PopupWindowManager.OpenCustom(cl.gameObject, () =>
                {
                    Destroy(cl.gameObject);
                }, null, sp);
            }, null);
        }

        /// <summary>
        /// ガチャを引く
        /// </summary>
        /// <param name="data">カードデータの配列</param>
        /// <param name="isPresent">全部プレゼントか</param>
        void PlayGacha(GetCardData[] cardDatas, bool isPresent)
        {
            // Clears any open card popups before the draw animation starts.
            SingletonMonoBehaviour<CardPopUpWindow>.Instance.ResetAllPopUp();

            // Parented to this controller without keeping world position. It stays non-null until
            // ResultClose destroys it, and OnReturn uses that to detect a draw in progress.
            animationObj = Instantiate(animationPrefab);
            animationObj.transform.SetParent(gameObject.transform, false);
            // The menu canvas, home button and this screen's uiCanvas are hidden for the
            // animation. ResultClose turns all three back on.
            SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(false);
            SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
            ChangeActiveObjects(false);

            // Premium and LimitedTime draws use the PremiumGacha animation. Free, Event and any
            // other type use NormalGacha.
            CardGetAnimationController.CardGetSituation situation =
                (SelectGacha.GachaType == GachaType.Premium || 
                    SelectGacha.GachaType == GachaType.LimitedTime)
                ? CardGetAnimationController.CardGetSituation.PremiumGacha
                : CardGetAnimationController.CardGetSituation.NormalGacha;
            // When the animation completes, GetResult shows the same card array with the same
            // present flag.
            GachaAnimation.PlayAnimation(situation, cardDatas, () =>
            {
                GetResult(cardDatas, isPresent);
            });
        }

        /// <summary>
        /// For Premium and LimitedTime, a pack that allows ticket play goes to the ticket
        /// confirmation and any other pack goes to paid purchase. Every other gacha type always
        /// goes to the ticket confirmation.
        /// </summary>
        void CallBackPressGachaPlay(int packId)
        {
            if (SelectGacha.GachaType == GachaType.Premium || SelectGacha.GachaType == GachaType.LimitedTime)
            {
                if (SelectGacha.GetPack(packId).CanTicketPlay(SelectGacha.GachaType))
                {
                    TicketConfirm(packId);
                }
                else
                {
                    PurchaseConfirm(packId);
                }
            }
            else
            {
                TicketConfirm(packId);
            }
        }

        /// <summary>
        /// 購入確認のウィンドウを出す
        /// </summary>
        /// <param name="packId"></param>
        void PurchaseConfirm(int packId)
        {
            // Builds the confirmation text from the pack's card count and store price. The paid
            // draw starts only on confirm, and cancel does nothing.
            GachaData.Pack pack = SelectGacha.GetPack(packId);

            string confirmText = TextManager.Get(TextType.DricaShop.PurchaseConfirm);
            string productText = string.Format(TextManager.Get(TextType.DricaShop.ProductFormat), pack.GetCardCount);

            //回数制限付きのガチャ
            if (SelectGacha.isDailyOnce && packId == 2)
            {
                // The daily-once suffix is added only for pack id 2 of a gacha flagged
                // isDailyOnce.
                productText += TextManager.Get(TextType.DricaShop.DailyOnce);
            }

            // Falls back to dummyPrice when the store returns null or an empty string for this
            // product id.
            string productPrice = !string.IsNullOrEmpty(SingletonMonoBehaviour<PurchaseManager>.Instance.GetPriceString(pack.ProductId)) ? SingletonMonoBehaviour<PurchaseManager>.Instance.GetPriceString(pack.ProductId) : dummyPrice;
            // The product text gets two spaces before the price, and the whole line is resized to
            // purchasePriceFontSize. For example, product text plus two spaces plus "¥2000" fills
            // the first placeholder of the confirm format.
            string text = string.Format(confirmText, (productText.AddSpace(2) + productPrice).ChangeFontSize(purchasePriceFontSize));

            PopupWindowManager.Open(text,
                () => //決定
                {
                    PlayProductGacha(packId);
                },
                () => //キャンセル
                {
                }, confirmTitleSprite, PopupWindow.ButtonSpriteType.Selection, PopupWindow.SizeType.Small);
        }

        /// <summary>
        /// 課金で遊ぶ
        /// </summary>
        void PlayProductGacha(int packId)
        {
            // PurchaseManager.Play runs the paid draw. The first callback handles the server
            // result, and the second reloads the gacha list through RefreshGachaList.
            SingletonMonoBehaviour<PurchaseManager>.Instance.Play(SelectGacha.GachaId, packId, (param) =>
            {
                // User data is overwritten from the reply before the card list is built.
                SingletonClass<GameData>.Instance.UserData.Set(param.user_data); //ユーザー情報

                List<GetCardData> getCardList = new List<GetCardData>();
                // Each card takes its position in the server list as its index, so the first card
                // is 0 and the third is 2.
                int index = 0;
                foreach (NwDataPurchasePlayGacha.OutParameter.GetCard item in param.get_card_list)
                {
                    GetCardData getData = new GetCardData(index, new CardOverAllData(), item.is_new);
                    getData.CardData.SetValueData(item);
                    getCardList.Add(getData);
                    index++;
                }

                // Every updated card from the reply is merged into CardDataManager's card data.
                foreach (var getUpCard in param.update_card_list)
                {
                    SingletonClass<CardDataManager>.Instance.AddValueData(getUpCard);
                }

                // isPresent is true only when update_card_list is null or has length 0. GetResult
                // passes it on to the result list controller.
                bool isPresent = (param.update_card_list == null || param.update_card_list.Length == 0);

                // Card resources load before the animation. PlayGacha receives the loaded array,
                // not getCardList itself.
                SingletonClass<CardDataManager>.Instance.LoadCardResources(getCardList, (getCards) =>
                {
                    PlayGacha(getCards, isPresent);
                });
            }, () =>
            {
                //リスト更新
                RefreshGachaList();
            });
        }

        /// <summary>
        /// チケットで遊ぶ
        /// </summary>
        void TicketConfirm(int packId)
        {
            // The ticket label depends on the gacha type. Premium and LimitedTime share the same
            // two texts, and pack id 3 picks the PremiumTenPackTicket text.
            GachaData.Pack pack = SelectGacha.GetPack(packId);

            string confirmText = TextManager.Get(TextType.DricaShop.GachaPlayConfirm);
            // Stays empty for any GachaType not matched below, so only the use-count text remains.
            string ticketText = string.Empty;

            if (SelectGacha.GachaType == GachaType.Free)
            {
                ticketText = TextManager.Get(TextType.DricaShop.CardDassTicket);
            }
            else if (SelectGacha.GachaType == GachaType.Premium)
            {
                ticketText = (packId == 3)
                    ? TextManager.Get(TextType.DricaShop.PremiumTenPackTicket)
                    : TextManager.Get(TextType.DricaShop.PremiumTicket);
            }
            else if (SelectGacha.GachaType == GachaType.LimitedTime)
            {
                ticketText = (packId == 3)
                    ? TextManager.Get(TextType.DricaShop.PremiumTenPackTicket)
                    : TextManager.Get(TextType.DricaShop.PremiumTicket);
            }
            else if (SelectGacha.GachaType == GachaType.Event)
            {
                ticketText = TextManager.Get(TextType.DricaShop.EventTicket);
            }

            // Example: a pack whose UseTicket is 10 fills the UseTicket format with 10, and that
            // text follows the ticket label. The confirm format then takes that combined string
            // and the pack's card count.
            string useText = string.Format(TextManager.Get(TextType.DricaShop.UseTicket), pack.UseTicket);
            string ticket = ticketText + useText;
            string text = string.Format(confirmText, ticket, pack.GetCardCount);

            PopupWindowManager.Open(text,
                () => //決定
                {
                    PlayTicketGacha(packId);
                },
                () => //キャンセル
                {
                }, confirmTitleSprite, PopupWindow.ButtonSpriteType.Selection, PopupWindow.SizeType.Small);
        }

        /// <summary>
        /// The request sends both current ticket counts from UserData along with the gacha id and
        /// pack id.
        /// </summary>
        void PlayTicketGacha(int packId)
        {
            NwCmdGachaPlay cmd = new NwCmdGachaPlay(
                SingletonClass<GameData>.Instance.UserData.PremiumGachaTicket,
                SingletonClass<GameData>.Instance.UserData.PremiumTenPackGachaTicket,
                SelectGacha.GachaId, packId);

            // Both callbacks capture getCardList and isPresent: the success handler fills them and
            // the completion callback reads them.
            List<GetCardData> getCardList = new List<GetCardData>();
            bool isPresent = false;
            cmd.SucceededEvent = (data) =>
            {
                SingletonClass<GameData>.Instance.UserData.Set(data.user_data); //ユーザー情報

                // Once the tutorial has ended, every returned card is shown. During the tutorial
                // only one randomly picked card is shown and no update_card_list entries are
                // merged.
                if(TutorialManager.IsEnd)
                {
                    int index = 0;
                    foreach (NwDataGachaPlay.OutParameter.GetCard item in data.get_card_list)
                    {
                        GetCardData getData = new GetCardData(index, new CardOverAllData(), item.is_new);
                        getData.CardData.SetValueData(item);
                        getCardList.Add(getData);
                        index++;
                    }

                    foreach (var getUpCard in data.update_card_list)
                    {
                        SingletonClass<CardDataManager>.Instance.AddValueData(getUpCard);
                    }
                    // Same rule as the paid draw: true only for a null or empty update_card_list.
                    isPresent = (data.update_card_list == null || data.update_card_list.Length == 0);
                }
                else
                {
                    // カード１枚固定
                    GetCardData getData = new GetCardData(0, new CardOverAllData(), true);
                    // Random.Range with int arguments excludes the upper bound, so rand is a valid
                    // index. With three returned cards it is 0, 1 or 2.
                    int rand = UnityEngine.Random.Range(0, data.get_card_list.Length);
                    getData.CardData.SetValueData(data.get_card_list[rand]);
                    getCardList.Add(getData);

                    // セーブデータにチュートリアルでガチャを引いたカードのIndexを保存
                    UserDataLoader.SaveData.TutorialGachaCardIndex = (rand + 1);
                    // The saved index is one-based, so rand 0 is stored as 1. Save is called right
                    // away so the choice is kept.
                    UserDataLoader.Save();

                    // チュートリアルではプレゼント扱いにしない
                    isPresent = false;
                }
            };
            // On a null error the card resources load and the animation starts with the cards and
            // flag the success handler prepared.
            NetworkManager.ExecCmd(cmd, (err) =>
            {
                if (err == null)
                {
                    SingletonClass<CardDataManager>.Instance.LoadCardResources(getCardList, (cardDatas) =>
                    {
                        PlayGacha(cardDatas, isPresent);
                    });
                }
                else
                {
                    // Errors of type Others are checked against two server error kinds. Any other
                    // error type goes to NwErrorProcess.Analyze.
                    if (err.Type == NetworkError.ErrorType.Others)
                    {
                        //メッセージプレゼントBOX&ストレージがいっぱいの時の処理
                        if (err.ServerErrorType == NetworkError.OtherErrorType.USER_DIS_CARD_FULL)
                        {
                            //警告ウィンドウ
                            SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.UserCardFullAttention);
                            // The popup opened by PopUp is fetched through PopUpObject so the
                            // server's message can be placed in it.
                            CardFullAttention cf = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<CardFullAttention>();
                            cf.SetText(err.ErrorMessage);
                        }
                        else if(err.ServerErrorType == NetworkError.OtherErrorType.PREMIUM_GACHA_ALREADY_EXEC) //課金ガチャ所持中の処理
                        {
                            //リストの更新
                            PopupWindowManager.Open(err.ErrorMessage, () =>
                                {
                                    // After the message closes, all cards are refreshed, then the
                                    // gacha list request runs with retry on error. Its reply
                                    // updates only the user data and leaves gachaList unchanged.
                                    SingletonClass<CardDataManager>.Instance.RefreshAllCards(() =>
                                    {
                                        NwGachaListExe((data) =>
                                        {
                                            SingletonClass<GameData>.Instance.UserData.Set(data.user_data);
                                        }, null, null, true);
                                    });
                                }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
                        }
                    }
                    else
                    {
                        NwErrorProcess.Analyze(err, null);
                    }
                }
            });
        }

        /// <summary>
        /// 初期化(読み込み中はリターン不可)
        /// </summary>
        /// <param name="finished">初期化終了時に呼ばれるイベント(初期化失敗時は呼ばれない)</param>
        public override void Init(Action finished)
        {
            //ガチャリストを取得
            NwGachaListExe((data) =>
            {
                // Success appends one GachaData per server entry in server order, so tab i later
                // shows gacha_list[i].
                if (data != null)
                {
                    SingletonClass<GameData>.Instance.UserData.Set(data.user_data); //ユーザー情報

                    int count = data.gacha_list.Length;
                    for (int i = 0; i < count; i++)
                    {
                        GachaData gachaData = new GachaData();
                        gachaData.SetGachaData(data.gacha_list[i]);
                        gachaList.Add(gachaData);
                    }
                }
            }, () =>
            {
                //最初の更新
                UIInit();

                // Waits for the first frame where loading is done and CanChange is true. CanChange
                // is set only by the fade-in that UIInit's selectId watcher starts through
                // ChangeUISetting and SetUIDatas.
                this.UpdateAsObservable()
                    .Where(_ => !LoaderManager.IsLoading && CanChange)
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        // Textures, isInitEnd and the end-of-animation event are set only when no
                        // system error is recorded. base.Init(finished) is called in both cases.
                        if (systemError == SystemErrorType.Null)
                        {
                            if (SelectGacha.GachaResource != null)
                            {//UI表示変更
                                mainTexImage.texture = SelectGacha.GachaResource.MainTexture;
                                SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(SelectGacha.GachaResource.BackGroundTexture, false, true, MenuBackGroundController.PivotPoint.Middle);
                            }

                            // From now on SetUIDatas may swap textures on tab changes.
                            isInitEnd = true;

                            //アニメーション後イベント
                            inAnimeEndEvent = () =>
                            {
                                // When inAnimeEndEvent is invoked, this waits for the first frame
                                // where the menu is not busy, then shows the manual if needed and
                                // applies the background effect once.
                                this.UpdateAsObservable()
                                    .Where(unit => !Menu.IsBusy)
                                    .Take(1)
                                    .Subscribe(unit =>
                                    {
                                        // マニュアル表示
                                        if (SingletonMonoBehaviour<ManualManager>.Instance.IsShow(ManualType.DricaShop))
                                        {
                                            SingletonMonoBehaviour<ManualManager>.Instance.Show(ManualType.DricaShop, () => { });
                                        }

                                        ChangeBgEffect();
                                    });
                            };
                        }
                        base.Init(finished);
                    });
            }, (err) =>
            {
                // A failed list request stores the error in networkError and still calls base.Init
                // with finished.
                networkError = err;
                base.Init(finished);
            });
        }

        /// <summary>
        /// ガチャリスト通信のメソッド
        /// </summary>
        void NwGachaListExe(System.Action<NwDataGachaList.OutParameter> succeedEvent,
            System.Action endEvent = null, System.Action<NetworkError> errorEvent = null, bool isRetry = false)
        {
            // 通信処理
            NwCmdGachaList gachaList = new NwCmdGachaList();
            // succeedEvent becomes the command's success handler. endEvent runs only when the
            // completion callback gets a null error.
            gachaList.SucceededEvent = succeedEvent;

            NetworkManager.ExecCmd(gachaList, (err) =>
            {
                if (err == null)
                {
                    if (endEvent != null)
                        endEvent();
                }
                else
                {
                    // With isRetry, the analyzer's action reissues the same request with the same
                    // callbacks. Without it, errorEvent receives the error.
                    if (isRetry)
                    {
                        NwErrorProcess.Analyze(err, () =>
                        {
                            NwGachaListExe(succeedEvent, endEvent, errorEvent, isRetry);
                        });
                    }
                    else
                    {
                        errorEvent(err);
                    }
                }
            });
        }

        //初期化
        void UIInit()
        {
            // Tab i is shown only when gachaList has at least i + 1 entries. With 2 gachas and 4
            // tabs, tabs 0 and 1 are visible and tabs 2 and 3 are hidden.
            var gachaListCount = gachaList.Count;

            //他のガチャボタンの表示切替
            for (int i = 0; i < tabButtons.Length; i++)
            {
                //ガチャがない時
                bool isContent = gachaListCount >= i + 1;

                tabButtons[i].gameObject.SetActive(isContent);

                if (isContent)
                {
                    //最初のみon状態にする
                    if (i == 0)
                    {
                        // Tab 0 starts in the on state and sets the title and frame, matching
                        // selectId's starting value of 0.
                        titleImage.sprite = GetTitleSprite(gachaList[i].GachaType);
                        tabButtons[i].image.sprite = GetButtonOnSprite(gachaList[i].GachaType);
                        tabFrameImage.sprite = GetButtonOnFrame(gachaList[i].GachaType);
                    }
                    else
                    {
                        tabButtons[i].image.sprite = GetButtonSprite(gachaList[i].GachaType);
                    }
                }

                //ボタンイベント
                var moveId = i;
                // moveId copies the loop variable so each handler keeps its own tab index. A click
                // passes only when switching is allowed and the tab differs from the current one.
                tabButtons[i].OnClickAsObservable()
                    .Where(_ => CanChange && moveId != selectId)
                    .Subscribe(_ =>
                    {
                        //変更不可にして
                        CanChange = false;
                        //差し替え
                        tabButtons[selectId].image.sprite = GetButtonSprite(SelectGacha.GachaType);
                        // Changing selectId fires the watcher below, which runs ChangeUISetting.
                        // CanChange stays false until SetUIDatas' fade-in ends, so rapid presses
                        // on other tabs are ignored.
                        selectId = moveId;
                        titleImage.sprite = GetTitleSprite(SelectGacha.GachaType);
                        tabButtons[selectId].image.sprite = GetButtonOnSprite(SelectGacha.GachaType);
                        tabFrameImage.sprite = GetButtonOnFrame(SelectGacha.GachaType);
                    })
                    .AddTo(gameObject);
            }

            //ボタン監視
            this.ObserveEveryValueChanged(_ => selectId)
                .Subscribe(id =>
                {
                    // Runs ChangeUISetting for each selectId value the watcher reports, so tab
                    // changes re-lay out the screen.
                    ChangeUISetting();
                })
                .AddTo(gameObject);
        }

        /// <summary>
        /// Premium and LimitedTime show the line-up, purchase detail and specified-transaction
        /// buttons plus history. Event shows only the line-up button, and Free or any other type
        /// shows none.
        /// </summary>
        void ChangeUISetting()
        {
            bool isPlayControl = SelectGacha.GachaType == GachaType.Premium || SelectGacha.GachaType == GachaType.LimitedTime;
            bool isLineUp = SelectGacha.GachaType == GachaType.Event;

            // The play controller is reset on each selection so its buttons reflect the current
            // gacha's packs and call back here.
            playController.Set(SelectGacha, CallBackPressGachaPlay);

            // Starts the deferred texture swap and fade-in that later re-enables tab switching.
            SetUIDatas();

            //表示設定
            lineUp.PlayButton.gameObject.SetActive(isPlayControl || isLineUp);
            shopDetail.PlayButton.gameObject.SetActive(isPlayControl);
            specifiedTransact.PlayButton.gameObject.SetActive(isPlayControl);

            //UIの切り替え 
            if (isPlayControl)
            {
                playController.transform.localPosition = premiumlayOut.ButtonsPosition;
                buttonGroup.spacing = premiumlayOut.ButtonSpacing;
                gachaHistoryButton.gameObject.SetActive(true);
            }
            else
            {
                playController.transform.localPosition = freelayOut.ButtonsPosition;
                buttonGroup.spacing = freelayOut.ButtonSpacing;
                gachaHistoryButton.gameObject.SetActive(false);
            }
        }

        //UIデータの設定
        private void SetUIDatas()
        {
            //内容の入れ替え
            this.UpdateAsObservable()
                .Where(_ => !LoaderManager.IsLoading)
                .Take(1)
                .Subscribe(_ =>
                {
                    // Textures and the background effect change only once init has completed and
                    // the resource exists. The fade-in runs regardless, and it is what sets
                    // CanChange back to true.
                    if (isInitEnd && SelectGacha.GachaResource != null)
                    {
                        mainTexImage.texture = SelectGacha.GachaResource.MainTexture;
                        SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(SelectGacha.GachaResource.BackGroundTexture, false, true, MenuBackGroundController.PivotPoint.Middle);

                        ChangeBgEffect();
                    }

                    SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn(0.2f, Color.black, () =>
                    {
                        CanChange = true;
                    });
                });
        }

        /// <summary>
        /// Premium installs bgObject as a background child, and all other types pass null.
        /// </summary>
        void ChangeBgEffect()
        {
            //背景エフェクトの切替
            if (SelectGacha.GachaType == GachaType.Premium)
            {
                SingletonMonoBehaviour<Menu>.Instance.BackGroundController.SetChildren(new GameObject[] { bgObject });
            }
            else
            {
                SingletonMonoBehaviour<Menu>.Instance.BackGroundController.SetChildren(null);
            }

            // Every image returned by the background controller is then deactivated, skipping null
            // entries and entries without a game object.
            bgImageList = SingletonMonoBehaviour<Menu>.Instance.BackGroundController.GetCanvasObject();

            if (bgImageList != null)
            {
                //背景のパーティクルをすべて停止
                foreach (var img in bgImageList)
                {
                    if (img != null && img.gameObject != null)
                    {
                        img.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// ガチャの結果を出す
        /// </summary>
        /// <param name="cardDatas"></param>
        /// <param name="isPresent">プレゼントフラグ</param>
        private void GetResult(GetCardData[] cardDatas, bool isPresent)
        {
            // A single card uses SetSingle. Any other count, zero included, goes through the
            // multiple-card branch.
            int count = cardDatas.Length;

            if (count == 1)
            {
                CardGetListController cl = Instantiate(listPref);
                cl.transform.SetParent(gameObject.transform, false);
                cl.SetSingle(cardDatas[0].CardData, isPresent, () =>
                {
                    ResultClose();
                });
            }
            else
            {
                // Uses the result background when the gacha resource has one, and the normal
                // background texture otherwise.
                if (SelectGacha.GachaResource.ResultBackGroundTexture == null)
                {
                    SingletonMonoBehaviour<Menu>.Instance.BackGroundController.SetTexture(
                        SelectGacha.GachaResource.BackGroundTexture,
                        false, true, MenuBackGroundController.PivotPoint.Middle);
                }
                else
                {
                    SingletonMonoBehaviour<Menu>.Instance.BackGroundController.SetTexture(
                        SelectGacha.GachaResource.ResultBackGroundTexture,
                        false, true, MenuBackGroundController.PivotPoint.Middle);
                }

                CardGetListController cl = Instantiate(listPref);
                cl.transform.SetParent(gameObject.transform, false);
                // The animation object is only hidden here. ResultClose destroys it after the list
                // reload.
                animationObj.SetActive(false);
                cl.SetMultiple(cardDatas, isPresent, () =>
                {
                    // The menu canvas and home button return as soon as the multiple-card list is
                    // closed, before the list reload finishes.
                    SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(true);
                    SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(true);
                    ResultClose(() =>
                    {
                        //ガチャの背景Textureを外す
                        if (SelectGacha.GachaType != GachaType.Premium &&
                            SelectGacha.GachaType != GachaType.LimitedTime)
                        {
                            // Draws other than Premium and LimitedTime clear the background
                            // children once the list has been reloaded.
                            SingletonMonoBehaviour<Menu>.Instance.BackGroundController.SetChildren(null);
                        }

                        // The drawn cards' data is handed back to CardDataManager after the result
                        // closes.
                        SingletonClass<CardDataManager>.Instance.ReleaseCardDatas(
                            cardDatas.Select(getCard => getCard.CardData).ToArray());
                    });
                });
            }
        }

        /// <summary>
        /// ガチャリスト更新
        /// </summary>
        void RefreshGachaList(System.Action finished = null)
        {
            // isInitEnd is cleared so SetUIDatas won't swap textures while the list is rebuilt.
            // UISetting sets it again once the resource is present.
            isInitEnd = false;
            NwCmdGachaList cmd = new NwCmdGachaList();
            cmd.SucceededEvent = (data) =>
            {
                if (data != null)
                {
                    // Old entries are dropped only when the reply is non-null, and the list is
                    // then rebuilt in server order.
                    if (gachaList != null && gachaList.Count > 0)
                    {
                        for(int i = 0; i < gachaList.Count; i++)
                        {
                            //参照を外しておく
                            gachaList[i] = null;
                        }
                        gachaList.Clear();
                    }
                    SingletonClass<GameData>.Instance.UserData.Set(data.user_data); //ユーザー情報

                    int count = data.gacha_list.Length;
                    for (int i = 0; i < count; i++)
                    {
                        GachaData gachaData = new GachaData();
                        gachaData.SetGachaData(data.gacha_list[i]);
                        gachaList.Add(gachaData);
                    }
                }
            };
            VELBEVEX.Network.NetworkManager.ExecCmd(cmd, (err) =>
            {
                if(err == null)
                {
                    // With a finished callback, the caller handles the redraw, as ResultClose does
                    // by calling UISetting. Without one, UISetting runs here.
                    if(finished != null)
                    {
                        finished();
                    }
                    else
                    {
                        UISetting();
                    }
                }
                else
                {
                    // Errors retry the same refresh with the same finished callback through the
                    // analyzer's action.
                    NwErrorProcess.Analyze(err, () =>
                    {
                        RefreshGachaList(finished);
                    });
                }
            });
        }


        //UIの更新
        void UISetting()
        {
            // ChangeUISetting starts SetUIDatas' fade-in, whose end sets CanChange to true and
            // lets the wait below complete.
            ChangeUISetting();
            
            this.UpdateAsObservable()
                .Where(_ => !LoaderManager.IsLoading && CanChange)
                .Take(1)
                .Subscribe(_ =>
                {
                    // A missing resource shows a download error whose action calls UISetting
                    // again. Each retry repeats the whole layout and wait.
                    if (SelectGacha.GachaResource == null)
                    {
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                        {
                            UISetting();
                        }, PopupWindow.SizeType.Small);
                    }
                    else
                    {//UI表示変更
                        mainTexImage.texture = SelectGacha.GachaResource.MainTexture;
                        SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(SelectGacha.GachaResource.BackGroundTexture, false, true, MenuBackGroundController.PivotPoint.Middle);

                        // Marks init complete so later tab changes in SetUIDatas swap textures
                        // again.
                        isInitEnd = true;
                    }
                })
                .AddTo(gameObject);
        }

        /// <summary>
        /// 結果の閉じる処理
        /// </summary>
        /// <param name="resultReset">ガチャ演出の前処理があれば入れる（Nullable）</param>
        void ResultClose(Action resultReset = null)
        {
            // The gacha list reloads first. Only then does resultReset run, the menu return, and
            // animationObj get destroyed and set to null, which lets OnReturn clear the return
            // event again.
            RefreshGachaList(()=> //リスト更新
            {
                if (resultReset != null)
                {
                    resultReset();
                }
                SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(true);
                SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(true);
                animationObj.gameObject.SetActive(false);
                ChangeActiveObjects(true);
                Destroy(animationObj);
                animationObj = null;

                //UIの更新
                UISetting();
            });
        }

        /// <summary>
        /// ガチャ演出中の表示物以外表示非表示の切替
        /// </summary>
        /// <param name="isActive"></param>
        void ChangeActiveObjects(bool isActive)
        {
            // Toggles only this screen's uiCanvas. The menu canvas and home button are switched
            // separately by the callers.
            uiCanvas.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// タイトルの画像をタイプに応じて取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns>タイトルの画像</returns>
        private Sprite GetTitleSprite(GachaType type)
        {
            // For an int-based enum, GetHashCode returns the underlying value, so a type with
            // value 1 reads index 0. A type outside the four cases returns null.
            Sprite sp = null;

            switch (type)
            {
                case GachaType.Free:
                    sp = titleSprites[GachaType.Free.GetHashCode() - 1];
                    break;
                case GachaType.Premium:
                    sp = titleSprites[GachaType.Premium.GetHashCode() - 1];
                    break;
                case GachaType.LimitedTime:
                    sp = titleSprites[GachaType.LimitedTime.GetHashCode() - 1];
                    break;
                case GachaType.Event:
                    sp = titleSprites[GachaType.Event.GetHashCode() - 1];
                    break;
            }

            return sp;
        }


        /// <summary>
        /// タブボタンの画像をタイプに応じて取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns>タブの画像</returns>
        private Sprite GetButtonSprite(GachaType type)
        {
            // Same index rule as GetTitleSprite, applied to tabSprites for the off state.
            Sprite sp = null;

            switch (type)
            {
                case GachaType.Free:
                    sp = tabSprites[GachaType.Free.GetHashCode() - 1];
                    break;
                case GachaType.Premium:
                    sp = tabSprites[GachaType.Premium.GetHashCode() - 1];
                    break;
                case GachaType.LimitedTime:
                    sp = tabSprites[GachaType.LimitedTime.GetHashCode() - 1];
                    break;
                case GachaType.Event:
                    sp = tabSprites[GachaType.Event.GetHashCode() - 1];
                    break;
            }

            return sp;
        }


        /// <summary>
        /// タブのOn状態の画像をタイプに応じて取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns>タブのOn状態の画像</returns>
        private Sprite GetButtonOnSprite(GachaType type)
        {
            // Same index rule, applied to tabOnSprites for the selected tab.
            Sprite sp = null;

            switch (type)
            {
                case GachaType.Free:
                    sp = tabOnSprites[GachaType.Free.GetHashCode() - 1];
                    break;
                case GachaType.Premium:
                    sp = tabOnSprites[GachaType.Premium.GetHashCode() - 1];
                    break;
                case GachaType.LimitedTime:
                    sp = tabOnSprites[GachaType.LimitedTime.GetHashCode() - 1];
                    break;
                case GachaType.Event:
                    sp = tabOnSprites[GachaType.Event.GetHashCode() - 1];
                    break;
            }

            return sp;
        }

        /// <summary>
        /// タブ枠のOn状態の画像をタイプに応じて取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns>タブ枠のOn状態の画像</returns>
        private Sprite GetButtonOnFrame(GachaType type)
        {
            // Same index rule, applied to tabFrameSprites for the frame around the selected tab.
            Sprite sp = null;

            switch (type)
            {
                case GachaType.Free:
                    sp = tabFrameSprites[GachaType.Free.GetHashCode() - 1];
                    break;
                case GachaType.Premium:
                    sp = tabFrameSprites[GachaType.Premium.GetHashCode() - 1];
                    break;
                case GachaType.LimitedTime:
                    sp = tabFrameSprites[GachaType.LimitedTime.GetHashCode() - 1];
                    break;
                case GachaType.Event:
                    sp = tabFrameSprites[GachaType.Event.GetHashCode() - 1];
                    break;
            }

            return sp;
        }

        /// <summary>
        /// ガチャ履歴一覧を表示する
        /// </summary>
        private void OnOpenHistory()
        {
            // The reply is read from cmd.Data.OutParam after a null error. A non-empty history
            // list opens the list popup and returns early, and an empty one shows the no-history
            // message.
            var cmd = new NwCmdGachaHistory();

            NetworkManager.ExecCmd(cmd, (err) =>
            {
                if (err == null)
                {
                    // 引いたガチャがあるか
                    if (0 < cmd.Data.OutParam.gacha_history_list.Length)
                    {
                        // ガチャ履歴一覧Prefの生成
                        GachaHistoryList list = Instantiate(historyList);
                        list.Init(cmd.Data.OutParam);

                        Sprite sp = historyTitleSprite;
                        PopupWindowManager.OpenCustom(list.gameObject,
                            () =>
                            {
                                Destroy(list.gameObject);
                            },
                            null,
                            sp);

                        return;
                    }

                    //引いたガチャがない.
                    PopupWindowManager.Open(TextManager.Get(TextType.DricaShop.NoHistory));
                }
                else
                {
                    NwErrorProcess.Analyze(err, null);
                }
            });
        }

        /// <summary>
        /// Sets each entry to null before Clear. OnDestroy calls it when the screen goes away.
        /// </summary>
        void ReleaseGachaData()
        {
            for(int i = 0; i < gachaList.Count; i++)
            {
                //参照を外しておく
                gachaList[i] = null;
            }
            gachaList.Clear();
        }

        /// <summary>
        /// Destroys any running animation object and clears the gacha data. The popup reset is
        /// skipped when the CardPopUpWindow singleton no longer exists.
        /// </summary>
        void OnDestroy()
        {
            Destroy(animationObj);

            ReleaseGachaData();

            if (SingletonMonoBehaviour<CardPopUpWindow>.Instance != null)
            {
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.ResetAllPopUp();
            }
        }
    }
}
