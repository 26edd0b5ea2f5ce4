/*
 * Drives the paged present box popup: it fetches one page of presents, builds a row for each
 * present, and lets the user receive one present, receive all, or change pages. Each action calls
 * a network command, stores the result in presentList or presentGetAllData and in the user data,
 * then rebuilds the rows with CreatePresentList. CreatePresentList also refreshes the page buttons
 * and counters through PageSetting. Receiving a present shows a detail popup, or a card-get
 * animation for card gift types. When that closes, UpdatePage clamps currentPage and the list is
 * refetched. LoadData must finish before SetWindow, because SetWindow builds the list from
 * presentList.
 */
using CRI.Adx2;
using VELBEVEX;
using VELBEVEX.Network;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼントボックスポップアップ
/// </summary>
public class PresentBoxPopUpController : MonoBehaviour
{
    [SerializeField] private Sprite titleSprite;
    [SerializeField] private Button stopButton;
    [SerializeField] private Button receiveGetAllData;
    [SerializeField] private PresentListItem presentItem;
    [SerializeField] GameObject content;
    [SerializeField] GameObject noBuyMessage;
    /// <summary>
    /// Latest page from the list API; it stays null until the first ExecPresentListApi succeeds,
    /// and CreatePresentList and PageSetting read it without a null check.
    /// </summary>
    private NwDataPresentList.OutParameter presentList;
    /// <summary>
    /// Result of the last receive-all call, read by the completion callback and
    /// AllReceivePopupWindow.
    /// </summary>
    private NwDataPresentGetAll.OutParameter presentGetAllData;

    /// ページ送りボタン
    [SerializeField] Button pageLeftButton;
    [SerializeField] Button pageRightButton;
    [SerializeField] Button pageLeftButtonBig;
    [SerializeField] Button pageRightButtonBig;
    [SerializeField] NumberSpriteController pageNum;
    [SerializeField] NumberSpriteController pageMaxNum;
    [SerializeField] NumberSpriteController presentStockNum;
    [SerializeField] NumberSpriteController maxStockNum;

    [SerializeField] CardGetAnimationController cardGetAnimation;
    [SerializeField] PresentBoxDetailPopUpController presentBoxDetailPref;
    PresentBoxDetailPopUpController presentBoxDetailInstance;


    /// <summary>
    /// Set in SetWindow and called by the close button, so SetWindow has to run before that button
    /// is used.
    /// </summary>
    private System.Action CloseAction;
    /// <summary>
    /// Kept so ShowCardWithAnim can hide this window during the card animation and show it again
    /// afterwards.
    /// </summary>
    PopupWindow presentTopWindow;

    /// <summary>
    /// プレゼントリストアイテムリスト
    /// </summary>
    private List<PresentListItem> itemList = new List<PresentListItem>();

    /// <summary>
    /// ページ状態管理
    /// </summary>
    private int currentPage = 1;

    #region ページ管理対象オブジェクトのスケール

    /// <summary>
    /// Left page buttons get a horizontally mirrored scale and right ones the normal scale;
    /// PageSetting applies these whenever there is more than one page.
    /// </summary>
    private Vector3 leftScale = new Vector3(-1, 1, 1);
    private Vector3 rightScale = new Vector3(1, 1, 1);

    #endregion

    #region  ライフサイクル関連

