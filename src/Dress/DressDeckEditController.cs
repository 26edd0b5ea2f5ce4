/*
 * Runs the deck editing screen for a dress battle and its flick-to-start sequence. Init loads the
 * deck master and requests the dress deck info, and keeps the response in nwData, which CreateDeck
 * and OnRecommendButton read later. Once IsComplete turns true it runs the base setup, then keeps
 * the camera and buttons in sync every frame and re-arms a one-shot watcher that opens the card
 * table whenever a card is changed. OnDecision enters flick mode. ChangeFlick sets prevEvent to a
 * restore delegate, and FlickOnStart tears the flick down when prevEvent later becomes null. An
 * upward swipe sends the battle request, fades to white and loads sceneName after both the
 * download and the animation finish.
 */
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using VELBEVEX.Network;

namespace Dress
{
    public class DressDeckEditController : BaseDeckController
    {
        /// <summary>
        /// Scene loaded by SceneManager.LoadScene at the end of a successful flick.
        /// </summary>
        [SceneNameAttribute(true)]
        public string sceneName = "DressBattle";

        /// <summary>
        /// Camera position used while the flick canvas is active. Init replaces its x with the 3D
        /// camera's current x, so only y and z come from the inspector.
        /// </summary>
        [SerializeField]
        private Vector3 cameraPosOnFlick = new Vector3(0f, 0.5f, -8.88f);

        /// <summary>
        /// Minimum upward drag, in Input.mousePosition units, between press and release for a swipe
        /// to count as a flick.
        /// </summary>
        [SerializeField]
        private float flickDistanse = 10f;

        /// <summary>
        /// Largest angle in degrees between the drag vector and straight up that still counts. For
        /// example, a drag of (10, 100) is about 5.7 degrees off vertical and passes the default of
        /// 30.
        /// </summary>
        [SerializeField]
        private float deltaAngle = 30f;

        /// <summary>
        /// Duration of the white board alpha tween that runs after the flick.
        /// </summary>
        [SerializeField]
        private float fadeEndTime = 1.5f;

        [SerializeField]
        private GameObject updateAnime;

        [SerializeField]
        private Button coordDecisionButton;

        [SerializeField]
        private GameObject uiCanvas;

        [SerializeField]
        private GameObject flickCanvas;

        [SerializeField]
        private GameObject flickCardParent;

        [SerializeField]
        private GameObject flickCardPrefab;

        /// <summary>
        /// Instantiated instead of flickCardPrefab when the Tops slot of the selected deck holds a
        /// TopsBottoms card.
        /// </summary>
        [SerializeField]
        private GameObject flickCardThreePrefab;

        /// <summary>
        /// Rotation forced onto UnitTrans during the flick. The previous rotation is captured in
        /// ChangeFlick and put back by its restore delegate.
        /// </summary>
        [SerializeField]
        private Vector3 unitDefaultRotation = new Vector3(0f, 155f, 0f);

        [SerializeField]
        private Image whiteBoard;

        [SerializeField]
        private Texture arenaBg;

        [SerializeField]
        private Image style1Image;

        [SerializeField]
        private Image style2Image;

        [SerializeField]
        private Text themeTitle;

        [SerializeField]
        private Text themeDescription;

        [SerializeField]
        private GameObject commonBg;

        /// <summary>
        /// Two zero-padded numbers. With an OshimenType hash of 3 and a random value of 2, this
        /// gives "vo_cardset_03_02". Random.Range(1, 3) with int arguments yields only 1 or 2.
        /// </summary>
        private readonly string voiceNameFormat = "vo_cardset_{0:D2}_{1:D2}";

        /// <summary>
        /// Cue started looping when flick mode begins. Its source is kept in narratorVoice so every
        /// exit path can stop it.
        /// </summary>
        private readonly string narratorVoice002 = "se_cheer_03";

        private const string flickAnimState = "FlickFly";
        
