/*
 * Shows one page of event scenario chapters as banner buttons, with numbered page buttons, scroll
 * arrows and chapter unlocking. Init and Reflesh both fetch a page through
 * ScenarioListApi.GetEventList and refresh the unread flag. LoadImages then fills bannerTexs,
 * InitUI builds one banner per entry of nwData, and ScrollViewSetting picks the scrolling or the
 * static layout. Current page, previous page, selected index and scroll position are static, so
 * they outlive this menu object, and ResetPageSetting returns them to page 1. Clicking an unlocked
 * banner hands the chapter to ScenarioEventStoryList through its static properties; clicking a
 * locked one opens an unlock confirmation.
 */
using System;
using UniLinq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using VELBEVEX;
using VELBEVEX.Network;

namespace Scenario
{
    public class ScenarioEventList : MenuObject
    {

        #region 定数

        /// <summary>
        /// Page numbers are 1-based here, while page buttons are indexed from 0, so a page number p
        /// uses pageButtons[p - 1].
        /// </summary>
        private const int MinPage = 1;
        private const int MaxShowPage = 10;

        /// <summary>
        /// InitUI and OnClickBanner look up children of each banner by these names, so the baseItem
        /// prefab must have children called New and Lock.
        /// </summary>
        private const string NewName = "New";
        private const string LockName = "Lock";

        #endregion

        #region メンバ変数

        /// <summary>
        /// Number of pages, rounded up. For example, 7 scenarios with show_count 3 give 7 / 3 = 2
        /// with remainder 1, so MaxPage is 3.
        /// </summary>
        private int MaxPage;
        /// <summary>
        /// A page with more entries than this uses the scrolling layout. With the value 3, a page
        /// of 4 entries scrolls and a page of 3 does not.
        /// </summary>
        private readonly int viewableMaxCount = 3;
        /// <summary>
        /// Normalized scroll distance of one arrow step, set by ScrollViewSetting to 1 /
        /// (numberOfSteps - 1).
        /// </summary>
        private float increaseVal = 1;
        /// <summary>
        /// Keyed by chapter_id. LoadImages fills it and InitUI reads it, so a banner can only be
        /// built once its texture is loaded.
        /// </summary>
        private Dictionary<int, Texture> bannerTexs = new Dictionary<int, Texture>();
        /// <summary>
        /// Banner buttons made by InitUI. They are destroyed at the start of the next InitUI.
        /// </summary>
        private List<UnityEngine.UI.Button> buttons = new List<UnityEngine.UI.Button>();

        private NwDataScenarioEventList.OutParameter nwData;

        [SerializeField]
        private GameObject baseItem;
        [SerializeField]
        private GameObject scrollViewObject;
        [SerializeField]
        private GameObject notScrollViewObject;

        [SerializeField]
        private Transform contentTarget;
        [SerializeField]
        private GameObject leftArrow;
        [SerializeField]
        private GameObject rightArrow;
        [SerializeField]
        private ScenarioEventPageButton[] pageButtons;

        [SerializeField]
        private GameObject bottomRow;
        [SerializeField]
        private Material defaultMat;
        [SerializeField]
        private Material grayoutMat;

        [SerializeField]
        private UnityEngine.UI.Scrollbar scrollbar;
        [SerializeField]
        private ConfirmUnlockScenarioPopup confirmUnlockPop;
        [SerializeField]
        private UnityEngine.UI.ScrollRect scrollRect;
        [SerializeField]
        private UnityEngine.UI.Button leftButton;
        [SerializeField]
        private UnityEngine.UI.Button rightButton = null;

        /// <summary>
        /// Scrollbar value saved in OnDestroy and restored by the next ScrollViewSetting call that
        /// does not ask for a reset.
        /// </summary>
        private static float scrollValue = 0;

        private static int currentPage = MinPage;
        private static int oldPage = MinPage;

        public static int CurrentPage { get { return currentPage; } }

        public static int OldPage { get { return oldPage; } }

        /// <summary>
        /// Index in scenario_list of the banner last opened from this list.
        /// </summary>
        private static int selectIndex;
        public static int SelectIndex { get { return selectIndex; } }

