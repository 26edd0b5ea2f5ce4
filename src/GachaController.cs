/*
 * Drives the gacha screen. Init(finished) fetches the gacha list from the server, stores the user
 * data and one GachaData per entry, loads the selected entry's banner and pick-up textures, and
 * waits for the loader before wiring the UI and calling the base Init. The private Init sets up
 * the banner, the play button, a cross-fading rotation of pick-up cards over two RawImage slots,
 * and a watch on isCardGetSucceed. A confirmed purchase sets that flag, which spawns the animation
 * prefab. CreateCardGetStream then waits for the animation to end and shows a result popup whose
 * buttons lead to ResultClose, which restores the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;

/// <summary>
/// ガチャ
/// </summary>
public class GachaController : MenuObject
{
    [SerializeField]
    private GameObject animationPrefab;             // ガチャ演出プレハブ

    [SerializeField]
    private CanvasGroup pickUpCanvas;               // UIのエフェクト

    [SerializeField]
    private CanvasGroup uiCanvas;                   // UIのエフェクト

    [SerializeField]
    private Image normalImage;                      // バナーがない場合のイメージ

    [SerializeField]
    private Image bannerTextImage;                      // テキストのイメージ

    [SerializeField]
    private Button banner;                          // イベントバナー

    [SerializeField]
    private RawImage bannerImage;                   // バナー画像

    [SerializeField]
    private Button gachaPlayButton;                 // ガチャ開始ボタン

    [SerializeField]
    private RawImage[] pickUpCards;

    [SerializeField]
    private Sprite closeSprite;      //閉じるボタン

    [SerializeField]
    private Sprite detailSprite;     //詳細ボタン

    /// <summary>
    /// Added to waitTime to give the rotation interval, and also divides velocity in the per-frame
    /// fade step.
    /// </summary>
    [SerializeField]
    private float fadeTime = 1f;

    [SerializeField]
    private float waitTime = 3f;

    /// <summary>
    /// Amount added to the fade position each frame before dividing by fadeTime; with 0.01 and a
    /// fadeTime of 1, one cross-fade takes about a hundred frames.
    /// </summary>
    [SerializeField]
    private float velocity = 0.01f;

    /// <summary>
    /// True while a cross-fade runs; rotation ticks are skipped while it is set, and the per-frame
    /// fade subscription ends once it is cleared.
    /// </summary>
    private bool isFade = false;

    private GameObject animationObj;                // ガチャ演出
    private CardGetAnimationController gachaAnimation;

    /// <summary>
    /// Fetches the controller from animationObj on each read and caches it in gachaAnimation; it
    /// yields null when neither the cached component nor animationObj is set.
    /// </summary>
    private CardGetAnimationController GachaAnimation
    {
        get
        {
            return this.gachaAnimation = (this.gachaAnimation || this.animationObj != null) ? this.animationObj.GetComponent<CardGetAnimationController>() : null;
        }
    }

    private List<GachaData> gachaList = new List<GachaData>();              // ガチャデータリスト
    private List<Texture> pickUpTextureList = new List<Texture>();

    /// <summary>
    /// Index into gachaList of the gacha being shown; this class never reassigns it, so the first
    /// entry is always used.
    /// </summary>
    private int selectId = 0;
    private int loopCount = 0;

    /// <summary>
    /// ガチャで取得する水着の枚数
    /// </summary>
    [SerializeField]
    private int getCardCount = 1;

    /// <summary>
    /// Set by the confirm popup's success callback and watched in Init; it is reset to false on
    /// each play press and after each trigger, so the next success registers as a change.
    /// </summary>
    private bool isCardGetSucceed;

    /// <summary>
    /// デストロイ時
    /// </summary>
    void OnDestroy()
    {
        // If the object was active, OnDisable has already emptied this list, and the loop then
        // finds nothing.
        for (int i = 0; i < this.gachaList.Count; i++)
        {
            this.gachaList[i].ReleaseBannerData();
            this.gachaList[i] = null;
        }
        this.gachaList.Clear();

        // ガチャで取得したカード情報の削除
        foreach (CardOverAllData card in CardDataManager.Instance.GetCardList)
        {
            // Frees each card fetched by a gacha before the shared list is cleared.
            card.Resource.Release();
        }
        CardDataManager.Instance.GetCardList.Clear();

        // 表示中のポップアップがあったら削除する
        if (CardPopUpWindow.Instance != null)
        {
            CardPopUpWindow.Instance.ResetAllPopUp();
        }
    }

    void OnDisable()
    {
        // Destroying the animation here ends any running presentation when the screen is hidden;
        // the gacha list is emptied as well.
        Destroy(this.animationObj);
        ReleaseGachaData();
    }

    /// <summary>
    /// 戻るボタンが押された時の処理
    /// </summary>
    public override void OnReturn()
    {
        // prevEvent is cleared only while no gacha animation object exists; during the animation
        // it is left as it is.
        if (this.animationObj == null)
        {
            this.prevEvent = null;
        }
    }

    /// <summary>
    /// 継承しているシーンで使用されている共通項目の初期化
    /// </summary>
    public override void Init(System.Action finished)
    {
        // GachaListExにて、ガチャ情報を取得
        var nwCmd = new VELBEVEX.Network.NwCmdGachaList();
        // Fills gachaList from the response. The completion callback below indexes
        // gachaList[selectId], so it relies on this having run with at least one entry.
        nwCmd.SucceededEvent = (data) =>
        {
            if (data != null)
            {
                // 所持ユーザー情報の更新
                GameData.Instance.UserData.Set(data.user_data);

                for (int i = 0; i < data.gacha_list.Length; i++)
                {
                    var gachaData = new GachaData();
                    gachaData.SetGachaData(data.gacha_list[i]);
                    this.gachaList.Add(gachaData);
                }
            }
        };

        // Only on success are the assets loaded and the UI set up; on error the error is analyzed
        // and finished is never passed to the base Init.
        VELBEVEX.Network.NetworkManager.ExecCmd<VELBEVEX.Network.NwCmdGachaList>(nwCmd, (err) =>
        {
            if (err == null)
            {
                this.LoadBannerImage(this.selectId);
                this.LoadPickUpTextures(this.selectId);

                // Waits for the first frame with no load in progress, then runs once, so both the
                // banner and the pick-up textures have had their callbacks.
                this.UpdateAsObservable()
                .Where(_ => !LoaderManager.IsLoading)    //ロード処理が完了するまで待つ
                .Take(1)
                .Subscribe(_ =>
                {
                    // Fewer loaded textures than pick-up IDs (for example, 3 IDs but 2 textures)
                    // flags a download error, but setup still continues.
                    if (this.gachaList[this.selectId].PickUpCardIdList.Length != this.pickUpTextureList.Count)
                    {
                        this.systemError = SystemErrorType.DownloadAsset;
                    }
                    // The private Init must run first so that the banner, buttons and rotation are
                    // wired before the base class is told setup is finished.
                    this.Init();
                    base.Init(finished);
                });
            }
            else
            {
                VELBEVEX.Network.NwErrorProcess.Analyze(err);
            }
        });
    }

    /// <summary>
    /// バナー画像の読み込み
    /// </summary>
    /// <param name="selectGachaId">Select gacha identifier.</param>
    private void LoadBannerImage(int selectGachaId)
    {
        // SetGachaData leaves Banner null when the server sends none; nothing is loaded then.
        if (this.gachaList[selectGachaId].Banner == null)
        {
            return;
        }
        // The banner's ImageId is inserted into the path format from the AssetName master data.
        var path = string.Format(GameMaster.GetData<AssetName>().BannerPathFormat, this.gachaList[selectGachaId].Banner.ImageId);
        LoaderManager.LoadData<Texture2D>(path, (assetName, asset) =>
           {
               // A missing texture leaves the RawImage unchanged and flags a download error
               // instead.
               if (asset != null)
               {
                   this.bannerImage.texture = asset;
               }
               else
               {
                   this.systemError = SystemErrorType.DownloadAsset;
               }
           });
    }

    private void LoadPickUpTextures(int selectGachaId)
    {
        // Cleared first so a reload does not append to textures from an earlier load.
        this.pickUpTextureList.Clear();
        for (int i = 0; i < this.gachaList[selectGachaId].PickUpCardIdList.Length; i++)
        {
            // Textures are appended as each callback arrives, so the list order follows the order
            // of the callbacks.
            SingletonClass<CardDataManager>.Instance.GetNormalSprites(this.gachaList[selectGachaId].PickUpCardIdList[i], (name, data) =>
            {
                this.pickUpTextureList.Add(data.FrontTex);
            });
        }
    }

    /// <summary>
    /// カードデータを使って初期化
    /// </summary>
    private void Init()
    {

        // The banner is hidden and the plain image shown while the app is waiting for review, or
        // when the selected gacha has no banner.
        if (GameData.Instance.StateKeyList[GameData.StateKey.WaitingForReview] == true || this.gachaList[this.selectId].Banner == null)
        {
            // 審査時はバナーを非表示
            this.normalImage.gameObject.SetActive(true);
            bannerTextImage.gameObject.SetActive(false);
            this.banner.gameObject.SetActive(false);

        }
        else
        {
            // バナーを表示
            this.normalImage.gameObject.SetActive(false);
            bannerTextImage.gameObject.SetActive(true);
            this.banner.gameObject.SetActive(true);
            // TakeUntilDisable ends this subscription when the screen is hidden, so each Init adds
            // exactly one live click handler.
            this.banner.OnClickAsObservable()
                .TakeUntilDisable(gameObject)
                .Subscribe(_ =>
                {
                    MenuBanner.ClickBanner(this.gachaList[this.selectId].Banner.BannerId,
                        (MenuBanner.ActionType)this.gachaList[this.selectId].Banner.LinkType,
                        gachaList[this.selectId].Banner.LinkName);
                })
                .AddTo(gameObject);
        }

        // Enables or disables the play button from the current ticket count before any press.
        this.CheckPlayButtonActive();

        // Each press clears the success flag and opens the confirm popup; the gacha itself is
        // driven by that popup, which calls back on success.
        this.gachaPlayButton.OnClickAsObservable()
            .TakeUntilDisable(gameObject)
            .Subscribe(_ =>
            {
                this.isCardGetSucceed = false;

                SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.ConfirmInfo);
                BasePopUpController popUpController = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject;
                ConfirmPopUpController confirmPopUp = popUpController.GetComponent<ConfirmPopUpController>();
                // Passes the gacha ID, the card count from the inspector, and the ticket cost; the
                // callback only raises the flag, and the watcher below does the work.
                confirmPopUp.Set(this.gachaList[this.selectId].GachaId, this.getCardCount, this.gachaList[this.selectId].UseGachaTicket,
                    () =>
                    {
                        this.isCardGetSucceed = true;
                    });
            })
            .AddTo(gameObject);

        // ObserveEveryValueChanged polls the flag once per frame and emits on change; the Where
        // keeps only the switch to true.
        this.ObserveEveryValueChanged((x) => this.isCardGetSucceed)
            .TakeUntilDisable(gameObject)
            .Where(x => x == true)
            .Subscribe(_ =>
            {
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.ResetAllPopUp();
                // Reset here so the next success is again a change from false to true.
                this.isCardGetSucceed = false;

                // Passing false to SetParent keeps the prefab's local transform values under this
                // object.
                this.animationObj = GameObject.Instantiate(animationPrefab);
                this.animationObj.transform.SetParent(this.gameObject.transform, false);
                // The menu canvas, the home button and this screen's own canvases are hidden for
                // the animation; ResultClose shows them again.
                SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(false);
                SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
                this.ChangeActiveObjectsForAnimation(false);
                // The cards already placed in CardDataManager's list are passed to the animation.
                this.GachaAnimation.PlayAnimation(CardDataManager.Instance.GetCardList.ToArray());

                this.CreateCardGetStream();
            })
            .AddTo(gameObject);

        // Rotation state is captured by the closures below; the list size is fixed at the time
        // Init runs.
        var currentPickUpId = 0;
        var maxNum = this.pickUpTextureList.Count;

        // Both slots are filled from the list by index, wrapping when only one texture is loaded.
        // With none loaded the slots are left as they are and the rotation does not tick.
        if (maxNum > 0)
        {
            // Slot 0 gets texture 0 and slot 1 gets texture 1 modulo the count, so with one
            // texture both slots show it; with none, the slots stay as they are.
            pickUpCards[0].texture = this.pickUpTextureList[currentPickUpId];
            pickUpCards[1].texture = this.pickUpTextureList[(currentPickUpId + 1) % maxNum];
        }

        // Ticks every waitTime + fadeTime seconds (4 by default). Ticks are skipped while a fade
        // runs, when there are no textures, or when the pick-up canvas is hidden. This
        // subscription lives until the GameObject is destroyed.
        Observable.Interval(System.TimeSpan.FromSeconds(this.waitTime + fadeTime))
                               .Where(s => maxNum > 0 && !this.isFade && pickUpCanvas.gameObject.activeInHierarchy)
                               .Subscribe(s =>
                               {
                                   this.isFade = true;

                                   // Advances and wraps the index; with 3 textures, the sequence
                                   // is 1, 2, 0, 1 and so on.
                                   currentPickUpId++;

                                   if (currentPickUpId == maxNum)
                                   {
                                       currentPickUpId = 0;
                                   }

                                   float t = 0;
                                   float vel = velocity;
                                   RawImage currentCard = null;
                                   RawImage nextCard = null;

                                   // The slot at full alpha is treated as the one on screen, and
                                   // the other receives the next texture, so the two RawImages
                                   // swap roles each tick.
                                   RawImage currentPickUp = pickUpCards.Where(card => card.color.a == 1).First();

                                   if (currentPickUp.Equals(pickUpCards[0]))
                                   {
                                       currentCard = pickUpCards[0];
                                       nextCard = pickUpCards[1];
                                   }
                                   else
                                   {
                                       currentCard = pickUpCards[1];
                                       nextCard = pickUpCards[0];
                                   }

                                   nextCard.texture = this.pickUpTextureList[currentPickUpId];

                                   this.UpdateAsObservable()
                                       .TakeWhile(_ => isFade)
                                       .Subscribe(_ =>
                                       {
                                           // The fade position grows by velocity / fadeTime each
                                           // frame, so its speed depends on frame rate rather than
                                           // on time.
                                           t += vel / this.fadeTime;

                                           // Once past 1, clearing isFade lets TakeWhile end this
                                           // subscription on the next frame, and it frees the
                                           // interval to start another fade.
                                           if (t > 1f)
                                           {
                                               this.isFade = false;
                                               t = this.fadeTime;
                                           }

                                           // Mathf.Lerp clamps to 0..1; the outgoing slot gets 1 -
                                           // lerp and the incoming slot gets lerp, so their alphas
                                           // always sum to 1.
                                           var lerp = Mathf.Lerp(0f, 1f, t);
                                           var currentColor = currentCard.color;
                                           var nextColor = nextCard.color;
                                           currentCard.color = new Color(currentColor.r, currentColor.g, currentColor.b, 1f - lerp);
                                           nextCard.color = new Color(nextColor.r, nextColor.g, nextColor.b, lerp);
                                       });
                               }).AddTo(gameObject);
    }

    /// <summary>
    /// ガチャ後の結果等の情報取得
    /// </summary>
    private void CreateCardGetStream()
    {
        // Runs once, on the first frame where the animation object exists and reports that its
        // animation has ended.
        this.UpdateAsObservable()
        .TakeUntilDisable(gameObject)
        .Where(_ => this.animationObj != null && this.GachaAnimation.IsEndAnime == true)
        .Take(1)
        .Subscribe(
               _ =>
           {
               // Cards with a pile count of 1 count as new and the rest as duplicates; for
               // example, 10 cards with 4 new gives 6 duplicates.
               var getGirlsCount = CardDataManager.Instance.GetCardList.Where(x => x.Values.PileCount == 1).Count();
               var oldGirlsCount = CardDataManager.Instance.GetCardList.Count - getGirlsCount;
               // The Overlap text is used unless new cards outnumber duplicates; 4 new vs 6 old
               // picks Overlap, and 1 new vs 0 old picks New.
               var getList = getGirlsCount <= oldGirlsCount ? VELBEVEX.TextManager.Get(VELBEVEX.TextType.RegistResult.Overlap) : VELBEVEX.TextManager.Get(VELBEVEX.TextType.RegistResult.New);

               string text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.CardDass.GetInfo);
               var maxRide = GameData.Instance.DefaultAsset.GetData<BasicData>().MaxRide;

               // The info text is filled with the chosen result text, then maxRide - 1, then
               // maxRide.
               var formatText = string.Format(text, getList, maxRide - 1, maxRide);

               var popup =
                   PopupWindowManager.Open(formatText,
                   () =>
                   {
                       // The decision button opens the detail of the first acquired card. Because
                       // that popup appears later, the next stream waits for it before hooking
                       // OnClosed to ResultClose.
                       CardDataManager.Instance.ShowDetail(CardDataManager.Instance.GetCardList[0]);

                       this.UpdateAsObservable()
                       .Where(unit => SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject != null)
                       .Take(1)
                       .Subscribe(unit =>
                       {
                           var detail = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<DetailPopUpController>();
                           detail.OnClosed = () =>
                           {
                               this.ResultClose();
                           };
                       })
                       .AddTo(this.gameObject);
                   },
                   () =>
                   {
                       // ガチャ結果画面のｘボタンを押下した際の処理
                       this.ResultClose();
                   }, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);

               // Button 0 is the decision (detail) button and button 1 is the cancel (close)
               // button; each is given its own sprite.
               popup.SetButtonSprite(0, this.detailSprite, PopupWindow.ButtonType.Decision);

               popup.SetButtonSprite(1, this.closeSprite, PopupWindow.ButtonType.Cancel);
           })
        .AddTo(this.gameObject);
    }

    /// <summary>
    /// ガチャの結果画面を閉じる処理（カード情報を見てから閉じる場合と、直接×ボタンから閉じた場合）
    /// </summary>
    private void ResultClose()
    {
        // IsEndAnime is read through GachaAnimation, which needs animationObj, so the canvas
        // restore must come before animationObj is cleared.
        this.animationObj.gameObject.SetActive(false);
        SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(this.GachaAnimation.IsEndAnime);
        SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(true);
        this.ChangeActiveObjectsForAnimation(true);
        Destroy(this.animationObj);
        this.animationObj = null;
        // The play button is re-evaluated against the ticket count as it stands after the gacha.
        this.CheckPlayButtonActive();
    }

    /// <summary>
    /// ガチャ演出に移行する際に非表示にしたいものを一括でアクティブ化/非アクティブ化。
    /// </summary>
    /// <param name="isActive"></param>
    private void ChangeActiveObjectsForAnimation(bool isActive)
    {
        // Hiding the pick-up canvas also pauses the rotation, since its ticks require that canvas
        // to be active in the hierarchy.
        this.pickUpCanvas.gameObject.SetActive(isActive);
        this.uiCanvas.gameObject.SetActive(isActive);
    }

    private void CheckPlayButtonActive()
    {
        // Always checks the first gacha in the list. A cost above the ticket count disables the
        // button; for example, a cost of 3 with 2 tickets disables it, and a cost of 3 with 3
        // tickets enables it.
        if (gachaList[0].UseGachaTicket > SingletonClass<GameData>.Instance.UserData.CarddassTicket)
        {
            this.gachaPlayButton.interactable = false;
        }
        else
        {
            this.gachaPlayButton.interactable = true;
        }
    }

    /// <summary>
    /// 所持しているガチャデータ一覧を解放
    /// </summary>
    private void ReleaseGachaData()
    {
        // Same release as in OnDestroy; it runs on every disable, so gachaList is empty until the
        // next Init refills it.
        for (int i = 0; i < this.gachaList.Count; i++)
        {
            this.gachaList[i].ReleaseBannerData();
            this.gachaList[i] = null;
        }
        this.gachaList.Clear();
    }

    /// <summary>
    /// ガチャ用パック情報
    /// </summary>
    private class GachaData
    {
        /// <summary>
        /// ガチャID
        /// </summary>
        /// <value>The gacha identifier.</value>
        public int GachaId { get; private set; }

        /// <summary>
        /// ガチャ名
        /// </summary>
        /// <value>The name of the gacha.</value>
        public string GachaName { get; private set; }

        /// <summary>
        /// ガチャ使用点数
        /// カードダスチケットの消費数
        /// </summary>
        /// <value>The use gacha ticket.</value>
        public int UseGachaTicket { get; private set; }

        /// <summary>
        /// ピックアップ対象カードリスト
        /// </summary>
        /// <value>The pick up card identifier list.</value>
        public string[] PickUpCardIdList { get; private set; }

        /// <summary>
        /// バナー情報
        /// </summary>
        /// <value>The banner.</value>
        public BannerData Banner { get; private set; }

        /// <summary>
        /// ガチャ選択リストをセット
        /// </summary>
        /// <param name="gachaData">Gacha data.</param>
        public void SetGachaData(NwDataGachaList.OutParameter.Gacha gachaData)
        {
            // Copies the server entry; every field is replaced on each call.
            this.GachaId = gachaData.gacha_id;
            this.GachaName = gachaData.gacha_name;
            this.UseGachaTicket = gachaData.use_carddass_ticket;
            // The pick-up card IDs are gathered in server order into a new array owned by this
            // object.
            string[] ids = gachaData.pickup_card_list.Select(pickUp => pickUp.card_id).ToArray();
            this.PickUpCardIdList = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                this.PickUpCardIdList[i] = ids[i];
            }

            // Banner is built only when the server sends banner data; otherwise it stays null, and
            // callers check for that before using it.
            if (gachaData.event_banner_data != null)
            {
                this.Banner = new BannerData();
                this.Banner.Set(gachaData.event_banner_data.banner_id, gachaData.event_banner_data.image_id,
                   gachaData.event_banner_data.link_type, gachaData.event_banner_data.link_name);
            }
            else
            {
                this.Banner = null;
            }
        }

        /// <summary>
        /// ガチャのバナー情報を解放
        /// </summary>
        public void ReleaseBannerData()
        {
            // Only the banner reference is dropped; the ID and the pick-up list are kept.
            this.Banner = null;
        }

        /// <summary>
        /// ガチャバナー情報
        /// </summary>
        public class BannerData
        {
            /// <summary>
            /// バナーID
            /// </summary>
            /// <value>The banner identifier.</value>
            public int BannerId { get; private set; }

            /// <summary>
            /// 画像ID
            /// </summary>
            /// <value>The image identifier.</value>
            public int ImageId { get; private set; }

            /// <summary>
            /// リンク種別
            /// </summary>
            /// <value>The type of the link.</value>
            public int LinkType { get; private set; }

            /// <summary>
            /// リンク名
            /// </summary>
            /// <value>The name of the link.</value>
            public string LinkName { get; private set; }

            /// <summary>
            /// バナー情報をセット
            /// </summary>
            /// <param name="bannerId">バナーID</param>
            /// <param name="imageId">画像ID</param>
            /// <param name="linkType">リンク種別</param>
            /// <param name="linkName">リンク名(URL)</param>
            public void Set(int bannerId, int imageId, int linkType, string linkName)
            {
                // Stores the four values as given, with no validation.
                this.BannerId = bannerId;
                this.ImageId = imageId;
                this.LinkType = linkType;
                this.LinkName = linkName;
            }
        }
    }
}