        /// <summary>
        /// Records which navigation opened the confirm popup, so that ConfirmPopUpEvent knows
        /// whether to go back or to the top menu after the choice.
        /// </summary>
        private bool isBackPush;

        private bool isHomePush;

        /// <summary>
        /// True from ChangeFlickForReady until the restore delegate runs. While it is set, OnReturn
        /// does nothing.
        /// </summary>
        private bool flickEvent;

        /// <summary>
        /// Set only after the battle data download succeeds. It is one of the two conditions the
        /// scene load waits for.
        /// </summary>
        private bool canPlay;

        private CriAtomSource narratorVoice;

        /// <summary>
        /// Deck info response from Init. CreateDeck and OnRecommendButton dereference it, so they
        /// depend on Init's request having succeeded.
        /// </summary>
        private NwDataDressDeckInfo.OutParameter nwData;

        /// <summary>
        /// The decision button enters flick mode instead of saving. Saving goes through
        /// coordDecisionButton.
        /// </summary>
        public override void OnDecision()
        {
            ChangeFlickForReady();
        }

        /// <summary>
        /// Leaves prevEvent set to a delegate that handles the back action. When there are unsaved
        /// candidate cards, that delegate opens a confirmation first.
        /// </summary>
        public override void OnReturn()
        {
            if (flickEvent)
            {
                return;
            }
            // Before loading finishes, back gets a delegate that just returns true and no other
            // state is touched.
            if (!IsAllCompleted)
            {
                prevEvent = () => true;
                return;
            }
            isBackPush = true;
            // When there are unsaved changes, the popup is shown now, but its controller is
            // fetched and wired only when prevEvent is invoked.
            if (SingletonClass<DeckDataManager>.Instance.CheckHasChangeCard())
            {
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.DeckConfirm);
                prevEvent = delegate
                {
                    DeckConfirmPopUpController component3 = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<DeckConfirmPopUpController>();
                    if (component3 != null)
                    {
                        ConfirmPopUpEvent(component3);
                    }
                    return true;
                };
                return;
            }
            // With no changes, any candidates are discarded and prevEvent becomes Back, which
            // returns false.
            SingletonClass<DeckDataManager>.Instance.CandidateCardListReset();
            prevEvent = Back;
        }