        /// <summary>
        /// 1-based arrow position that the scroll observer derives from the scroll position. The
        /// arrow buttons step it and map it back to a position.
        /// </summary>
        private int stepIndex;
        /// <summary>
        /// Ensures the arrow click handlers are attached only once per instance. ScrollViewSetting
        /// runs again on every Reflesh, and duplicate handlers would move several steps per click.
        /// </summary>
        private bool initButtonEvent;
        private bool isScrollView;

        private IDisposable valueChange;

        #endregion

        #region メソッド

        /// <summary>
        /// メニューオブジェクトの初期化
        /// </summary>
        /// <param name="finished">終了コールバック</param>
        public override void Init(Action finished)
        {
            // Fetches the static currentPage, so reopening the menu shows the page viewed last.
            // Each outcome (success, asset failure, network error) ends in base.Init(finished),
            // with any error recorded in systemError or networkError beforehand.
            ScenarioListApi.GetEventList(currentPage, (data) =>
            {
                nwData = data;

                isScrollView = viewableMaxCount < nwData.scenario_list.Length;

                UpdateUnreadFlag(nwData);
                LoadImages(() =>
                {
                    // Integer division plus one extra page when there is a remainder. For example,
                    // 10 scenarios with show_count 5 give exactly 2 pages.
                    var maxPage = nwData.scenario_count / nwData.show_count;
                    MaxPage = nwData.scenario_count % nwData.show_count == 0 ? maxPage : maxPage + 1;

                    // Runs only here and not in Reflesh, so each page button gets a single click
                    // subscription per instance.
                    SetPageButton();

                    InitUI();
                    ScrollViewSetting();

                    base.Init(finished);
                },
                () =>
                {
                    // An asset failure is recorded rather than shown, leaving base.Init to handle
                    // it.
                    systemError = SystemErrorType.DownloadAsset;
                    base.Init(finished);
                });
            },
            (error) =>
            {
                // Errors that are not of type Others stay network errors. Among Others, only
                // SCENARIO_EVENT_ZERO becomes the EventScenarioZero system error.
                if (error.Type != NetworkError.ErrorType.Others)
                {
                    networkError = error;
                }
                else
                {
					switch(error.ServerErrorType)
					{
					case NetworkError.OtherErrorType.SCENARIO_EVENT_ZERO:
                        systemError =SystemErrorType.EventScenarioZero;
						break;
					default:
                        networkError = error;
						break;
					}
                }
                base.Init(finished);
            });
        }

        /// <summary>
        /// 情報を取得しなおして再描画する
        /// </summary>
        /// <param name="pageIndex">現在見ているページ</param>
        private void Reflesh(int pageIndex)
        {
            // pageIndex is 0-based and the API takes a 1-based page, so pageIndex 2 requests page
            // 3. The menu is already open here, so failures show popups directly instead of being
            // passed to base.Init.
            int page = pageIndex + 1;
            Action<NwDataScenarioEventList.OutParameter> success = (data) =>
            {
                nwData = data;
                isScrollView = viewableMaxCount < nwData.scenario_list.Length;
                UpdateUnreadFlag(nwData);
                LoadImages(() =>
                {
                    // ChangePage runs only after the images load, so currentPage keeps its old
                    // value if the fetch or the loading fails.
                    ChangePage(pageIndex);
                    InitUI();
                    // Passing true starts the newly fetched page at the left edge instead of the
                    // saved scroll value.
                    ScrollViewSetting(true);
                },
                () =>
                {
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset);
                });
            };

            Action<NetworkError> failure = (error) =>
            {
                if (error.Type != NetworkError.ErrorType.Others)
                {
                    NwErrorProcess.Analyze(error);
                }
                else
                {
					switch(error.ServerErrorType)
					{
                    case NetworkError.OtherErrorType.SCENARIO_EVENT_ZERO:
                        PopupWindowManager.Error(SystemErrorType.EventScenarioZero);
                        break;
                    default:
                        NwErrorProcess.Analyze(error);
						break;
					}
                }
            };

            ScenarioListApi.GetEventList(page, success, failure);
        }

