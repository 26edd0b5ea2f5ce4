/*
 * Loads the current room's poster, badge and doll textures through MyroomDataManager, shows them
 * in matching RawImage slots and then calls back to its caller. Init hides every slot, wires the
 * buttons and starts a coroutine. The coroutine requests all textures, waits until LoaderManager
 * stops reporting a load, and then either reports an error or applies the textures it collected.
 * Poster buttons open a detail popup; the cork board and doll area buttons set the list type and
 * change menu.
 */
using System.Collections;
using System.Collections.Generic;
using VELBEVEX;
using VELBEVEX.Network;
using MonoBehaviourExtension;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RoomGoodsItems : MonoBehaviour
{
    [SerializeField] Button[] posterButtons;
    [SerializeField] Button corkBoardButton;
    [SerializeField] Button dollAreaButton;
    [SerializeField] RawImage[] roomPosters;
    [SerializeField] RawImage[] roomBadges;
    [SerializeField] RawImage[] roomDolls;

    [SerializeField] GoodsInfoPopup goodsInfoPrefab;

    [SerializeField] Sprite posterPopupTitleSprite;
    
    /// <summary>
    /// Each map goes from an index in the room's goods list for that type to its loaded texture;
    /// the same index selects the RawImage in the matching array.
    /// </summary>
    readonly Dictionary<int, Texture2D> posterIdList = new Dictionary<int, Texture2D>();
    readonly Dictionary<int, Texture2D> badgeIdList = new Dictionary<int, Texture2D>();
    readonly Dictionary<int, Texture2D> dollIdList = new Dictionary<int, Texture2D>();
    
    System.Action finishedEvent;
    System.Action erroredEvent;
    /// <summary>
    /// Set by any failed goods texture load and checked once loading finishes.
    /// </summary>
    bool isError;

    public void Init(System.Action completeEvent, System.Action errorEvent)
    {
        finishedEvent = completeEvent;
        erroredEvent = errorEvent;
        
        DisableGoodsTexture();
        SetButtonEvent();
        StartCoroutine(InitRoomGoods());
    }

    /// <summary>
    /// グッズのテクスチャを非表示にする.
    /// </summary>
    void DisableGoodsTexture()
    {
        foreach (var poster in roomPosters)
        {
            poster.enabled = false;
        }

        foreach (var badge in roomBadges)
        {
            badge.enabled = false;
        }

        foreach (var doll in roomDolls)
        {
            doll.enabled = false;
        }
    }
    
    void SetButtonEvent()
    {
        // ポスターボタン.
        for (int i = 0; i < posterButtons.Length; i++)
        {
            // Lambdaのニセモノ回避
            int index = i;
            posterButtons[i].OnClickAsObservable()
                .Subscribe(_ => ShowGoodsDetail(index))
                .AddTo(gameObject);
        }
        
        // コルクボタンボタン.
        corkBoardButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                MyroomDataManager.Instance.ListType = Icon.IconType.Badge;
                Menu.Instance.ChangeMenu(MenuType.MyRoomBadge);
            })
            .AddTo(gameObject);
        
        // ぬいぐるみエリアボタン.
        dollAreaButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                MyroomDataManager.Instance.ListType = Icon.IconType.Doll;
                Menu.Instance.ChangeMenu(MenuType.MyRoomDoll);
            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// Completion is found by polling LoaderManager.IsLoading once per frame, not by counting
    /// callbacks from its own requests.
    /// </summary>
    IEnumerator InitRoomGoods()
    {
        // Load.
        LoadGoodsTexture();
        
        // 読込み待ち

        while (LoaderManager.IsLoading)
        {
            yield return null;
        }
        
        LHDebug.Log("Texture Loaded.");
        
        // Set.
        if (isError)
        {
            // On error no textures are applied, so every slot stays disabled as
            // DisableGoodsTexture left it.
            erroredEvent();
        }
        else
        {
            SetGoodsTexture();
            if (finishedEvent != null)
            {
                finishedEvent();
            }
        }
    }

    void LoadGoodsTexture()
    {
        // Cleared first so textures from an earlier Init are not applied again.
        posterIdList.Clear();
        badgeIdList.Clear();
        dollIdList.Clear();

        CreateTextureList((int)Icon.IconType.Poster);
        CreateTextureList((int)Icon.IconType.Badge);
        CreateTextureList((int)Icon.IconType.Doll);
    }

    void CreateTextureList(int type)
    {
        // Copied into a new list, so the loop works on a snapshot of the manager's list for this
        // goods type.
        var roomGoodsList =
            new List<NwDataMyroom.OutParameter.RoomInfo.Goods>(MyroomDataManager.Instance.GetCurrentRoomGoodsList(type));
        
        for (int i = 0; i < roomGoodsList.Count; i++)
        {
            // Lambdaのニセモノ回避
            int idx = i;
            // A goods_id of -1 marks an empty slot: no texture is requested, so its RawImage stays
            // disabled.
            if (roomGoodsList[i].goods_id != -1)
            {
                MyroomDataManager.Instance.LoadGoodsMyRoomTexture(roomGoodsList[i].goods_type,roomGoodsList[idx].goods_id, tex =>
                {
                    switch ((Icon.IconType)type)
                    {
                        case Icon.IconType.Poster:
                            // Dictionary.Add throws on a repeated key; the maps are cleared before
                            // each run, so each index is added once per run.
                            posterIdList.Add(idx, tex);
                            break;
                        case Icon.IconType.Badge:
                            badgeIdList.Add(idx, tex);
                            break;
                        case Icon.IconType.Doll:
                            dollIdList.Add(idx, tex);
                            break;
                    }
                }, () =>
                {
                    LHDebug.Log("Goods Asset error");
                    isError = true;
                });
            }
        }
    }

    /// <summary>
    /// idx is the poster button index and selects the same entry in the poster goods list. The
    /// first popup button stores idx and the list type, closes the window and one frame later
    /// destroys the popup and opens the poster collection list; the second button only closes and
    /// destroys.
    /// </summary>
    void ShowGoodsDetail(int idx)
    {
        var data = MyroomDataManager.Instance.GetCurrentRoomGoodsList((int)Icon.IconType.Poster);
        MyroomDataManager.Instance.LoadGoodsDetailTexture(data[idx].goods_type,data[idx].goods_id, tex =>
        {
            GoodsInfoPopup popup = Instantiate(goodsInfoPrefab);
            var go = popup.gameObject;
            popup.Init(tex, data[idx], false, false);
            var window = PopupWindowManager.OpenCustom(go, null, null, posterPopupTitleSprite);

            popup.SetButtonEvent(() =>
            {
                MyroomDataManager.Instance.ChangeIndex = idx;
                MyroomDataManager.Instance.ListType = Icon.IconType.Poster;
                window.Close(() =>
                {
                    this.DelayFrame(1, () =>
                    {
                        Destroy(go);
                        Menu.Instance.ChangeMenu(MenuType.PosterCollectionList);
                    });
                });
            }, () => { window.Close(() => { Destroy(go); }); });
        }, () =>
        {
            PopupWindowManager.Error(SystemErrorType.DownloadAsset);
        });
    }

    public void SetGoodsTexture()
    {
        SetPosterTexture();
        SetBadgeTexture();
        SetDollTexture();
    }

    /// <summary>
    /// Only indices present in the map are shown; slots with no loaded texture stay hidden.
    /// </summary>
    void SetPosterTexture()
    {
        foreach (var pair in posterIdList)
        {
            roomPosters[pair.Key].texture = pair.Value;
            roomPosters[pair.Key].enabled = true;
        }
    }

    void SetBadgeTexture()
    {
        foreach (var pair in badgeIdList)
        {
            roomBadges[pair.Key].texture = pair.Value;
            roomBadges[pair.Key].enabled = true;
        }
    }

    void SetDollTexture()
    {
        foreach (var pair in dollIdList)
        {
            roomDolls[pair.Key].texture = pair.Value;
            roomDolls[pair.Key].enabled = true;
        }
    }
}
