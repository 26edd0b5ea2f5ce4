/*
 * Shows a friend's room. It loads the background first, then sorts the static goods list into
 * poster, badge and doll ID lists and requests one texture per ID. Once the loader is idle, each
 * texture goes into the image slot at its list position. Init drives the chain: the ID lists feed
 * LoadTexture, whose callbacks fill the three texture dictionaries keyed by slot, and InitSetting
 * reads those dictionaries on a later frame. A failed texture load sets isError, and then no goods
 * are shown and a download error is recorded instead. Every path ends with base.Init and the
 * finish callback.
 */
using VELBEVEX;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UniLinq;

/// <summary>
/// フレンドの部屋に飾られているグッズパネルスクリプト
/// </summary>
public class FriendGoodsRoom : MenuObject
{
    /// <summary>
    /// ユーザーコード
    /// </summary>
    public static string UserCode
    {
        // The getter is private, so other classes can only assign this value.
        private get;
        set;
    }

    // マイルームの背景
    [SerializeField]
    private RawImage bgImage;
    // ポスター表示画像
    [SerializeField]
    private RawImage[] posterImages;
    // バッジ表示画像
    [SerializeField]
    private RawImage[] badgeImages;
    // ドール表示画像
    [SerializeField]
    private RawImage[] dollImages;

    // 終了処理
    private Action finished;

    // ポスターIDリスト
    private List<int> posterIdList = new List<int>();
    // バッジIDリスト
    private List<int> badgeIdList = new List<int>();
    // ドールIDリスト
    private List<int> dollIdList = new List<int>();

    // ポスターのテクスチャーリスト
    private Dictionary<int, Texture2D> posterTextureList = new Dictionary<int, Texture2D>();
    // バッジのテクスチャーリスト
    private Dictionary<int, Texture2D> badgeTextureList = new Dictionary<int, Texture2D>();
    // ドールのテクスチャーリスト
    private Dictionary<int, Texture2D> dollTextureList = new Dictionary<int, Texture2D>();

    // 配置グッズの情報
    private static NwDataFriendRoom.OutParameter.RoomInfo.Goods[] goodsIds;
    // Goods情報の通信エラーがあったかどうか
    private bool isError = false;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(Action finished)
    {
        // Everything else waits for the background texture; if that load fails, the goods lists
        // are never built and only the download error is recorded before base.Init.
        SingletonClass<MyroomDataManager>.Instance.LoadBgTexture(
            (bgTex) =>
            {
                bgImage.texture = bgTex;

                // Stored because InitSetting, which runs on a later frame, needs it for base.Init.
                this.finished = finished;

                // グッズ表示画像を透明にしておく
                foreach (RawImage posterImage in posterImages)
                {
                    posterImage.enabled = false;
                }
                foreach (RawImage badgeImage in badgeImages)
                {
                    badgeImage.enabled = false;
                }
                foreach (RawImage dollImage in dollImages)
                {
                    dollImage.enabled = false;
                }

                // Goodsタイプ毎のIDリストを作る
                CreateGoodsIdList();
                // テクスチャーを取得する
                CreateGoodsTextureList();
                // 表示設定する
                InitSetting();
            },
            () =>
            {
                systemError = SystemErrorType.DownloadAsset;
                base.Init(finished);
            });
    }

    /// <summary>
    /// Goods用のテクスチャーリストを作る
    /// </summary>
    private void CreateGoodsTextureList()
    {
        LoadTexture(Icon.IconType.Poster);
        LoadTexture(Icon.IconType.Badge);
        LoadTexture(Icon.IconType.Doll);
    }

    /// <summary>
    /// Goods毎のテクスチャーをロードする
    /// リストにない場合は、何もしない
    /// </summary>
    ///  <param name="type">Goodsのタイプ</param>
    private void LoadTexture(Icon.IconType type)
    {
        // Only called with Poster, Badge or Doll, for which GetTypeIdList returns one of the three
        // lists; any other type would give null.
        List<int> typeIdList = GetTypeIdList(type);
        for (int i = 0; i < typeIdList.Count; i++)
        {
            // The for-loop variable is shared by all iterations, so each callback needs its own
            // copy to record the right slot.
            var index = i;
            // A -1 ID marks an empty slot that is skipped but still takes up its position: for IDs
            // [5, -1, 7], textures go to slots 0 and 2 and slot 1 stays hidden.
            if (typeIdList[index] == -1)
            {
                continue;
            }
            SingletonClass<MyroomDataManager>.Instance.LoadGoodsMyRoomTexture(
                type.GetHashCode(), typeIdList[index],
                (tex) =>
                {
                    switch (type)
                    {
                        case Icon.IconType.Poster:
                            posterTextureList.Add(index, tex);
                            break;
                        case Icon.IconType.Badge:
                            badgeTextureList.Add(index, tex);
                            break;
                        case Icon.IconType.Doll:
                            dollTextureList.Add(index, tex);
                            break;
                    }
                },
                () =>
                {
                    LHDebug.Log("Room Asset error");
                    // A single failure here makes InitSetting skip the display of all goods.
                    isError = true;
                });
        }
    }