    // Use this for initialization
    void Start()
    {
        /*閉じるボタン*/
        stopButton.OnClickAsObservable().Subscribe(_ => CloseAction()).AddTo(gameObject);

        /*全受け取りボタン*/
        receiveGetAllData.OnClickAsObservable().TakeUntilDestroy(gameObject).Subscribe(_ =>
        {
            // The summary popup opens only after the receive-all request succeeds.
            ExecPresentGetAllApi(() =>
            {
                AllReceivePopupWindow();
            });
        }).AddTo(gameObject);

        /*ページ送りボタン*/
        pageLeftButton.OnClickAsObservable().Subscribe(_ =>
        {
            // The page changes before the request, so the list API asks for the new page. There is
            // no bounds check here: PageSetting disables the left buttons on page 1 and the right
            // buttons on the last page.
            currentPage--;

            ExecPresentListApi(() =>
            {
                CreatePresentList();
            });
        }).AddTo(gameObject);

        pageLeftButtonBig.OnClickAsObservable().Subscribe(_ =>
        {
            currentPage--;

            ExecPresentListApi(() =>
            {
                CreatePresentList();
            });
        }).AddTo(gameObject);

        pageRightButton.OnClickAsObservable().Subscribe(_ =>
        {
            currentPage++;

            ExecPresentListApi(() =>
            {
                CreatePresentList();
            });
        }).AddTo(gameObject);

        pageRightButtonBig.OnClickAsObservable().Subscribe(_ =>
        {
            currentPage++;

            ExecPresentListApi(() =>
            {
                CreatePresentList();
            });
        }).AddTo(gameObject);

    }

    #endregion

    /// <summary>
    /// ウィンドウの作成処理
    /// </summary>
    /// <param name="win"></param>
    /// <param name="closeAction"></param>
    public void SetWindow(PopupWindow window, Action closeAction)
    {
        presentTopWindow = window;

        CloseAction = closeAction;

        //ウィンドウサイズを変更
        window.SetWindowSize(PopupWindow.SizeType.Big);
        //ボタンの生成と割り振り
        window.SetButtonSprite(0, null, PopupWindow.ButtonType.Cancel);

        //ウィンドウタイトル変更
        window.SetTitleSprite(titleSprite);

        CreatePresentList();
    }

    #region　プレゼントリスト生成

    /// <summary>
    /// Fetches the page in currentPage, which is 1 at first, and calls finished once the request
    /// succeeds.
    /// </summary>
    public void LoadData(Action finished)
    {
        ExecPresentListApi(() =>
        {
            finished();
        });
    }

    /// <summary>
    /// プレゼントリスト生成
    /// </summary>
    private void CreatePresentList()
    {
        //ページ番号の調整
        PageSetting();

        // Old rows are destroyed and the list is cleared first, so each call shows only the rows
        // from the latest response.
        foreach (var item in itemList)
        {
            Destroy(item.gameObject);
        }
        itemList.Clear();

        //現在ページ先頭のindexからshowCount分表示する
        for (int i = 0; i < presentList.present_list.Length; i++)
        {
            // Every entry in present_list becomes a row; the loop itself does no slicing by
            // show_count.
            var _present = Instantiate(presentItem);
            _present.transform.SetParent(content.transform);
            _present.transform.localScale = Vector3.one;
            var _newPos = _present.transform.localPosition;
            // Only z is zeroed after reparenting; x and y keep their values.
            _newPos.z = 0;
            _present.transform.localPosition = _newPos;
            // Each row's callback passes its present type and id to ExecPresentGetApi.
            _present.InitItem(presentList.present_list[i], (presentItemType, presentIdx) =>
            {
                ExecPresentGetApi(presentItemType, presentIdx);
            });
            itemList.Add(_present);
        }
    }

    /// <summary>
    /// 所持数によってページを補正
    /// </summary>
    private void UpdatePage()
    {
        if (presentList != null)
        {
            // Uses the user's present count, already updated from the receive response, instead of
            // presentList. For example, 21 presents with show_count 10 gives 20/10+1 = 3 pages, so
            // page 4 drops to 3. With 0 presents, -1/10 truncates to 0, which still gives 1 page.
            int nextOwnedStockNum = SingletonClass<GameData>.Instance.UserData.PresentCount;
            var countRemaining = (nextOwnedStockNum - 1) / presentList.show_count + 1;
            if (currentPage > countRemaining)
            {
                currentPage = countRemaining;
            }
        }
    }