        private void ScrollViewSetting(bool isResetVal = false)
        {
            if (isScrollView == true)
            {
                notScrollViewObject.SetActive(false);
                scrollViewObject.SetActive(true);

                leftButton.gameObject.SetActive(true);
                rightButton.gameObject.SetActive(true);

                // This local reads the ScrollRect from scrollViewObject and hides the serialized
                // field of the same name.
                var scrollRect = scrollViewObject.GetComponent<UnityEngine.UI.ScrollRect>();

                // Any earlier position observer is disposed before the new one is kept in
                // valueChange to be disposed when the view falls back to the static layout.
                if (valueChange != null)
                {
                    valueChange.Dispose();
                }
                // Polls the position every frame. For example, with increaseVal 0.5, position 0.5
                // gives stepIndex = round(0.5 / 0.5 + 1) = 2. An arrow is hidden once the position
                // is within 0.01 of its end.
                valueChange = this.ObserveEveryValueChanged(_ => scrollRect.horizontalNormalizedPosition)
                    .Subscribe((pos) =>
                    {
                        stepIndex = Mathf.RoundToInt((pos / increaseVal) + 1);
                        leftArrow.SetActive(0.01f < pos);
                        rightArrow.SetActive(pos < 0.99f);
                        leftButton.gameObject.SetActive(0.01f < pos);
                        rightButton.gameObject.SetActive(pos < 0.99f);
                    });


                // Scrolling needs more than 3 entries, so there are at least 2 steps. For example,
                // 5 entries give 3 steps.
                scrollbar.numberOfSteps = nwData.scenario_list.Length - 2;
                scrollbar.value = isResetVal ? 0 : scrollValue;
                // 3 steps give 1 / 2 = 0.5; 2 steps give 1.
                increaseVal = 1f / (scrollbar.numberOfSteps - 1);

                // The observer overwrites this with the value derived from the actual position.
                stepIndex = 1;

                if (initButtonEvent == false)
                {
                    //左ボタン
                    leftButton.OnClickAsObservable()
                        .Where(_ => stepIndex > 0)
                        .Subscribe(_ =>
                        {
                            // Steps back one position. At 0 it snaps to the left edge. Otherwise,
                            // with increaseVal 0.5, going from 3 to 2 moves to 0.5 * (2 - 1) =
                            // 0.5.
                            stepIndex--;
                            if (stepIndex == 0)
                            {
                                scrollRect.horizontalNormalizedPosition = 0;
                            }
                            else
                            {
                                scrollRect.horizontalNormalizedPosition = increaseVal * (stepIndex - 1);
                            }
                        })
                        .AddTo(this.gameObject);

                    //右ボタン
                    rightButton.OnClickAsObservable()
                        .Where(_ => scrollbar.numberOfSteps > stepIndex)
                        .Subscribe(_ =>
                        {
                            // Steps forward one position. With 3 steps, going from 2 to 3 equals
                            // numberOfSteps and snaps to the right edge (1).
                            stepIndex++;
                            if (scrollbar.numberOfSteps == stepIndex)
                            {
                                scrollRect.horizontalNormalizedPosition = 1;
                            }
                            else
                            {
                                scrollRect.horizontalNormalizedPosition = increaseVal * (stepIndex - 1);
                            }
                        })
                        .AddTo(this.gameObject);

                    initButtonEvent = true;
                }
            }
            else
            {
                // The static layout stops the position observer and hides every arrow and arrow
                // button.
                if (valueChange != null)
                {
                    valueChange.Dispose();
                    valueChange = null;
                }
                leftArrow.SetActive(false);
                rightArrow.SetActive(false);

                leftButton.gameObject.SetActive(false);
                rightButton.gameObject.SetActive(false);

                scrollViewObject.SetActive(false);
                notScrollViewObject.SetActive(true);
            }
        }

        /// <summary>
        /// ページボタンを最大ページでセットする
        /// </summary>
        private void SetPageButton()
        {
            //最大ページが5以上なら
            if (MaxPage > 5)
            {
                // More than 5 pages need the second row of page buttons.
                bottomRow.SetActive(true);
            }

            // Activates buttons 0 to MaxPage - 1, so pageButtons needs at least MaxPage entries.
            // index is copied per iteration so each closure refreshes its own page.
            for (int i = 0; i < MaxPage; i++)
            {
                int index = i;
                pageButtons[i].gameObject.SetActive(true);
                pageButtons[i].InitButton(index, () =>
                {
                    Reflesh(index);
                });
            }
        }