    /// <summary>
    /// フレンドのマイルーム情報を作る
    /// </summary>
    private void CreateGoodsIdList()
    {
        // goodsIds must have been set through SetGoodsIds before Init runs. Entries keep their
        // order within each type, so an item's slot is its position among goods of the same type;
        // goods of any other type are ignored.
        for (int i = 0; i < goodsIds.Length; i++)
        {
            var index = i;
            switch ((Icon.IconType)goodsIds[index].goods_type)
            {
                // ポスター
                case Icon.IconType.Poster:
                    posterIdList.Add(goodsIds[index].goods_id);
                    break;
                // バッジ
                case Icon.IconType.Badge:
                    badgeIdList.Add(goodsIds[index].goods_id);
                    break;
                // ドール
                case Icon.IconType.Doll:
                    dollIdList.Add(goodsIds[index].goods_id);
                    break;
            }
        }
    }

    /// <summary>
    /// Goodsタイプのリストを取得する
    /// </summary>
    /// <returns>Goodsタイプのリスト</returns>
    /// <param name="type">Goodsのタイプ</param>
    private List<int> GetTypeIdList(Icon.IconType type)
    {
        switch (type)
        {
            // ポスター
            case Icon.IconType.Poster:
                return posterIdList;
            // バッジ
            case Icon.IconType.Badge:
                return badgeIdList;
            // ドール
            case Icon.IconType.Doll:
                return dollIdList;
        }
        return null;
    }


    /// <summary>
    /// 初期化
    /// このフレームローダー中でなければ実行
    /// </summary>
    private void InitSetting()
    {
        // Runs once, on the first Update in which LoaderManager.IsLoading is false, which gives
        // the texture callbacks time to fill the dictionaries. AddTo disposes the subscription if
        // this GameObject is destroyed first.
        this.UpdateAsObservable()
            .Where(_ => !LoaderManager.IsLoading)
            .Take(1)
            .Subscribe(x =>
            {
                // On error, base.Init still runs so the menu completes, but with systemError set
                // and every goods slot left hidden.
                if (isError)
                {
                    systemError = SystemErrorType.DownloadAsset;
                    base.Init(finished);
                    return;
                }
                // 表示画像の設定
                SetPoster();
                SetBadge();
                SetDoll();

                base.Init(finished);
            })
        .AddTo(gameObject);
    }

    /// <summary>
    /// ポスター表示画像の設定
    /// </summary>
    private void SetPoster()
    {
        // Only the slot keys present in the dictionary are read, so empty slots are skipped. Slot
        // count must also not exceed posterImages.Length.
        foreach (int i in posterTextureList.Keys)
        {
            if (posterTextureList[i] != null)
            {
                posterImages[i].texture = posterTextureList[i];
                posterImages[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// バッジ表示画像の設定
    /// </summary>
    private void SetBadge()
    {
        // Same slot rule as SetPoster: each key is a position in badgeIdList and indexes
        // badgeImages directly.
        foreach (int i in badgeTextureList.Keys)
        {
            if (badgeTextureList[i] != null)
            {
                badgeImages[i].texture = badgeTextureList[i];
                badgeImages[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// ドール表示画像の設定
    /// </summary>
    private void SetDoll()
    {
        // Same slot rule as SetPoster: each key is a position in dollIdList and indexes dollImages
        // directly.
        foreach (int i in dollTextureList.Keys)
        {
            if (dollTextureList[i] != null)
            {
                dollImages[i].texture = dollTextureList[i];
                dollImages[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// 配置されているグッズのIDを設定する
    /// </summary>
    /// <param name="goodsInfo">グッズ情報</param>
    public static void SetGoodsIds(NwDataFriendRoom.OutParameter.RoomInfo goodsInfo)
    {
        // Kept in a static field, so this must be called before this menu's Init, and the value
        // stays until it is replaced.
        goodsIds = goodsInfo.goods_list;
    }
}