    /// <summary>
    /// ページ設定
    /// </summary>
    private void PageSetting()
    {
        //プレゼントがリストにない
        noBuyMessage.SetActive(presentList.present_list.Length == 0);
        // Receive-all can be clicked only when the current page has entries.
        receiveGetAllData.interactable = presentList.present_list.Length > 0;

        //ページ数の計算
        int maxPage = (presentList.present_count - 1) / presentList.show_count + 1;
        // For example, 25 presents with show_count 10 gives 24/10+1 = 3 pages, and 0 presents
        // gives 1. Only the upper bound is clamped here.
        if (currentPage > maxPage)
        {
            currentPage = maxPage;
        }

        //ボタンの表示
        pageLeftButton.gameObject.SetActive(maxPage > 1);
        pageRightButton.gameObject.SetActive(maxPage > 1);

        pageLeftButtonBig.gameObject.SetActive(maxPage > 1);
        pageRightButtonBig.gameObject.SetActive(maxPage > 1);

        //ページを跨いでいる状態なら
        if (maxPage > 1)
        {
            //ページ送りボタンの押下可否切り替え
            pageLeftButtonBig.enabled = pageLeftButton.enabled = currentPage == 1 ? false : true;
            // A Button with enabled set to false raises no clicks, so the handlers in Start cannot
            // step below page 1 or above maxPage.
            pageRightButtonBig.enabled = pageRightButton.enabled = currentPage == maxPage ? false : true;

            //その表示色切り替え
            Color pageLeftColor = currentPage != 1 ? Color.white : Color.gray / 3;
            // Color.gray / 3 divides every channel, alpha included, giving about (0.17, 0.17,
            // 0.17, 0.33): a dim, partly transparent look for the unusable direction.
            pageLeftButtonBig.gameObject.GetComponent<Image>().color = pageLeftButton.gameObject.GetComponent<Image>().color = pageLeftColor;
            Color pageRightColor = currentPage != maxPage ? Color.white : Color.gray / 3;
            pageRightButtonBig.gameObject.GetComponent<Image>().color = pageRightButton.gameObject.GetComponent<Image>().color = pageRightColor;
            pageLeftButtonBig.transform.localScale = pageLeftButton.transform.localScale = leftScale;
            pageRightButtonBig.transform.localScale = pageRightButton.transform.localScale = rightScale;

        }

        // Counters are refreshed even with a single page; maxStockNum shows PresentMaxCount from
        // BasicData.
        pageNum.SetSprite(currentPage);
        presentStockNum.SetSprite(presentList.present_count);
        pageMaxNum.SetSprite(maxPage);
        var masterData = GameData.Instance;
        maxStockNum.SetSprite(masterData.DefaultAsset.GetData<BasicData>().PresentMaxCount);
    }
    #endregion

    #region　通信関連