        /// <summary>
        /// Returns true only when loading has finished and no cards have changed. Otherwise the
        /// confirm popup takes over, and a Yes or No choice later navigates to MenuTop.
        /// </summary>
        public override bool MoveHome()
        {
            if (!IsAllCompleted)
            {
                return false;
            }
            isHomePush = true;
            // Clearing isBackPush makes ConfirmPopUpEvent take the home branch.
            isBackPush = false;
            if (SingletonClass<DeckDataManager>.Instance.CheckHasChangeCard())
            {
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.DeckConfirm);
                // Unlike OnReturn, the popup handler is wired immediately here.
                DeckConfirmPopUpController component2 = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<DeckConfirmPopUpController>();
                if (component2 != null)
                {
                    ConfirmPopUpEvent(component2);
                }
                return false;
            }
            // Stops the flick narrator cue if it is still playing before leaving.
            if (narratorVoice != null && narratorVoice.status == CriAtomSource.Status.Playing)
            {
                narratorVoice.Stop();
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void OnNetworkError(System.Action finished = null)
        {
            // Every error ends with DressTop.IsReflesh set to true. Only the dress start time-out
            // first shows the server's message and waits for it to be closed.
            NwErrorProcess.Analyze(networkError, delegate
            {
                if (networkError.ServerErrorType == NetworkError.OtherErrorType.DRESS_START_TIME_OUT)
                {
                    PopupWindowManager.Open(networkError.ErrorMessage, delegate
                    {
                        DressTop.IsReflesh = true;
                    }, null, null, PopupWindow.ButtonSpriteType.Close);
                }
                else
                {
                    DressTop.IsReflesh = true;
                }
            });
        }

        public override void Init(System.Action finished)
        {
            // The observer below waits for IsComplete to become true. The two error callbacks set
            // it directly, and on success control passes to the parameterless Init.
            IsComplete = false;
            SingletonClass<DeckDataManager>.Instance.IsDress = true;
            SingletonClass<DeckDataManager>.Instance.ChangedCard = string.Empty;
            SingletonClass<DeckDataManager>.Instance.GetCardDeckMaster(delegate
            {
                // Requests the deck info for the current dress id once the deck master has loaded.
                NwCmdDressDeckInfo cmd = new NwCmdDressDeckInfo(DressTop.DressInfoData.DressId);
                cmd.SucceededEvent = delegate(NwDataDressDeckInfo.OutParameter data)
                {
                    nwData = data;
                    SingletonClass<DeckDataManager>.Instance.MainDeckId = nwData.main_deck_id;
                    // With no previous card list there is nothing for OnRecommendButton to split,
                    // so the recommend button is disabled.
                    if (string.IsNullOrEmpty(nwData.prev_card_id_list))
                    {
                        RecommendButtonSetEnable(false);
                    }
                };
                NetworkManager.ExecCmd(cmd, delegate(NetworkError err)
                {
                    if (err != null)
                    {
                        networkError = err;
                        IsComplete = true;
                    }
                    else
                    {
                        Init();
                    }
                });
            }, delegate(NetworkError err)
            {
                networkError = err;
                IsComplete = true;
            });
            // Fires once, the first time IsComplete is true. Any deck or character load error is
            // recorded as an asset download failure before base.Init runs.
            this.ObserveEveryValueChanged((DressDeckEditController _) => IsComplete).Where((bool flag) => flag == true).Take(1)
                .Subscribe(delegate
                {
                    if (IsFailedLoadDeck || (Character != null && Character.IsLoadingError))
                    {
                        systemError = SystemErrorType.DownloadAsset;
                    }
                    base.Init(finished);
                    // The camera, voice, edit-table watcher and per-frame updates are set up only
                    // when the base init succeeded.
                    if (!IsInitFailed)
                    {
                        cameraPosOnFlick = new Vector3(Camera3d.transform.position.x, cameraPosOnFlick.y, cameraPosOnFlick.z);
                        // Picks a voice cue from the user's OshimenType and a random variant of 1
                        // or 2. See voiceNameFormat.
                        string eventName = string.Format(voiceNameFormat, SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode(), UnityEngine.Random.Range(1, 3));
                        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(eventName, false, 1f, 1f, 0f, 0f, false);
                        MoveEditTable();
                        coordDecisionButton.OnClickAsObservable().Subscribe(delegate
                        {
                            DesideChangeDeck();
                        }).AddTo(base.gameObject);
                        // Runs every frame for the life of the object, because the camera is
                        // repositioned by whichever mode is showing.
                        this.UpdateAsObservable().Subscribe(delegate
                        {
                            if (!flickCanvas.gameObject.activeSelf)
                            {
                                Camera3d.transform.position = CameraPosOnDeck;
                            }
                            else
                            {
                                Camera3d.transform.position = cameraPosOnFlick;
                            }
                            // The two buttons are mutually exclusive. Saving is possible only with
                            // pending candidate cards, and flick mode only with none, so a battle
                            // cannot start with unsaved edits.
                            coordDecisionButton.interactable = (SingletonClass<DeckDataManager>.Instance.CandidateCardList != null && SingletonClass<DeckDataManager>.Instance.CandidateCardList.Count > 0);
                            DecisionButton.interactable = (SingletonClass<DeckDataManager>.Instance.CandidateCardList == null || SingletonClass<DeckDataManager>.Instance.CandidateCardList.Count == 0);
                        });
                    }
                })
                .AddTo(base.gameObject);
            // Theme text and style icons come from DressTop's data and are set without waiting for
            // the network.
            if (DressTop.DressInfoData != null)
            {
                SetStyleSprite(DressTop.DressInfoData.StyleId1, DressTop.DressInfoData.StyleId2);
                themeTitle.text = DressTop.DressInfoData.Theme;
                themeDescription.text = DressTop.DressInfoData.ThemeHint;
            }
            else
            {
                style1Image.gameObject.SetActive(false);
                style2Image.gameObject.SetActive(false);
                themeTitle.text = string.Empty;
            }
        }

        protected override void CreateDeck()
        {
            // The deck data is registered with the manager before the controllers are built. Each
            // controller is then set up with its index i, which matches its position in deck_list
            // and DeckList.
            SingletonClass<DeckDataManager>.Instance.SetDressDeckData(nwData.deck_list);
            NwDataDressDeckInfo.OutParameter.Deck[] deck_list = nwData.deck_list;
            int num = deck_list.Length;
            for (int i = 0; i < num; i++)
            {
                DeckSettingController deckSettingController = CreateInstanceDeck();
                deckSettingController.Setting(i);
                DeckList.Add(deckSettingController);
            }
        }

        /// <summary>
        /// Sends the DeckData of every deck, in DeckList order, in one update. The update animation
        /// is spawned from the completion callback.
        /// </summary>
        private void DesideChangeDeck()
        {
            List<DeckOverAllData> list = new List<DeckOverAllData>();
            foreach (DeckSettingController deck in DeckList)
            {
                list.Add(deck.DeckData);
            }
            SingletonClass<DeckDataManager>.Instance.PushAllDecksUpdate(list, delegate
            {
                UnityEngine.Object.Instantiate(updateAnime);
            });
        }

        private void MoveEditTable()
        {
            int tableMenuId = MenuType.CardTable.GetHashCode();
            // ChangedCard is reset first so that a stale id cannot fire the watcher below at once.
            SingletonClass<DeckDataManager>.Instance.ChangedCard = string.Empty;
            // One-shot watcher. The first non-empty ChangedCard opens the card table for that
            // card's category, and the watcher re-arms itself when the edit menu returns.
            this.ObserveEveryValueChanged((DressDeckEditController _) => SingletonClass<DeckDataManager>.Instance.ChangedCard).Where((string cardId) => cardId != string.Empty).Take(1)
                .Subscribe(delegate(string cardId)
                {
                    CardOverAllData[] array = DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].DeckData.BaseDeckData.GetDeckCards();
                    // Finds the changed card in the selected deck. First throws if no card has
                    // that id.
                    CardOverAllData card = array.First((CardOverAllData deckCard) => deckCard != null && deckCard.Values.CardId == cardId);
                    CardSortSetting sortSetting = SingletonClass<CardDataManager>.Instance.SortSetting;
                    // TopsBottoms cards are filtered as Tops. For example, a TopsBottoms card sets
                    // the category filter to Tops, while any other category is used as is.
                    sortSetting.SelectIds[NarrowType.Category.GetHashCode()] = ((card.Values.Category != CategoryType.TopsBottoms.GetHashCode()) ? card.Values.Category : CategoryType.Tops.GetHashCode());
                    sortSetting.DeckEdit = sortSetting.SelectIds[NarrowType.Category.GetHashCode()];
                    CategoryType type = (card.Values.Category != CategoryType.TopsBottoms.GetHashCode()) ? ((CategoryType)card.Values.Category) : CategoryType.Tops;
                    // Chooses the PartsType whose enum name equals the category's name. First
                    // throws if no PartsType has a matching name.
                    SingletonClass<DeckDataManager>.Instance.DeckCardCategory = System.Enum.GetValues(typeof(PartsType)).Cast<PartsType>().First((PartsType part) => part.ToString() == type.ToString());
                    SingletonClass<DeckDataManager>.Instance.CandidateDeck = SingletonClass<DeckDataManager>.Instance.SelectDeck.BaseDeckData;
                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(tableMenuId);
                    // Hides the character once the menu has actually reached the card table.
                    this.UpdateAsObservable().Where((UniRx.Unit _) => Menu.CurMenuType == MenuType.CardTable).Take(1)
                        .Subscribe(delegate
                        {
                            Character.Hide();
                        });
                    // Re-arms the watcher when the menu is idle on DressDeckEdit again, so each
                    // return from the table allows another card change.
                    this.UpdateAsObservable().Where((UniRx.Unit _) => !Menu.IsBusy && Menu.CurMenuType == MenuType.DressDeckEdit).Take(1)
                        .Subscribe(delegate
                        {
                            MoveEditTable();
                        });
                }).AddTo(base.gameObject);
        }

