/*
 * Sets up a zoomed goods screen. It reads the current goods list, loads a background chosen by the
 * list type, then loads every goods texture. Once the loader is idle, it puts the textures on the
 * buttons and binds their clicks. Any load failure sets systemError and still calls base.Init so
 * the menu finishes. A button click loads a detail texture and opens a popup; the popup's first
 * callback records the chosen index and switches to the collection list for the same type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Icon;
using MonoBehaviourExtension;

public class GoodsAreaZoom : MenuObject
{
	[SerializeField]
	Button[] goodsButtons;

	[SerializeField]
	GoodsInfoPopup goodsInfoPrefab;

    [SerializeField]
    Sprite popupTitleSprite;

    [SerializeField]
    RawImage bgImage;

    private List<NwDataMyroom.OutParameter.RoomInfo.Goods> tempDataList;

    private static System.Action cll;

    Dictionary<int, Texture2D> goodsTextureList = new Dictionary<int, Texture2D>();

    /// <summary>
    /// finished reaches base.Init after the goods are set up or after either load fails; for a list
    /// type other than Badge or Doll, neither background callback fires.
    /// </summary>
    public override void Init(System.Action finished)
    {
        tempDataList = SingletonClass<MyroomDataManager>.Instance.GetCurrentTypeGoodsList();

        LoadBgTexture(
            bgTex => {
                bgImage.texture = bgTex;
                LoadGoodsTexture(() => {
                    StartCoroutine(InitGoods(() => {
                        base.Init(finished);
                    }));
                }, () => {
                    // エラー
                    systemError = SystemErrorType.DownloadAsset;
                    base.Init(finished);
                });
            },
            () => {
                systemError = SystemErrorType.DownloadAsset;
                base.Init(finished);
            }
        );
    }

    private void LoadBgTexture(System.Action<Texture2D> successedEvent, System.Action errorEvent)
    {
        switch (SingletonClass<MyroomDataManager>.Instance.ListType)
        {
            case Icon.IconType.Badge:
                SingletonClass<MyroomDataManager>.Instance.LoadBoardTexture(successedEvent, errorEvent);
                break;

            case Icon.IconType.Doll:
                SingletonClass<MyroomDataManager>.Instance.LoadShelfTexture(successedEvent, errorEvent);
                break;
        }
    }


    /// <summary>
    /// Waits one frame at a time while LoaderManager reports loading, then applies the textures and
    /// binds the buttons.
    /// </summary>
    private IEnumerator InitGoods(System.Action compEvent = null)
    {
        while (LoaderManager.IsLoading) yield return null;

        SetGoodsInfo();

        SetButtonAction();

        if(compEvent != null) {
            compEvent();
        }
    }

    /// <summary>
    /// グッズ画像を読み込む
    /// </summary>
    private void LoadGoodsTexture(System.Action compEvent, System.Action errorEvent)
    {
        // Textures are keyed by list index so each one lands in its own slot whatever order the
        // callbacks run in; Clear keeps Add from meeting keys left by an earlier call.
        goodsTextureList.Clear();
        int remaining = tempDataList.Count;
        bool failed = false;
        for (int i = 0; i < tempDataList.Count; i++)
        {
            var idx = i;
            SingletonClass<MyroomDataManager>.Instance.LoadCurrentTypeListTexture(tempDataList[i].goods_id,
                (item_tex) =>
                {
                    goodsTextureList.Add(idx, item_tex);
                    // Once failed is set, later successes neither count down nor complete; with
                    // three goods, remaining goes 3, 2, 1, 0 and completion fires on the third
                    // success.
                    if (!failed && --remaining == 0) compEvent();
                },
                () => {
                    // Only the first error reports, so errorEvent runs at most once per call.
                    if (failed) return;
                    failed = true;
                    systemError = SystemErrorType.DownloadAsset;
                    errorEvent();
                }
            );
        }
        // Called once every texture has arrived; at once when there is nothing to load.
        if (tempDataList.Count == 0) compEvent();
    }

    /// <summary>
    /// グッズ情報を画面に反映
    /// </summary>
    private void SetGoodsInfo()
    {
        // Reads keys 0 to Count-1, which all exist after a full success; goodsButtons must have at
        // least that many entries.
        for (int i = 0; i < goodsTextureList.Count; i++)
        {
            var rawImg = goodsButtons[i].gameObject.GetComponent<RawImage>();
            rawImg.texture = goodsTextureList[i];
        }
    }

    /// <summary>
    /// 各個グッズ画像ボタンに処理を登録
    /// </summary>
    private void SetButtonAction()
    {
        for (int i = 0; i < goodsButtons.Length; i++)
        {
            // Copied so each handler opens its own goods.
            int index = i;

            goodsButtons[i].OnClickAsObservable()
                .Subscribe(x =>
                {
                    VELBEVEX.LHDebug.Log("Goods " + index + " is Push");
                    OpenGoodsDetail(index);
                })
                .AddTo(gameObject);
        }
    }

    /// <summary>
    /// 選択したグッズの詳細情報を画面に表示
    /// </summary>
    /// <param name="index"></param>
    private void OpenGoodsDetail(int index)
    {
        var data = tempDataList[index];
        SingletonClass<MyroomDataManager>.Instance.LoadCurrentTypeDetailTexture(data.goods_id,
            (tex) =>
            {
                var detail = Instantiate(goodsInfoPrefab);
                var obj = detail.gameObject;
                detail.Init(tex, data, false, false);
                var window = PopupWindowManager.OpenCustom(obj, null, null, popupTitleSprite, PopupWindow.ButtonSpriteType.None);
                // The first callback stores the index, closes the window, destroys the popup one
                // frame after the close completes, and changes the menu; the second callback only
                // closes the window and destroys the popup.
                detail.SetButtonEvent(() =>
                {
                    VELBEVEX.LHDebug.Log("goods index: " + index);

                    // グッズを置くindex
                    SingletonClass<MyroomDataManager>.Instance.ChangeIndex = index;

                    window.Close(() => {
                        this.DelayFrame(1, () => {
                            Destroy(obj);
                        });
                    });

                    ChangeListScene();
                },
                () => {
                    window.Close(() => {
                        Destroy(obj);
                    });
                });
            },
            () => {
                // Without the detail texture no popup opens; only the error popup is shown.
                PopupWindowManager.Error(SystemErrorType.DownloadAsset);
            }
        );
    }

    /// <summary>
    /// 選択したものごとのリストシーンへ
    /// </summary>
    private void ChangeListScene()
    {
        // Any other list type leaves the menu unchanged.
        switch (SingletonClass<MyroomDataManager>.Instance.ListType)
        {
            case Icon.IconType.Badge:
                Menu.Instance.ChangeMenu(MenuType.BadgeCollectionList);
                break;

            case Icon.IconType.Doll:
                Menu.Instance.ChangeMenu(MenuType.DollCollectionList);
                break;
        }
    }
}
