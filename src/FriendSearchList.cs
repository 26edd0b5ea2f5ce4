/*
 * Shows friend search results one page at a time. Init and the pager buttons both go through
 * ExecFriendSearchApi, which stores the returned users and counts in fields. LoadIllustIconTexture
 * then starts one icon load per user, and WaitLoadTexture holds until the loader is idle before
 * the list items are rebuilt and the pager updated. Page indexes are zero-based in this class and
 * sent to the server plus one. The static remainPage and remainScrollValue outlive the component,
 * so SetRemainValue before leaving, followed by a later Init with Friend.isRemainSetting set,
 * brings back the same page and scroll.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FriendSearchList : MonoBehaviour
{
    [SerializeField]
    private Transform listTarget;
    [SerializeField]
    private FriendRequestListItem listItem;
    [SerializeField]
    private Scrollbar scrollbar;
    [SerializeField]
    private GameObject pagerObj;
    [SerializeField]
    private Button prevButton;
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private NumberSpriteController currentPageNoCtrl;
    [SerializeField]
    private NumberSpriteController maxPageNoCtrl;

    /// <summary>
    /// Items currently on screen; DestroyListItem empties it before a new page is built.
    /// </summary>
    private List<FriendRequestListItem> itemList = new List<FriendRequestListItem>();
    /// <summary>
    /// Zero-based page shown; the server is sent this value plus one.
    /// </summary>
    private int currentPageIndex;
    private int maxPageIndex;
    /// <summary>
    /// Total hits and users per page from the last response; InitMaxPageNum derives the page count
    /// from them.
    /// </summary>
    private int allListCount;
    private int showCount;

    /// <summary>
    /// Set when the server returns an empty user list; cleared at the start of every request.
    /// </summary>
    private bool noListFlag;

    private NwDataFriendSearch.OutParameter.SearchUser[] searchedDatas;
    /// <summary>
    /// Icon per position in searchedDatas, keyed by array index; CreateSearchList reads one entry
    /// for every index, so each must be present before building.
    /// </summary>
    private Dictionary<int, Texture2D> illustIconList = new Dictionary<int, Texture2D>();

    private string searchId;
    private string searchName;

    /// <summary>
    /// Static, so the values are shared by every instance and survive this object being destroyed,
    /// which is what lets a later Init restore them.
    /// </summary>
    private static int remainPage;
    private static float remainScrollValue = 1f;

    private void Start()
    {
        // Subscriptions are tied to the object with AddTo, so they end when it is destroyed; prev
        // steps one page back, next one page forward.
        prevButton.OnClickAsObservable().Subscribe(x => ChangePage(-1)).AddTo(gameObject);
        nextButton.OnClickAsObservable().Subscribe(x => ChangePage(1)).AddTo(gameObject);
    }

    /// <summary>
    /// Requests the remembered page when the screen is being restored, else the first page, loads
    /// icons, then builds the list. initFinished(true) means the search found nobody, and in that
    /// case no items are created.
    /// </summary>
    public void Init(string id, string name, Action<bool> initFinished, Action<NetworkError> initError)
    {
        // Kept so that later page changes through UpdateList repeat the same search.
        this.searchId = id;
        this.searchName = name;

        // A search that does not restore the screen starts at the first page and the top.
        if (!Friend.isRemainSetting)
        {
            ResetRemainValue();
        }

        //リスト情報の取得
        this.ExecFriendSearchApi(remainPage, () =>
        {
            // Icon loads start asynchronously here; their callbacks fill illustIconList while
            // WaitLoadTexture polls the loader.
            LoadIllustIconTexture();

            StartCoroutine(WaitLoadTexture(() =>
            {
                //初期化完了
                if (noListFlag)
                {
                    initFinished(true);
                }
                else
                {
                    CreateSearchList();
                    // Only the page is restored here; the scroll position is applied separately
                    // through SetScrollValue.
                    SetPage(remainPage);

                    initFinished(false);
                }

            }));
        },
        (error) =>
        {
            initError(error);
        });
    }

    /// <summary>
    /// Out-of-range steps are ignored. Example: with maxPageIndex 2 on page 0, -1 gives -1 and
    /// returns, while +1 gives 1 and loads page 1.
    /// </summary>
    private void ChangePage(int sendPage)
    {
        var calcNum = currentPageIndex + sendPage;
        if (calcNum < 0 || calcNum > maxPageIndex)
        {
            return;
        }

        UpdateList(calcNum);
    }

    /// <summary>
    /// Old items are destroyed only after the new page and its icons are ready, so on a failed
    /// request the current page stays on screen and the error goes to NwErrorProcess.Analyze.
    /// </summary>
    private void UpdateList(int page)
    {
        //リスト情報の取得
        this.ExecFriendSearchApi(page, () =>
        {
            LoadIllustIconTexture();

            StartCoroutine(WaitLoadTexture(() =>
            {
                DestroyListItem();

                CreateSearchList();
                SetPage(page);

                // Same value ResetRemainValue uses for a fresh search, so each newly loaded page
                // starts at that scroll position.
                this.scrollbar.value = 1f;
            }));
        },
        (error) =>
        {
            NwErrorProcess.Analyze(error);
        });
    }

    /// <summary>
    /// page is zero-based. Without errorEvent, failures go to NwErrorProcess.Analyze; with it, only
    /// errorEvent is called.
    /// </summary>
    private void ExecFriendSearchApi(int page, Action completedEvent, Action<NetworkError> errorEvent = null)
    {
        //リスト情報の取得
        this.noListFlag = false;

        var searchName = string.Empty;
        if (!string.IsNullOrEmpty(this.searchName))
        {
            // The name is encoded only when present; otherwise an empty string is sent.
            searchName = InputStringUtility.EncodeString(this.searchName);
        }

        var friendSearchApi = new NwCmdFriendSearch(searchId, searchName, page + 1);

        friendSearchApi.SucceededEvent = (data) =>
        {
            this.searchedDatas = data.search_user_list;
            this.allListCount = data.hit_user_count;
            this.showCount = data.show_count;
            Friend.CurrentFriendNum = data.friend_count;
        };

        NetworkManager.ExecCmd(friendSearchApi, (err) =>
        {
            if (err == null)
            {
                // This branch reads the command's response directly and not searchedDatas.
                if (friendSearchApi.Data.OutParam.search_user_list.Length == 0)
                {
                    noListFlag = true;

                    string errMsg = string.Empty;
                    // The search code takes precedence over the name for the message; if both are
                    // empty, no popup opens.
                    if (!string.IsNullOrEmpty(searchId))
                    {
                        errMsg = string.Format(TextManager.Get(TextType.FriendException.SearchCodeNone));
                    }
                    else if (!string.IsNullOrEmpty(this.searchName))
                    {
                        errMsg = string.Format(TextManager.Get(TextType.FriendException.SearchNameNone));
                    }

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        PopupWindowManager.Open(errMsg, () => { }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                    }
                }

                // Runs for empty results too, so callers decide through noListFlag whether to
                // build anything.
                completedEvent();
            }
            else
            {
                if (errorEvent != null)
                {
                    errorEvent(err);
                    return;
                }

                NwErrorProcess.Analyze(err);
            }
        });
    }

    private void LoadIllustIconTexture()
    {
        // Cleared first because Dictionary.Add throws on a key already present, and every page
        // reuses the keys 0, 1, 2 and so on.
        this.illustIconList.Clear();

        if (searchedDatas != null && searchedDatas.Length > 0)
        {
            for (int i = 0; i < searchedDatas.Length; i++)
            {
                // Copied to a local so that each callback adds under its own position, not the
                // loop's final value.
                int index = i;
                var cardCode = searchedDatas[i].illust_card_id;
                var oshimenId = searchedDatas[i].oshimen_id;

                if (string.IsNullOrEmpty(cardCode))
                {
                    // Users without an illust card get a default icon whose path is formatted with
                    // their oshimen_id.
                    var defIllustPath = string.Format(GameMaster.GetData<AssetName>().HomeDefaultIconFileFormat, oshimenId);
                    LoaderManager.LoadData<Texture2D>(defIllustPath, (assetName, asset) =>
                    {
                        this.illustIconList.Add(index, asset);
                    });
                }
                else
                {
                    CardDataManager.Instance.GetHomeData(cardCode, (assetName, data) =>
                    {
                        if (data != null)
                        {
                            this.illustIconList.Add(index, data.HomeIconTexture);
                        }
                        else
                        {
                            // A null icon is stored so the index still exists; the list item then
                            // receives null for its texture.
                            this.illustIconList.Add(index, null);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Checks LoaderManager.IsLoading once per frame and calls finished as soon as it is false, in
    /// the same frame if nothing is loading.
    /// </summary>
    private IEnumerator WaitLoadTexture(Action finished)
    {
        while (LoaderManager.IsLoading)
        {
            yield return null;
        }

        finished();
    }

    /// <summary>
    /// Builds one item per user under listTarget; the request button is disabled for users where
    /// is_requesting is true.
    /// </summary>
    private void CreateSearchList()
    {
        for (int i = 0; i < this.searchedDatas.Length; i++)
        {
            FriendRequestListItem item = Instantiate(this.listItem);
            item.transform.SetParent(this.listTarget);
            item.transform.localPosition = Vector3.zero;

            item.Init(searchedDatas[i].user_code, searchedDatas[i].user_name, searchedDatas[i].user_level, this.illustIconList[i]);
            item.SetRequestButtonInteractable(!searchedDatas[i].is_requesting);

            itemList.Add(item);
        }
    }

    private void SetPage(int page)
    {
        // The current page is stored before the maximum is computed, because
        // UpdateArrowInteractable compares the two.
        InitCurrentPage(page);
        InitMaxPageNum();
        UpdateArrowInteractable();
    }
    private void InitCurrentPage(int index)
    {
        this.currentPageIndex = index;
        this.currentPageNoCtrl.SetSprite(index + 1);
    }

    private void InitMaxPageNum()
    {
        // Ceiling division, which needs showCount above zero. Example: 25 hits at 10 per page
        // gives 2 with remainder 5, so 3 pages and maxPageIndex 2.
        int maxPageNum = allListCount / showCount;

        if (allListCount % showCount != 0)
        {
            maxPageNum++;
        }

        this.maxPageIndex = maxPageNum - 1;
        this.maxPageNoCtrl.SetSprite(maxPageNum);

        // With a single page (maxPageIndex 0), both arrows are hidden.
        bool isActive = (maxPageIndex != 0);
        this.prevButton.gameObject.SetActive(isActive);
        this.nextButton.gameObject.SetActive(isActive);
    }

    private void UpdateArrowInteractable()
    {
        // Example: page 0 of max 2 disables prev and enables next; on page 2, the reverse.
        this.prevButton.interactable = (currentPageIndex != 0);
        this.nextButton.interactable = (currentPageIndex != maxPageIndex);
    }

    /// <summary>
    /// Destroy is deferred by Unity to the end of the frame, but the list is cleared at once so new
    /// items are not mixed with old ones.
    /// </summary>
    private void DestroyListItem()
    {
        if (this.itemList != null && this.itemList.Count > 0)
        {
            foreach (var item in this.itemList)
            {
                Destroy(item.gameObject);
            }

            this.itemList.Clear();
        }
    }

    /// <summary>
    /// Affects the static values, so the next Init that restores the screen starts at the first
    /// page.
    /// </summary>
    public void ResetRemainValue()
    {
        remainPage = 0;
        remainScrollValue = 1f;
    }

    public void SetScrollValue()
    {
        // A stored value of exactly 0 is applied as 0.001; any other stored value is applied
        // unchanged.
        var setNum = (remainScrollValue == 0) ? 0.001f : remainScrollValue;
        this.scrollbar.value = setNum;
    }

    /// <summary>
    /// Call before leaving the screen so the next Init that restores it reopens the same page and
    /// scroll position.
    /// </summary>
    public void SetRemainValue()
    {
        remainPage = currentPageIndex;
        remainScrollValue = this.scrollbar.value;
    }
}