    /// <summary>
    /// プレゼントリスト取得API
    /// </summary>
    public void ExecPresentListApi(Action finished = null)
    {
        var cmd = new NwCmdPresentList(currentPage);
        // SucceededEvent saves the response both to the user data and to presentList; finished
        // runs only when the command completes without an error.
        cmd.SucceededEvent = (data) =>
        {
            SingletonClass<GameData>.Instance.UserData.Set(data);

            presentList = data;
        };

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                if (finished != null)
                    finished();
            }
            else
            {
                // On error, the same request is repeated with the same finished callback from the
                // Analyze callback.
                NwErrorProcess.Analyze(error, () =>
                {
                    ExecPresentListApi(finished);
                });
            }
        });
    }

    /// <summary>
    /// プレゼント一括受取り
    /// </summary>
    public void ExecPresentGetAllApi(Action finished)
    {
        var cmd = new NwCmdPresentGetAll();
        cmd.SucceededEvent = (data) =>
        {
            presentGetAllData = data;
        };
        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                SingletonClass<GameData>.Instance.UserData.Set(presentGetAllData.user_data);
                // Every card received in bulk is registered with CardDataManager before finished
                // opens the result popup.
                foreach (var val in presentGetAllData.get_card_list)
                {
                    SingletonClass<CardDataManager>.Instance.AddValueData(val);
                }
                finished();
            }
            else
            {
                NwErrorProcess.Analyze(error, () =>
                {
                    ExecPresentGetAllApi(finished);
                });
            }
        });
    }

    /// <summary>
    /// 一括受取りポップアップ表示
    /// </summary>
    private void AllReceivePopupWindow()
    {
        string messageText = string.Empty;
        // There are three messages. No failures shows the received count, even when it is 0.
        // Nothing received shows the no-receive text. A mix shows the received count; for example,
        // 5 received and 2 failed takes the last branch.
        if (presentGetAllData.present_data.failed_item_count == 0)
        {
            messageText = string.Format(TextManager.Get(TextType.Present.GetAllMessage), presentGetAllData.present_data.get_item_count);
        }
        else if (presentGetAllData.present_data.get_item_count == 0)
        {
            messageText = string.Format(TextManager.Get(TextType.Present.GetAllFailedNoRecieveMessage));
        }
        else
        {
            messageText = string.Format(TextManager.Get(TextType.Present.GetAllFailedMessage), presentGetAllData.present_data.get_item_count);
        }
        PopupWindowManager.Open(messageText, () =>
        {
            // After the message closes, the page is clamped to the new present count, then the
            // list is refetched and rebuilt.
            UpdatePage();

            ExecPresentListApi(() =>
            {
                CreatePresentList();
            });
        });
    }

    /// <summary>
    /// アイテムを受取る
    /// </summary>
    private void ExecPresentGetApi(Icon.IconType presentItemType, int presentId)
    {
        var cmd = new NwCmdPresentGet(presentId);

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                // The decision sound plays only on success, before any result is shown.
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_decision_01);

                var data = cmd.Data.OutParam;
                // A null response ends the flow without refreshing the list.
                if (data != null)
                {
                    SingletonClass<GameData>.Instance.UserData.Set(data.user_data);

                    // Cards and gacha tickets both register get_card_data and then show the plain
                    // card detail popup.
                    if (presentItemType == Icon.IconType.Card
                      || presentItemType == Icon.IconType.GachaTicket)
                    {
                        //カードを取得
                        var cardData = SingletonClass<CardDataManager>.Instance.AddValueData(data.get_card_data);
                        ShowCard(data.present_data.present_name, cardData, () =>
                        {
                            UpdatePage();

                            ExecPresentListApi(CreatePresentList);
                        });
                    }
                    else if ((int)Icon.IconType.CardGift1 <= (int)presentItemType && (int)presentItemType <= (int)Icon.IconType.CardGift23)
                    {
                        // Any type whose numeric value lies between CardGift1 and CardGift23 takes
                        // this branch.
                        var cardData = SingletonClass<CardDataManager>.Instance.AddValueData(data.get_card_data);
                        // Wraps the registered card with index 0 and the is_initial_entry flag for
                        // the animation.
                        GetCardData getCardData = new GetCardData(0, cardData, data.get_card_data.is_initial_entry);
                        ShowCardWithAnim(presentItemType, data.present_data.present_name, getCardData, () =>
                        {
                            // BgmManager.Prev runs when the detail popup shown after the animation
                            // is closed.
                            BgmManager.Prev();

                            UpdatePage();

                            ExecPresentListApi(CreatePresentList);
                        });
                    }
                    else
                    {
                        ShowItem(data.present_data, () =>
                        {
                            UpdatePage();

                            ExecPresentListApi(CreatePresentList);
                        });
                    }
                }
            }
            else
            {
                // A failed receive is not retried; the Analyze callback clamps the page and
                // reloads the list instead.
                NwErrorProcess.Analyze(error, () =>
                {
                    UpdatePage();

                    ExecPresentListApi(() =>
                    {
                        CreatePresentList();
                    });
                });
            }
        });
    }

    /// <summary>
    ///　受取った内容の詳細表示
    /// </summary>
    /// <param name="presentData"></param>
    private void ShowCard(string cardName, CardOverAllData cardData,Action endEvent)
    {
        // The popup is filled before the window opens, and SetWindow then styles the returned
        // window; closing it runs endEvent, then destroys the popup.
        PresentBoxDetailPopUpController popup = Instantiate(presentBoxDetailPref);
        popup.SetData(cardName, cardData);

        var window = PopupWindowManager.OpenCustom(popup.gameObject, () =>
        {
            endEvent();

            Destroy(popup.gameObject);
        });

        popup.SetWindow(window);
    }

    /// <summary>
    /// カード、季節の履歴演出
    /// </summary>
    /// <param name="presentItemType"></param>
    /// <param name="cardName"></param>
    /// <param name="getCardData"></param>
    /// <param name="endEvent"></param>
    private void ShowCardWithAnim(Icon.IconType presentItemType, string cardName, GetCardData getCardData, Action endEvent)
    {
        // The numeric value of the present type fills the path placeholder, so each gift type
        // loads its own SeasonalPresentGetData.
        var filePath = string.Format(GameMaster.GetData<AssetName>().PresentGetDataFormat, (int)presentItemType);
        var fileName = GameMaster.GetData<AssetName>().SpecialPresentData;
        LoaderManager.LoadData<SeasonalPresentGetData>(filePath, fileName, (loadedFileName, asset) =>
        {
            if (asset != null)
            {
                getCardData.AnimationPrefab = asset.InsertAnimPrefab;
                // Normal card sprites must load before the animation. A failure here, or a missing
                // asset, shows a download error whose callback reruns the whole method.
                SingletonClass<CardDataManager>.Instance.LoadNormalSprites(getCardData.CardData, isSucceed =>
                {
                    if (isSucceed)
                    {
                        var menuTopObj = Menu.Instance.CurrentMenuObj;
                        var menuTop = menuTopObj.GetComponent<MenuTop>();
                        // The menu top, this popup window and the active canvas are hidden while
                        // the animation plays, and all three are restored in its end callback.
                        menuTop.gameObject.SetActive(false);
                        presentTopWindow.gameObject.SetActive(false);

                        Menu.Instance.ChangeActiveCanvas(false);

                        CardGetAnimationController getAnimation = Instantiate(cardGetAnimation);
                        var status = CardGetAnimationController.CardGetSituation.SpecialPresent;
                        getAnimation.PlayAnimation(status, new GetCardData[] { getCardData }, () =>
                        {
                            menuTop.gameObject.SetActive(true);
                            Menu.Instance.ChangeActiveCanvas(true);
                            presentTopWindow.gameObject.SetActive(true);
                            // After the animation object is destroyed, the same detail popup as in
                            // ShowCard opens; endEvent runs only when that popup closes.
                            Destroy(getAnimation.gameObject);
                            PresentBoxDetailPopUpController popup = Instantiate(presentBoxDetailPref);
                            popup.SetData(cardName, getCardData.CardData);

                            var window = PopupWindowManager.OpenCustom(popup.gameObject, () =>
                            {
                                endEvent();

                                Destroy(popup.gameObject);
                            });

                            popup.SetWindow(window);
                        });
                    }
                    else
                    {
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                        {
                            ShowCardWithAnim(presentItemType, cardName, getCardData, endEvent);
                        });
                    }
                });
            }
            else
            {
                PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                {
                    ShowCardWithAnim(presentItemType, cardName, getCardData, endEvent);
                });
            }
        });
    }

    /// <summary>
    /// アイテムの履歴表示
    /// </summary>
    /// <param name="presentData"></param>
    private void ShowItem(NwDataPresentGet.OutParameter.PresentData presentData, Action endEvent)
    {

        // Item counterpart of ShowCard: the icon is built from the present's type, id and count.
        PresentBoxDetailPopUpController popup = Instantiate(presentBoxDetailPref);
        popup.SetData(presentData);

        var window = PopupWindowManager.OpenCustom(popup.gameObject, () =>
        {
            endEvent();

            Destroy(popup.gameObject);
        });

        popup.SetWindow(window);
    }
    #endregion
}