        /// <summary>
        /// ページを切り替える
        /// </summary>
        /// <param name="pageIndex"></param>
        private void ChangePage(int pageIndex)
        {
            // Nothing changes when the page is already current. Moving from page 1 to pageIndex 2
            // sets oldPage 1 and currentPage 3, then lights button 2 and dims button 0.
            int page = pageIndex + 1;
            if (page != currentPage)
            {
                oldPage = currentPage;
                currentPage = pageIndex + 1;

                stepIndex = 1;
                SetPageButtonSprite();
            }
        }

        /// <summary>
        /// ページボタンのスプライトを切り替える
        /// </summary>
        private void SetPageButtonSprite()
        {
            pageButtons[currentPage - 1].SetOnSprite();
            pageButtons[oldPage - 1].SetOffSprite();
        }

        /// <summary>
        /// イメージを読み込む
        /// </summary>
        /// <param name="completedEvent">成功イベント</param>
        /// <param name="errorEvent">失敗イベント</param>
        private void LoadImages(Action completedEvent, Action errorEvent)
        {
            // Counts down one per loaded texture and calls completedEvent when the count reaches
            // 0. A null asset calls errorEvent once through errorFlag and does not decrement, so
            // completedEvent then never follows.
            int loadCount = nwData.scenario_list.Length;
            // Cleared first so textures from the previously shown page are not kept.
            bannerTexs.Clear();
            bool errorFlag = false;
            for (int i = 0; i < nwData.scenario_list.Length; i++)
            {
                int chapterId = nwData.scenario_list[i].chapter_id;
                string assetName = string.Format(GameMaster.GetData<AssetName>().EventBannerFileFormat, chapterId);
                LoaderManager.LoadData<Texture2D>(assetName, (asetName, asset) =>
                {
                    if (asset != null)
                    {
                        LHDebug.Log(chapterId);
                        bannerTexs.Add(chapterId, asset);
                        if (--loadCount <= 0)
                        {
                            completedEvent();
                        }
                    }
                    else
                    {
                        if (errorFlag == false)
                        {
                            errorFlag = true;
                            errorEvent();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 表示情報を初期化する
        /// </summary>
        public void InitUI()
        {
            // Banners from an earlier call are destroyed, so repeated calls after Reflesh do not
            // stack items.
            foreach (var item in buttons)
            {
                Destroy(item.gameObject);
            }

            buttons.Clear();
            var listRoot = isScrollView == true ? contentTarget : notScrollViewObject.transform;
            for (int i = 0; i < nwData.scenario_list.Length; i++)
            {
                var item = Instantiate(baseItem);
                item.transform.SetParent(listRoot);

                var bannerImage = item.GetComponent<UnityEngine.UI.RawImage>();

                bannerImage.texture = bannerTexs[nwData.scenario_list[i].chapter_id];
                // A chapter counts as locked when its first story still needs unlock items. Locked
                // banners get the gray material and the Lock child.
                bool isLock = nwData.scenario_list[i].story_list[0].need_unlock_item_count > 0;

                bannerImage.material = isLock == false ? defaultMat : grayoutMat;
                item.transform.Find(LockName).gameObject.SetActive(isLock);

                // The New badge shows when any story has status_code 1, the same code
                // UpdateUnreadFlag treats as unread.
                var firstStory = nwData.scenario_list[i].story_list.FirstOrDefault(l => l.status_code == 1);
                item.transform.Find(NewName).gameObject.SetActive(firstStory != null);

                // Copied per iteration so each click handler refers to its own banner.
                int buttonIndex = i;

                var button = item.GetComponent<UnityEngine.UI.Button>();
                button.OnClickAsObservable()
                    .Subscribe(_ =>
                    {
                        OnClickBanner(buttonIndex, bannerImage, item);
                    })
                    .AddTo(this.gameObject);

                buttons.Add(button);
            }
        }

        /// <summary>
        /// クリック時に演出する
        /// </summary>
        /// <param name="index">番号</param>
        private void OnClickBanner(int index, UnityEngine.UI.RawImage image, GameObject bannerObj)
        {
            // The lock test matches the one in InitUI. After a successful unlock, the banner is
            // updated in place without refetching.
            if (nwData.scenario_list[index].story_list[0].need_unlock_item_count > 0)
            {
                OpenUnlockConfirm(index, () =>
                {
                    image.material = defaultMat;
                    bannerObj.transform.Find(LockName).gameObject.SetActive(false);
                    bannerObj.transform.Find(NewName).gameObject.SetActive(true);
                });
            }
            else
            {
                // These static properties are set before the menu change, so
                // ScenarioEventStoryList.Init can use them without a new fetch.
                ScenarioEventStoryList.ScenarioData = nwData.scenario_list[index];
                ScenarioEventStoryList.SelectEventId = nwData.scenario_list[index].chapter_id;
                ScenarioEventStoryList.haveItemCount = nwData.possession_unlock_item_count;
                selectIndex = index;
                Menu.Instance.ChangeMenu(MenuType.ScenarioEventStoryList);
            }
        }

        /// <summary>
        /// 解放確認を開く
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="successedEvent">成功イベント</param>
        private void OpenUnlockConfirm(int index, Action successedEvent)
        {
            int need = nwData.scenario_list[index].story_list[0].need_unlock_item_count;
            int have = nwData.possession_unlock_item_count;
            // For example, need 3 and have 5 gives true, which opens a confirm/cancel popup. need
            // 5 and have 3 gives an informational popup with no buttons.
            bool success = need <= have;

            var unlockConfirm = Instantiate<ConfirmUnlockScenarioPopup>(confirmUnlockPop);
            unlockConfirm.Init(need, have, success);

            if (success == true)
            {
                PopupWindowManager.OpenCustom(unlockConfirm.gameObject,
                () =>
                {
                    // The popup instance is destroyed before unlocking, on confirm as well as on
                    // cancel.
                    Destroy(unlockConfirm.gameObject);
                    UnlockChapter(index, successedEvent);
                },
                () =>
                {
                    Destroy(unlockConfirm.gameObject);
                }, null,
                PopupWindow.ButtonSpriteType.Selection);
            }
            else
            {
                var window = PopupWindowManager.OpenCustom(unlockConfirm.gameObject, null, null, null, PopupWindow.ButtonSpriteType.None);

                // The button-less window is closed through the popup's CloseEvent. The instance is
                // destroyed after the close finishes, if it still exists.
                unlockConfirm.CloseEvent = () =>
                {
                    window.Close(() =>
                    {
                        if (unlockConfirm != null)
                        {
                            Destroy(unlockConfirm.gameObject);
                        }
                    });
                };
            }
        }

        /// <summary>
        /// チャプターを解放する
        /// </summary>
        /// <param name="index">インデックス</param>
        private void UnlockChapter(int index, Action successedEvent)
        {
            // Sends the current page and the banner's index within that page.
            ScenarioListApi.UnlockEventChapter(currentPage, index,
            () =>
            {
                var message = VELBEVEX.TextManager.Get(VELBEVEX.TextType.ScenarioUnlock.SuccessedMessage);
                PopupWindowManager.Open(message, () => { }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                successedEvent();
            },
            () => //Failure
            {
                // On failure, the current page is fetched again so the banners match the server
                // state.
                int pageIndex = currentPage - 1;
                Reflesh(pageIndex);
            });
        }

        /// <summary>
        /// 未読フラグを更新する
        /// </summary>
        public static void UpdateUnreadFlag(NwDataScenarioEventList.OutParameter data)
        {
            // The break leaves only the inner loop, but the flag is already true, so the result is
            // unchanged. ScenarioEventStoryList also calls this with the data it fetches.
            bool isUnread = false;
            foreach (var scenario in data.scenario_list)
            {
                foreach (var story in scenario.story_list)
                {
                    if (story.status_code == 1)
                    {
                        isUnread = true;
                        break;
                    }
                }
            }
            GameData.Instance.UserData.UnreadFlags.SetEvent(isUnread);
        }

        /// <summary>
        /// ページの設定をリセットする
        /// </summary>
        public static void ResetPageSetting()
        {
            // selectIndex is not reset here.
            scrollValue = 0;
            currentPage = 1;
            oldPage = 1;
        }

        void OnDestroy()
        {
            // The scroll position is saved only in the scrolling layout, so the next instance can
            // restore it.
            if (isScrollView == true)
            {
                scrollValue = scrollbar.value;
            }
        }

		#endregion

    }
}
