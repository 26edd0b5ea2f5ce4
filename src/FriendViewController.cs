/*
 * Shows one page of the player's friend list and rebuilds it when a list item reports a change.
 * Init and Refresh both call ExecFriendListApi with a one-based page, which stores the friends and
 * per-page count in fields and updates statics for greeting points and remaining greetings.
 * LoadIllustIconTexture then starts one icon load per friend, and WaitLoadTexture waits for the
 * loader to go idle before items are created. currentPageIndex is zero-based, one less than the
 * page sent. Each item gets Refresh as its callback, so a removal or a failed action refetches a
 * page, stepping back a page if the removal emptied the current one.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendViewController : MonoBehaviour
{
    [SerializeField]
    private FriendViewListItem viewListItem;
    [SerializeField]
    private Transform listTarget;
    [SerializeField]
    private FriendCommonPopup commonPop;
    [SerializeField]
    private FriendGreetingComplete greetingCompPop;
    [SerializeField]
    private GameObject noListMessage;
    [SerializeField]
    private Text noListMessageText;

    private List<FriendViewListItem> itemList = new List<FriendViewListItem>();
    /// <summary>
    /// Icon per friend position, keyed by index into friendInfoList; CreateList needs an entry for
    /// every index.
    /// </summary>
    private Dictionary<int, Texture2D> illustIconList = new Dictionary<int, Texture2D>();
    /// <summary>
    /// Set by the list response when friend_list is null or empty, and left unchanged on a request
    /// error.
    /// </summary>
    private bool noListFlag;
    private int showCount;
    private NwDataFriendList.OutParameter.Friend[] friendInfoList;
    /// <summary>
    /// Zero-based; set to the one-based page minus one after each successful load.
    /// </summary>
    private int currentPageIndex;

    private Action<int, int> refreshPage;
    private Action refreshList;

    /// <summary>
    /// Static and shared: written from get_fan_club_point by both the list and greeting responses,
    /// then read by list items for the balloon text.
    /// </summary>
    private static int greetingFp;
    public static int GreetingFp
    {
        get { return FriendViewController.greetingFp; }
        set { FriendViewController.greetingFp = value; }
    }

    /// <summary>
    /// Written only by a list response with friends in it; items check it before sending a
    /// greeting.
    /// </summary>
    private static int remainGreetNum;
    public static int RemainGreetNum
    {
        get { return FriendViewController.remainGreetNum; }
    }

    /// <summary>
    /// Lowest zero-based page DecideRefreshPage will step back to.
    /// </summary>
    private const int minPageIndex = 0;

    //////////////////////////////////////////////////////////////////////////

    public void Init(int page, Action refreshListEvent, Action<int> initFinished = null, Action<int, int> refreshPageEvent = null)
    {
        this.refreshPage = refreshPageEvent;
        this.refreshList = refreshListEvent;

        //フレンドリスト情報の取得
        ExecFriendListApi(page, () =>
        {
            //インスタンス群を作成
            LoadIllustIconTexture();

            StartCoroutine(WaitLoadTexture(() =>
            {
                // Example: Init(1, ...) gives currentPageIndex 0.
                this.currentPageIndex = page - 1;

                LoadFinished((count) =>
                {
                    if (initFinished != null)
                    {
                        initFinished(count);
                    }
                });
            }));
        },
        () =>
        {
            if (initFinished != null)
            {
                initFinished(0);
            }
        });
    }

    private void LoadFinished(Action<int> finished)
    {
        // Runs before the empty check, so the owner is notified whether or not friends were found.
        this.refreshList();

        if (noListFlag)
        {
            this.noListMessage.SetActive(true);
            this.noListMessageText.text = TextManager.Get(TextType.Friend.FriendNone);
            finished(0);
            return;
        }

        this.noListMessage.SetActive(false);

        CreateList();

        if (finished != null)
        {
            finished(showCount);
        }
    }

    /// <summary>
    /// With isListRemove, the count excludes the friend just removed, whose item still exists.
    /// Example: removing the only item on page 2 gives listCount 0, so page 1 is fetched. Request
    /// errors are already reported or stored by ExecFriendListApi, and the old items then stay.
    /// </summary>
    private void Refresh(bool isListRemove = false)
    {
        int listCount = (isListRemove == false) ? itemList.Count : (itemList.Count - 1);

        int refreshPageIndex = DecideRefreshPage(listCount);

        ExecFriendListApi(refreshPageIndex, () =>
        {
            LoadIllustIconTexture();

            StartCoroutine(WaitLoadTexture(()=>
            {
                DestroyListItem();

                this.currentPageIndex = refreshPageIndex - 1;

                if (noListFlag)
                {
                    this.noListMessage.SetActive(true);
                    this.noListMessageText.text = TextManager.Get(TextType.Friend.FriendNone);
                    if (this.refreshPage != null)
                    {
                        this.refreshPage(refreshPageIndex, 0);
                    }
                    return;
                }

                this.noListMessage.SetActive(false);

                CreateList();

                if(this.refreshPage != null)
                {
                    // Only reached when friends exist; the value passed is the zero-based page.
                    this.refreshPage(refreshPageIndex - 1, showCount); //UI表示と合わせるため-1
                }
            }));

        },
        () =>
        {
        });
    }

    /// <summary>
    /// Returns a one-based page: the current page, or the one before it (not below 0) when
    /// listCount is 0 or less. Example: currentPageIndex 1 with listCount 0 returns 1;
    /// currentPageIndex 0 returns 1 as well.
    /// </summary>
    private int DecideRefreshPage(int listCount)
    {
        int decidePageIndex = 0;

        if(this.itemList != null)
        {
            decidePageIndex = (listCount <= 0) ? Math.Max(this.currentPageIndex - 1, minPageIndex) : currentPageIndex;
        }

        return decidePageIndex + 1;//api用に+1
    }

    private void CreateList()
    {
        for (int i = 0; i < this.friendInfoList.Length; i++)
        {
            // Copied to a local so that each item keeps its own position.
            int index = i;
            FriendViewListItem item = Instantiate(this.viewListItem);
            item.transform.SetParent(this.listTarget);
            item.transform.localPosition = Vector3.zero;

            item.Init(
                index,
                friendInfoList[index].user_code,
                friendInfoList[index].user_name,
                friendInfoList[index].user_level,
                illustIconList[index],
                (isRemove) => 
                {
                    Refresh(isRemove);
                });

            // Friends already greeted (is_greeting true) get a disabled greeting button.
            item.SetGreetingInteractable(!friendInfoList[index].is_greeting);

            itemList.Add(item);
        }
    }

    /// <summary>
    /// page is one-based and sent unchanged. The list, per-page count and greeting statics are
    /// replaced only when friends are returned, while friend_count is always copied to Friend.
    /// </summary>
    private void ExecFriendListApi(int page, Action completedEvent, Action errorEvent)
    {
        NwCmdFriendList friendListApi = new NwCmdFriendList(page);

        friendListApi.SucceededEvent = data =>
        {
            if (data.friend_list != null && data.friend_list.Length > 0)
            {
                noListFlag = false;

                friendInfoList = data.friend_list;
                showCount = data.show_count;
                FriendViewController.greetingFp = data.get_fan_club_point;
                FriendViewController.remainGreetNum = (int)data.remain_count;
            }
            else
            {
                noListFlag = true;
            }

            Friend.CurrentFriendNum = (int)data.friend_count;
            Friend.ListCount = (int)data.friend_count;
        };

        NetworkManager.ExecCmd(friendListApi, (err) =>
        {
            if (err == null)
            {
                completedEvent();
            }
            else
            {
                // While Friend.isInit is set, the error is stored in Friend.error instead of being
                // analyzed here; errorEvent runs in both cases.
                if (Friend.isInit)
                {
                    Friend.error = err;
                }
                else
                {
                    NwErrorProcess.Analyze(err);
                }

                errorEvent();
            }
        });
    }

    private void LoadIllustIconTexture()
    {
        // Cleared first because Dictionary.Add throws on a duplicate key, and each load reuses the
        // keys 0, 1, 2 and so on.
        this.illustIconList.Clear();

        if (friendInfoList != null && friendInfoList.Length > 0)
        {
            for (int i = 0; i < friendInfoList.Length; i++)
            {
                int index = i;
                var cardCode = friendInfoList[i].illust_card_id;
                var oshimenId = friendInfoList[i].oshimen_id;

                if (string.IsNullOrEmpty(cardCode))
                {
                    // Friends without an illust card get a default icon whose path is formatted
                    // with their oshimen_id.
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
                        if(data != null)
                        {
                            this.illustIconList.Add(index, data.HomeIconTexture);
                        }
                        else
                        {
                            // A null entry keeps the index present; the item then hides its icon.
                            this.illustIconList.Add(index, null);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Checks LoaderManager.IsLoading once per frame and calls finished in the first frame it is
    /// false, immediately if nothing is loading.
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
    /// Public so the owner can clear the rows; Unity destroys them at the end of the frame, while
    /// the list is emptied at once.
    /// </summary>
    public void DestroyListItem()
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
}