        private void ConfirmPopUpEvent(DeckConfirmPopUpController confirmPopUp)
        {
            // Polls SelectType every frame and handles only the first value other than None.
            this.ObserveEveryValueChanged((DressDeckEditController _) => confirmPopUp.SelectType)
                .Where((DeckConfirmPopUpController.ButtonType type) => type != DeckConfirmPopUpController.ButtonType.None)
                .First()
                .Subscribe(delegate(DeckConfirmPopUpController.ButtonType type)
            {
                switch (type)
                {
                    case DeckConfirmPopUpController.ButtonType.Close:
                        confirmPopUp.Close();
                        break;
                    // Yes saves all decks after the popup closes. Navigation waits until the
                    // candidate list has emptied.
                    case DeckConfirmPopUpController.ButtonType.Yes:
                        confirmPopUp.OnClosed = delegate
                        {
                            DesideChangeDeck();
                            this.UpdateAsObservable().Where((UniRx.Unit _) => SingletonClass<DeckDataManager>.Instance.CandidateCardList.Count == 0).First().Subscribe(delegate
                            {
                                // prevEvent is cleared first, which also triggers FlickOnStart's
                                // teardown watcher if one is active. It is then set to Back only
                                // for the back path, followed by PrevMenu.
                                prevEvent = null;
                                if (isBackPush)
                                {
                                    prevEvent = Back;
                                    SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
                                }
                                else if (isHomePush)
                                {
                                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MenuTop);
                                }
                            })
                                .AddTo(base.gameObject);
                        };
                        confirmPopUp.Close();
                        break;
                    case DeckConfirmPopUpController.ButtonType.No:
                        // No discards the candidate cards and navigates the same way as Yes,
                        // without saving.
                        confirmPopUp.OnClosed = delegate
                        {
                            prevEvent = null;
                            SingletonClass<DeckDataManager>.Instance.CandidateCardListReset();
                            if (isBackPush)
                            {
                                prevEvent = Back;
                                SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
                            }
                            else if (isHomePush)
                            {
                                SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MenuTop);
                            }
                        };
                        confirmPopUp.Close();
                        break;
                }
            }).AddTo(base.gameObject);
        }

        protected override void BonusDetailShow(NwDataCardDeckDetail.OutParameter detailData)
        {
        }

        /// <summary>
        /// Style ids are one-based: id 1 uses StyleDatas[0]. An id of 0 disables the image instead.
        /// </summary>
        private void SetStyleSprite(int style1Id, int style2Id)
        {
            if (style1Id != 0)
            {
                style1Image.sprite = DressTop.StyleDataList.StyleDatas[style1Id - 1].StyleSprite;
            }
            else
            {
                style1Image.enabled = false;
            }
            if (style2Id != 0)
            {
                style2Image.sprite = DressTop.StyleDataList.StyleDatas[style2Id - 1].StyleSprite;
            }
            else
            {
                style2Image.enabled = false;
            }
        }

        protected override void OnRecommendButton()
        {
            // Builds a temporary deck for the selected slot from the comma-separated previous card
            // ids. Its card resources are loaded before the popup is shown.
            string[] cardIds = CSVExtentions.CSVSplit(nwData.prev_card_id_list);
            DeckOverAllData prevDeck = new DeckOverAllData();
            prevDeck.BaseDeckData.Set(SingletonClass<DeckDataManager>.Instance.SelectIdx, cardIds);
            SingletonClass<DeckDataManager>.Instance.LoadDeckCards(prevDeck.BaseDeckData);
            // The popup waits until the loader is idle, so it shows loaded cards.
            this.UpdateAsObservable().Where((UniRx.Unit _) => !LoaderManager.IsLoading).Take(1)
                .Subscribe(delegate
                {
                    SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.PrevDeck);
                    PrevDeckPopUpController prevDeckPopUp = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<PrevDeckPopUpController>();
                    prevDeckPopUp.Set(prevDeck, 0, 0);
                    // When the popup closes, prevDeck is handed to PrevDressDeck. The selected
                    // deck controller is then set up again, and its cards and costume are shown
                    // only after IsSettingComplete.
                    prevDeckPopUp.OnClosed = delegate
                    {
                        SingletonClass<DeckDataManager>.Instance.PrevDressDeck(prevDeck);
                        DeckSettingController deckController2 = DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx];
                        deckController2.Setting(SingletonClass<DeckDataManager>.Instance.SelectIdx);
                        this.UpdateAsObservable().Where((UniRx.Unit x) => deckController2.IsSettingComplete).First().Subscribe(delegate
                        {
                            deckController2.SetActiveDeckCards(true);
                            costumeController.ChangeCostume(SelectDeckData);
                        })
                            .AddTo(base.gameObject);
                    };
                });
        }

        private void ChangeFlickForReady()
        {
            // Ignored until loading and the character are ready. Everything hidden from here on is
            // restored by the delegate built in ChangeFlick.
            if (!IsComplete || !Character.IsLoadingFinished)
            {
                return;
            }
            flickEvent = true;
            SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(arenaBg, false, true, MenuBackGroundController.PivotPoint.Middle);
            BgmManager.Stop();
            // The looping cue is kept in narratorVoice so that teardown, MoveHome and OnDestroy
            // can stop it.
            narratorVoice = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(narratorVoice002, true, 1f, 1f, 0f, 0f, false);
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_decision_01, false);
            Character.gameObject.SetActive(false);
            uiCanvas.gameObject.SetActive(false);
            BonusCanvas.SetActive(false);
            ViewButton.gameObject.SetActive(false);
            commonBg.SetActive(false);
            SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(true);
            SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(false);
            SingletonMonoBehaviour<Menu>.Instance.Footer.SetType(MenuFooter.Type.Return);
            CardOverAllData[] array = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards();
            // Counts the deck cards whose CardB resource is empty. If any are missing, normal
            // sprites are loaded for all non-null cards, and ChangeFlick waits for the loader to
            // go idle.
            int num = (from card in array
                       where card != null && card.Resource.IsEmpty(Card.CardDataType.CardB)
                       select card).Count();
            if (num > 0)
            {
                foreach (CardOverAllData cardOverAllData in array)
                {
                    if (cardOverAllData != null)
                    {
                        SingletonClass<CardDataManager>.Instance.LoadNormalSprites(cardOverAllData);
                    }
                }
                this.UpdateAsObservable().Where((UniRx.Unit unit) => !LoaderManager.IsLoading).Take(1)
                    .Subscribe(delegate
                    {
                        ChangeFlick();
                    })
                    .AddTo(base.gameObject);
            }
            else
            {
                ChangeFlick();
            }
        }

        private void ChangeFlick()
        {
            // Switches to the default viewport while flicking. The restore delegate sets it back
            // to ViewPort.
            Camera3d.rect = defaultViewPort;
            flickCanvas.gameObject.SetActive(true);
            flickCardParent.gameObject.SetActive(true);
            // Captures the character rotation before it is overwritten, so the restore delegate
            // can put it back.
            Vector3 unitTransRotation = UnitTrans.gameObject.transform.localEulerAngles;
            UnitTrans.gameObject.transform.localEulerAngles = unitDefaultRotation;
            // The restore delegate undoes both this method and ChangeFlickForReady, clears
            // flickEvent and sets prevEvent to null. That null value is the signal FlickOnStart's
            // teardown watcher waits for.
            prevEvent = delegate
            {
                Character.gameObject.SetActive(true);
                CharacterShow();
                UnitTrans.gameObject.transform.localEulerAngles = unitTransRotation;
                SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(BgTexture, false, true, MenuBackGroundController.PivotPoint.Middle);
                uiCanvas.gameObject.SetActive(true);
                BonusCanvas.SetActive(true);
                ViewButton.gameObject.SetActive(true);
                SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
                SingletonMonoBehaviour<Menu>.Instance.Footer.SetType(FooterType);
                Camera3d.rect = ViewPort;
                flickCanvas.gameObject.SetActive(false);
                flickCardParent.gameObject.SetActive(false);
                commonBg.SetActive(true);
                BgmManager.Change(BgmType);
                flickEvent = false;
                prevEvent = null;
                return true;
            };
            FlickOnStart();
        }

        private void FlickOnStart()
        {
            // Reads the card in the Tops slot of the selected deck. A TopsBottoms card there
            // selects the three-card prefab.
            bool flag = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards()[PartsType.Tops.GetHashCode()].Values.Category == CategoryType.TopsBottoms.GetHashCode();
            GameObject clone;
            if (flag)
            {
                clone = UnityEngine.Object.Instantiate(flickCardThreePrefab);
            }
            else
            {
                clone = UnityEngine.Object.Instantiate(flickCardPrefab);
            }
            clone.transform.SetParent(flickCardParent.transform, false);
            Animator cardFlickAnimator = clone.GetComponent<Animator>();
            // Press and release positions are read only while the menu is not busy. Both streams
            // end when this object is disabled.
            IObservable<Vector3> observable = (from _ in this.UpdateAsObservable()
                                               where Input.GetMouseButtonDown(0) && !Menu.IsBusy
                                               select Input.mousePosition).TakeUntilDisable(base.gameObject);
            IObservable<Vector3> observable2 = (from _ in this.UpdateAsObservable()
                                                where Input.GetMouseButtonUp(0) && !Menu.IsBusy
                                                select Input.mousePosition).TakeUntilDisable(base.gameObject);
            // Zip pairs the nth press with the nth release. For example, a press at (100, 200) and
            // a release at (110, 400) give (10, 200): 200 exceeds 10 and the angle is about 2.9
            // degrees, so it passes. Only the first such flick is taken.
            System.IDisposable stream = observable.Zip(observable2, (Vector3 pos1, Vector3 pos2) => new Vector2(pos2.x - pos1.x, pos2.y - pos1.y))
                                  .Where((Vector2 pos) => pos.y > flickDistanse && deltaAngle > Vector2.Angle(new Vector2(pos.x, pos.y), Vector2.up))
                                  .Take(1)
                                  .Subscribe(delegate
                                  {
                                      // Set by the animation's completion callback. The scene load
                                      // waits for this flag and canPlay.
                                      bool finishedAnim = false;
                                      StartCoroutine(AnimatorExtension.ExtensionClass.Play(cardFlickAnimator, flickAnimState, delegate
                                      {
                                          finishedAnim = true;
                                      }, 0, 0f, 1f));
                                      // The battle request starts at the same moment as the
                                      // animation. The footer and home button are removed so the
                                      // screen cannot be left during the transition.
                                      NwDressBattle();
                                      SingletonMonoBehaviour<Menu>.Instance.Footer.SetType(MenuFooter.Type.None);
                                      SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
                                      Color col = whiteBoard.color;
                                      new TweenData(base.gameObject, TweenType.EaseOutQuad, fadeEndTime, delegate (float val)
                                      {
                                          whiteBoard.color = new Color(col.r, col.g, col.b, val);
                                      }).Play(delegate
                                      {
                                          // After the tween, the board's alpha is forced to 1. It
                                          // then waits until both the download (canPlay) and the
                                          // animation have finished before the white fade and
                                          // scene load.
                                          col.a = 1f;
                                          whiteBoard.color = col;
                                          this.UpdateAsObservable().Where((UniRx.Unit _) => canPlay && finishedAnim).Take(1)
                                              .Subscribe(delegate
                                              {
                                                  LoaderManager.UnbindAllCpkSafe(CRI.Adx2.BinderType.All);
                                                  SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0f, Color.white, delegate
                                                  {
                                                      if (narratorVoice != null)
                                                      {
                                                          narratorVoice.Stop();
                                                      }
                                                      // Unused assets are unloaded and a collection is
                                                      // forced before the battle scene loads.
                                                      Resources.UnloadUnusedAssets();
                                                      System.GC.Collect();
                                                      UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
                                                  });
                                              })
                                              .AddTo(base.gameObject);
                                      });
                                  })
                                  .AddTo(base.gameObject);
            // Teardown runs once, when prevEvent becomes null, either from the restore delegate or
            // from the confirm popup handlers. prevEvent is non-null here, because ChangeFlick has
            // just set it.
            this.UpdateAsObservable().Where((UniRx.Unit _) => prevEvent == null).Take(1)
                .Subscribe(delegate
                {
                    if (stream != null)
                    {
                        // Disposing the stream stops a later swipe from starting a battle after
                        // the flick has been cancelled.
                        stream.Dispose();
                    }
                    if (narratorVoice != null)
                    {
                        narratorVoice.Stop();
                    }
                    if (clone != null)
                    {
                        UnityEngine.Object.Destroy(clone);
                    }
                }).AddTo(base.gameObject);
        }

        private void NwDressBattle()
        {
            // The deck number sent is one-based: SelectIdx 0 is sent as 1.
            NwCmdDressBattle cmd = new NwCmdDressBattle(DressTop.DressInfoData.DressId, DressTop.DressInfoData.RemindCount, SingletonClass<DeckDataManager>.Instance.SelectIdx + 1);
            cmd.SucceededEvent = delegate(NwDataDressBattle.OutParameter data)
            {
                DressBattle.NwDressBattleData = data;
            };
            NetworkManager.ExecCmd(cmd, delegate(NetworkError err)
            {
                if (err != null)
                {
                    // On a request error, the header is shown again and the menu returns to
                    // DressTop.
                    NwErrorProcess.Analyze(err, delegate
                    {
                        SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
                        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.DressTop, true);
                    });
                    return;
                }
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.DressBattleMatchTable);
                DressBattleMatchTable component = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<DressBattleMatchTable>();
                component.Create(cmd.Data.OutParam);
                // A failed download shows an asset error and returns to DressTop. Success sets
                // canPlay, which releases the pending scene load.
                System.Action<bool> loadFinished = delegate(bool isSucceeded)
                {
                    if (!isSucceeded)
                    {
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, delegate
                        {
                            SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
                            SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.DressTop, true);
                        }, PopupWindow.SizeType.Small);
                    }
                    else
                    {
                        canPlay = true;
                    }
                };
                // Starts the battle downloads, then takes the first not-loading value from the
                // loader to decide success from DressBattle.IsLoadFailed.
                DressBattle.DownLoadDatas();
                (from isLoading in LoaderManager.OnLoadingObservable
                 where !isLoading
                 select isLoading).First().Subscribe(delegate
                 {
                     loadFinished(!DressBattle.IsLoadFailed);
                 })
                    .AddTo(base.gameObject);
            });
        }

        /// <summary>
        /// Used as the back delegate. It returns false and does nothing else.
        /// </summary>
        private bool Back()
        {
            return false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stops the narrator cue so it does not keep playing after this controller is
            // destroyed.
            if (narratorVoice != null)
            {
                narratorVoice.Stop();
            }
        }
    }
}
