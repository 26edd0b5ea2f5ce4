/*
 * Builds a paged grid of card icons from the card manager's list and shows it once the first page
 * is ready. Init hides the boards, then runs InitCreateCardTable, which resets state and calls
 * CreateTable. It waits for isReady to turn true before showing the boards, wiring the paging
 * buttons and calling finished. Each build runs InitSet, which fills cardDataList, sorts and
 * filters it, and sets the page counts and labels. It then starts the IterateSetting coroutine,
 * which requests base data for the current page slice, waits for loading, checks resources and
 * places icons through the PlacementController. Paging changes changePageNum first and copies it
 * to currentPageNum only after IsCreatedTable turns true. In edit mode (card deck or dress deck
 * edit menus) the changed card is removed from the list and shown first on every page with a
 * selection marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniLinq;
using Card;
using UniRx.Triggers;

/// <summary>
/// テーブルの初期化に関するスクリプト
/// </summary>
[RequireComponent(typeof(PlacementController))]
public class BaseTableController : MenuObject {

    /// <summary>
    /// 1ページごとの表示枚数
    /// </summary>
    [SerializeField]
    private int maxShowCardNum = 30;
    /// <summary>
    /// Table Canvasオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject tableCanvas;
    /// <summary>
    /// 取得枚数欄
    /// </summary>
    [SerializeField]
    protected GameObject quantityBoard;
    /// <summary>
    /// ページ番号欄
    /// </summary>
    [SerializeField]
    protected GameObject pageControl;
    /// <summary>
    /// カードリスト欄
    /// </summary>
    [SerializeField]
    private GameObject cardListBoard;
    /// <summary>
    /// 選択カード用オブジェクト
    /// </summary>
    [SerializeField]
    private SetSpriteController selectPrefab;
    /// <summary>
    /// 強化一覧画面用のタイトル画像
    /// </summary>
    [SerializeField]
    private Sprite editTitle;
    /// <summary>
    /// ページ総数表記
    /// </summary>
    [SerializeField]
    private NumberSpriteController maxPageCountObject;
    /// <summary>
    /// 現在のページ番号表記
    /// </summary>
    [SerializeField]
    private NumberSpriteController pageCountObject;
    /// <summary>
    /// 取得枚数表記
    /// </summary>
    [SerializeField]
    private NumberSpriteController cardCountObject;
    /// <summary>
    /// カードリストのスクロールバー
    /// </summary>
    [SerializeField]
    private Scrollbar scrollBar;
    /// <summary>
    /// 左ページ移動ボタン
    /// </summary>
    [SerializeField]
    private Button leftButton;
    /// <summary>
    /// 右ページ移動ボタン
    /// </summary>
    [SerializeField]
    private Button rightButton;
    /// <summary>
    /// 絞り込みボタン
    /// </summary>
    [SerializeField]
    private Button sortButton;
    /// <summary>
    /// ソートポップアップのタイプ
    /// </summary>
    [SerializeField]
    private PopUpSort sortType;
    /// <summary>
    /// カードを配置するスクリプト
    /// </summary>
    [SerializeField]
    private PlacementController placementController;
    /// <summary>
    /// ロード完了状況
    /// </summary>
    protected ReactiveProperty<bool> isReady = new ReactiveProperty<bool>(false);
    /// <summary>
    /// 表示対象のカード枚数
    /// </summary>
    protected int cardNum = -1;
    /// <summary>
    /// 最大ページ数
    /// </summary>
    private int maxPageNum = 1;
    /// <summary>
    /// 現在のページ番号
    /// </summary>
    protected int currentPageNum = 1;
    /// <summary>
    /// 変更時のページ番号
    /// </summary>
    protected int changePageNum = 1;
    /// <summary>
    /// 強化一覧画面からの呼び出しかどうか
    /// </summary>
    private bool isFromEdit = false;
    /// <summary>
    /// カードデータ格納用
    /// </summary>
    protected List<CardOverAllData> cardDataList = new List<CardOverAllData>();
    /// <summary>
    /// 生成したカードを格納するリスト
    /// </summary>
    protected List<CardIconController> cardIconList = new List<CardIconController>();

    /// <summary>
    /// Chooses the sort popup variant. GetSortType maps each value to a MenuPopUp, and
    /// SortSettingOrder switches it to Edit or DressEdit when the card table is opened from a deck
    /// edit menu.
    /// </summary>
    private enum PopUpSort {
        Sort,
        Edit,
        Collection,
        DressEdit
    }

    protected GameObject TableCanvas {
        get { return this.tableCanvas; }
    }

    protected Button SortButton {
        get { return this.sortButton; }
    }

    protected SetSpriteController SelectPrefab {
        get { return this.selectPrefab; }
    }

    /// <summary>
    /// The page size, used both to slice cardDataList and to cap cardIconList. maxPageNum is
    /// recomputed only in InitUISetting, so a new value affects the page count after the next
    /// InitSet.
    /// </summary>
    protected int MaxShowCardNum {
        get { return this.maxShowCardNum; }
        set { this.maxShowCardNum = value; }
    }

    /// <summary>
    /// Set true at the end of each successful IterateSetting run and by the download-error handler
    /// in Init. The paging subscriptions wait for it and then clear it.
    /// </summary>
    protected bool IsCreatedTable {
        get; set;
    }

    protected virtual bool IsShow {
        get; set;
    }

    /// <summary>
    /// Raised by IsFailedLoadResources when a card in the page slice has no resource, and cleared
    /// at the start of each LoadShowCardDatas. The watcher in Init reacts when it turns true.
    /// </summary>
    private bool IsFailedLoadData {
        set; get;
    }

    /// <summary>
    /// カードのテーブル作成
    /// 初期化と作成を行う
    /// </summary>
    public override void Init(Action finished) {
        // Runs the first build at once. IterateSetting may still be waiting on the loader when
        // this returns, so the boards stay hidden until isReady fires.
        InitCreateCardTable();

        quantityBoard.SetActive(false);
        this.SortButton.gameObject.SetActive(false);
        cardListBoard.SetActive(false);
        pageControl.SetActive(false);

        // Only the first true value of isReady is handled. It is set when a page finishes placing
        // or when a resource check fails.
        this.isReady.Where((flag) => {
            bool value = true;
            return flag == value;
        }).First().Subscribe(_ => {
            // A failed first load records the download error and leaves the boards hidden. In edit
            // mode it also clears the changed card id on the deck manager.
            if(IsFailedLoadData == true) {
                // 作成データ引き剥がし
                systemError = SystemErrorType.DownloadAsset;
                if(isFromEdit) {
                    SingletonClass<DeckDataManager>.Instance.ChangedCard = String.Empty;
                }
            } else if(networkError == null) {
                // Reached only when the load succeeded and no network error is pending. On a
                // network error the boards stay hidden and only finished is called.
                quantityBoard.SetActive(true);
                this.SortButton.gameObject.SetActive(true);
                cardListBoard.SetActive(true);
                pageControl.SetActive(true);
                // ダウンロード中にエラーが発生した場合の処理
                this.ObserveEveryValueChanged(errCheck => IsFailedLoadData).Where(err => err).Subscribe(err => {
                    // On a later failure, changePageNum is rolled back to the page on screen and
                    // the flag is cleared, so CreateCardIcons rebuilds that same page after the
                    // error popup closes. Setting IsCreatedTable here lets a pending paging
                    // subscription complete against the rolled-back page number.
                    systemError = SystemErrorType.DownloadAsset;
                    this.changePageNum = this.currentPageNum;
                    this.IsFailedLoadData = false;
                    this.IsCreatedTable = true;
                    PopupWindowManager.Error(systemError, () => {
                        CreateCardIcons();
                    });
                }).AddTo(gameObject);
                // The paging buttons are subscribed only after the first successful load, and the
                // subscriptions are disposed with the game object.
                this.leftButton.OnClickAsObservable().Subscribe(click => {
                    this.PageLeft();
                }).AddTo(gameObject);
                this.rightButton.OnClickAsObservable().Subscribe(click => {
                    this.PageRight();
                }).AddTo(gameObject);
            }
            // Called in every branch, including failures, so the caller is notified exactly once
            // after isReady turns true.
            finished();
        });

    }

    /// <summary>
    /// Clears the deck manager's changed card and candidate deck, then always allows the move home.
    /// </summary>
    public override bool MoveHome() {
        SingletonClass<DeckDataManager>.Instance.ChangedCard = String.Empty;
        SingletonClass<DeckDataManager>.Instance.CandidateDeck = null;
        return true;
    }

    /// <summary>
    /// オーバーライド：システムエラー発生時の処理
    /// </summary>
    protected override void OnSystemError(Action finished = null) {
        // In edit mode the changed card and candidate deck are cleared before the error popup
        // opens. finished is passed on to the popup.
        if(isFromEdit) {
            SingletonClass<DeckDataManager>.Instance.ChangedCard = String.Empty;
            SingletonClass<DeckDataManager>.Instance.CandidateDeck = null;
        }
        PopupWindowManager.Error(systemError, finished);
    }

    private void OnEnable() {
        // While IsShow is true, prevEvent points at ReCreateTable; when it is false, prevEvent is
        // cleared. The watch ends on disable and is set up again on each enable.
        this.ObserveEveryValueChanged(_ => IsShow).TakeUntilDisable(gameObject).Subscribe(flag => {
            if(flag) {
                prevEvent = ReCreateTable;
            } else {
                prevEvent = null;
            }
        }).AddTo(gameObject);

        // Subscribed on each enable and ended on disable, so repeated enable cycles do not stack
        // sort popup handlers.
        this.SortButton.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ => {
            OpenSortPopUp();
        }).AddTo(gameObject);
    }

    private void OnDisable() {
        // Releases the placed icons and resets the scrollbar. In edit mode it also clears the
        // changed card id.
        Reset();
        if(isFromEdit) {
            SingletonClass<DeckDataManager>.Instance.ChangedCard = String.Empty;
        }
    }

    /// <summary>
    /// オーバーライドして、初期化して再作成する時に処理
    /// </summary>
    protected virtual bool InitCreateCardTable() {
        // Falls back to the required sibling component when none was assigned in the inspector.
        this.placementController = this.placementController ?? GetComponent<PlacementController>();
        Reset();
        // The current menu type decides edit mode at each init. isFromEdit is only ever set to
        // true and switches paging, counting, exclusion and icon placement into edit mode.
        if(Menu.CurMenuType == MenuType.CardDeck || Menu.CurMenuType == MenuType.DressDeckEdit) {
            TitleSprite = editTitle;
            isFromEdit = true;
        }
        CreateTable();

        return true;
    }

    /// <summary>
    /// 1つ前の画面に戻ってくる時に行いたい処理をオーバーライド
    /// </summary>
    public virtual bool ReCreateTable() { return false; }

    /// <summary>
    /// ソート設定に応じて表示するカードを絞り込んで更新する
    /// </summary>
    public virtual void SettingSortingCard() {
        // Rebuilds from page 1 with the current sort settings. InitSet resets the page counters
        // and counts before SettingCard starts the coroutine.
        InitSet();
        SettingCard();
    }

    /// <summary>
    /// ボタンからソートポップアップCanvasを呼び出す
    /// enumをソートポップアップで使用するenumに変換して、引数指定して呼び出し
    /// </summary>
    protected void OpenSortPopUp() {
        // Opens the popup variant chosen by sortType, then passes this controller to the popup's
        // SortPopupController. This requires PopUpObject to exist right after PopUp returns.
        SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(GetSortType());
        SortPopupController pc = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<SortPopupController>();
        pc.TableController = this;
    }

    public void PageLeft() {
        // The guard uses changePageNum, the requested page, so the lower bound holds even while an
        // earlier request is still loading.
        if(changePageNum == 1) { return; }

        changePageNum--;

        // Reset before CreateCardIcons because the coroutine may run to its end at once and set
        // the flag during that call.
        this.IsCreatedTable = false;
        CreateCardIcons();
        // Commits the new page only when the build reports completion. It clears any pending
        // system error, copies changePageNum to currentPageNum, updates the label and button
        // states, and lowers the flag for the next request. Example: from page 2 of 3, a left
        // click loads page 1, then disables the left button and enables the right one.
        this.UpdateAsObservable().Where(_ => IsCreatedTable).Take(1).Subscribe(_ => {
            if(systemError != SystemErrorType.None) {
                systemError = SystemErrorType.None;
            }
            this.currentPageNum = this.changePageNum;
            this.pageCountObject.SetSprite(currentPageNum);
            if(currentPageNum == 1) {
                this.leftButton.interactable = false;
            }
            this.rightButton.interactable = true;
            this.IsCreatedTable = false;
        });
    }

    public void PageRight() {
        // Works like PageLeft in the other direction, bounded by maxPageNum instead of 1.
        if(changePageNum == maxPageNum) { return; }

        changePageNum++;

        this.IsCreatedTable = false;
        CreateCardIcons();
        // Example: from page 2 of 3, a right click builds page 3, then disables the right button
        // and re-enables the left one.
        this.UpdateAsObservable().Where(_ => IsCreatedTable).Take(1).Subscribe(_ => {
            if(systemError != SystemErrorType.None) {
                systemError = SystemErrorType.None;
            }
            this.currentPageNum = this.changePageNum;
            this.pageCountObject.SetSprite(currentPageNum);
            if(currentPageNum == maxPageNum) {
                this.rightButton.interactable = false;
            }
            this.leftButton.interactable = true;
            this.IsCreatedTable = false;
        });
    }

    /// <summary>
    /// オーバーライド：カードアイコンを生成する処理
    /// </summary>
    protected virtual void CreateCardIcons() {
        // The base version rebuilds the changePageNum slice without re-running sorting or page
        // counting.
        SettingCard();
    }

    /// <summary>
    /// タブが選択されてページに遷移してきた時にデッキ画面から外れているカードを生成する処理
    /// </summary>
    protected void SettingCard() {
        // The coroutine runs on this MonoBehaviour, so the build stops if the game object is
        // deactivated or destroyed.
        StartCoroutine(IterateSetting());
    }

    /// <summary>
    /// オーバーライド：ページに遷移してきた時に実行される処理
    /// </summary>
    protected virtual void CreateTable() {
        // InitSet must run before SettingCard, because the coroutine slices cardDataList using
        // cardNum and maxPageNum, which InitSet computes.
        InitSet();
        SettingCard();
    }

    /// <summary>
    /// 表示するページに合わせて初期化してカードを設定する
    /// </summary>
    private IEnumerator<YieldInstruction> IterateSetting() {
        // The steps run in order: request base data for the slice, yield each frame until the
        // loader is idle, check the slice's resources, then clear the old icons and place the new
        // ones. On a failed check it stops before Reset, so the previous icons stay on screen and
        // IsCreatedTable is not set.
        int startNum = 0;
        int finishNum = 0;
        // 表示となるカードの開始と終了の位置を指定
        LoadShowCardDatas(out startNum, out finishNum);
        // ロード処理
        while(LoaderManager.IsLoading) { yield return null; }
        // ロードしようとした素材にデータが存在しなかった時の処理
        if(IsFailedLoadResources(startNum, finishNum)) {
            yield break;
        }
        Reset();
        ShowCardListSetting();
        // 表示となるカードを設定してシーンに配置
        PlaceCardListSetting(startNum, finishNum);
        // isReady matters only for the first load handled in Init. IsCreatedTable releases any
        // pending paging subscription.
        this.isReady.Value = true;
        this.IsCreatedTable = true;
    }

    // ロードしようとした素材にデータが存在しなかった時の処理
    protected bool IsFailedLoadResources(int startNum, int finishNum) {
        // Stops at the first missing resource in [startNum, finishNum). It raises IsFailedLoadData
        // and isReady, so both the first-load handler and the later-failure watcher in Init see
        // the failure.
        bool flag = false;
        for(int idx = startNum; idx < finishNum; idx++) {
            if(IsFailedLoadResource(idx)) {
                IsFailedLoadData = true;
                this.isReady.Value = true;
                flag = true;
                break;
            }
        }
        return flag;
    }

    // ロードしようとした素材にデータが存在しているかどうか
    protected virtual bool IsFailedLoadResource(int idx) {
        // 通常は立ち絵の有無(CardSSは生成された時に存在がNULLになり、呼び出したスクリプトでチェックしているので不要)
        return cardDataList[idx].Resource.IsEmpty(Card.CardDataType.CardA);
    }

    /// <summary>
    /// 表示対象のカードの位置の調整
    /// </summary>
    /// <param name="startNum">start num.</param>
    /// <param name="finishNum">finish num.</param>
    protected virtual void LoadShowCardDatas(out int startNum, out int finishNum) {
        // Works out the slice [startNum, finishNum) of cardDataList for changePageNum. Normal mode
        // at 30 per page: page 2 starts at 30 and runs to 60. Edit mode gives up one slot per
        // page, so page 2 starts at 30 - 1 = 29 and runs to 59; PlaceCardListSetting later trims
        // the icons back to 30 once the changed card is added.
        if(!this.isFromEdit) {
            startNum = (changePageNum - 1) * MaxShowCardNum;
        } else {
            startNum = (changePageNum - 1) * MaxShowCardNum - (changePageNum - 1);
        }
        // The last page ends at cardNum. Example: with 61 cards and 3 pages at 30, page 3 covers
        // only index 60.
        if(changePageNum == maxPageNum) {
            finishNum = cardNum;
        } else {
            finishNum = startNum + MaxShowCardNum;
        }
        // Cleared before loading, so each build starts without the previous page's failure.
        IsFailedLoadData = false;
        for(int idx = startNum; idx < finishNum; idx++) {
            CardOverAllData c = cardDataList[idx];
            SingletonClass<CardDataManager>.Instance.LoadBaseData(c);
        }
        // In edit mode the changed card's base data is also requested, because it is shown on
        // every page but excluded from cardDataList.
        if(isFromEdit) {
            SingletonClass<CardDataManager>.Instance.LoadBaseData(SingletonClass<DeckDataManager>.Instance.ChangedCard);
        }
    }

    /// <summary>
    /// 表示対象のカードの細かい設定部分を指定
    /// </summary>
    protected virtual void ShowCardListSetting() {
        // Runs over all of cardDataList, not just the page slice.
        foreach(CardOverAllData data in cardDataList) {
            CardData c = data.Resource.BaseData;
            data.Resource.BaseData.Set(c);
        }
    }

    /// <summary>
    /// 表示するカードを設定してから生成して画面に配置する
    /// </summary>
    /// <param name="startNum">start num.</param>
    /// <param name="finishNum">finish num.</param>
    private void PlaceCardListSetting(int startNum, int finishNum) {
        // One template icon from the card manager is cloned for each card. The template itself is
        // never added to cardIconList.
        CardIconController icon = SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon();
        IconCardListSetting(icon, startNum, finishNum);
        // 新しく追加されたカードアイコンには選択中カードオブジェクトを表示(編集画面のみ)
        if(isFromEdit) {
            // In edit mode, a clone of the template with a selection marker as its child shows the
            // changed card at index 0. The card is looked up by id in the manager's full card
            // list, so the id must exist there or First throws. If the insert pushes the list past
            // MaxShowCardNum, the last icon is destroyed, so a full page still holds
            // MaxShowCardNum icons.
            CardIconController addIcon = CardIconController.Instantiate(icon);
            SetSpriteController sp = SetSpriteController.Instantiate(selectPrefab);
            sp.transform.SetParent(addIcon.transform);
            addIcon.SetCardData(SingletonClass<CardDataManager>.Instance.CardList.First(cardData=>SingletonClass<DeckDataManager>.Instance.ChangedCard == cardData.Values.CardId), false, true);
            cardIconList.Insert(0, addIcon);
            if(cardIconList.Count > MaxShowCardNum) {
                CardIconController d = cardIconList.Last();
                cardIconList.Remove(cardIconList.Last());
                GameObject.Destroy(d.gameObject);
            }
        }
        // Passes the icons' game objects to the placement controller in list order.
        placementController.Place(cardIconList.Select(cardIcon => cardIcon.gameObject).ToArray());
    }

    /// <summary>
    /// 表示するカードを元にカードアイコンを作成して表示用リストに格納する
    /// </summary>
    /// <param name="iconCard">icon card.</param>
    /// <param name="startNum">start num.</param>
    /// <param name="finishNum">finish num.</param>
    protected virtual void IconCardListSetting(CardIconController iconCard, int startNum, int finishNum) {
        // Appends one cloned icon per index in [startNum, finishNum), in list order. Subclasses
        // can override this to change how a slice becomes icons.
        for(int idx = startNum; idx < finishNum; idx++) {
            CardIconController c = CardIconController.Instantiate(iconCard);
            bool isPluralCount = true;
            c.SetCardData(cardDataList[idx], false, isPluralCount);
            cardIconList.Add(c);
        }
    }

    /// <summary>
    /// 初期状態にした表示カードを絞り混む
    /// </summary>
    private void InitSet() {
        // The order matters: the list is rebuilt from the manager, then sorted and filtered, and
        // only then counted. cardNum and the page count therefore reflect the filtered list.
        InitShowCardList();
        SortSettingOrder();
        cardNum = cardDataList.Count;
        UISetting();
    }

    /// <summary>
    ///  全てのカードを表示リストに設定する
    /// </summary>
    protected virtual void InitShowCardList() {
        // Refills the list with new CardOverAllData wrappers copied from each manager entry,
        // skipping any that CheckExclude rejects.
        if(cardDataList.Count > 0) {
            cardDataList.Clear();
        }
        foreach(CardOverAllData data in SingletonClass<CardDataManager>.Instance.CardList) {
            CardOverAllData c = new CardOverAllData();
            c.SetValueData(data);
            // ここに対象のカードを除く処理を追加すれば表示リストに挿入されなくなる
            if(CheckExclude(c)) {

            } else {
                cardDataList.Add(c);
            }
        }
    }

    /// <summary>
    /// 引数で渡されたカードが表示対象外かどうか
    /// </summary>
    /// <param name="showCard">Show card.</param>
    protected virtual bool CheckExclude(CardOverAllData showCard) {
        // Excludes a card only in edit mode, and only when its id equals the deck manager's
        // changed card.
        return isFromEdit && showCard.Values.CardId == SingletonClass<DeckDataManager>.Instance.ChangedCard;
    }

    /// <summary>
    /// Shows or hides the canvas, sort button, quantity board and page control together. The card
    /// list board is not included.
    /// </summary>
    protected void DefaultUiControl(bool isDefault = true) {
        this.tableCanvas.SetActive(isDefault);
        this.SortButton.gameObject.SetActive(isDefault);
        this.quantityBoard.SetActive(isDefault);
        this.pageControl.SetActive(isDefault);
    }

    protected void UISetting() {
        InitUISetting();
        UIValueSetting();
    }

    /// <summary>
    /// ページ番号、最大ページ数、総取得カード枚数を初期設定
    /// </summary>
    protected virtual void InitUISetting() {
        // Every recount returns to page 1 with the left button disabled and the right one enabled.
        currentPageNum = changePageNum = 1;
        this.leftButton.interactable = false;
        this.rightButton.interactable = true;
        // Example: 61 cards at 30 per page gives ceil(2.03) = 3 pages. In edit mode each page
        // holds one list card fewer.
        int perPageNum = isFromEdit ? MaxShowCardNum - 1 : MaxShowCardNum;
        maxPageNum = Mathf.CeilToInt((float)cardNum / (float)perPageNum);
        // 全ての枚数が0や1枚目のカードが消えていた場合に1を格納
        maxPageNum = maxPageNum == 0 ? 1 : maxPageNum;
        // カードが1ページ分以下だったら左右ページ移動ボタンを非表示
        if(maxPageNum == 1) {
            // maxPageNum is at least 1 here, so the two branches cover every case. One page hides
            // both arrows; more pages show them with the states set above.
            PagingButtonControl(false);
        } else if(maxPageNum > 1) {
            PagingButtonControl(true);
        }
    }

    /// <summary>
    /// スクリーン上に表示するUIの値を設定する
    /// </summary>
    private void UIValueSetting() {
        // Writes the values that InitUISetting has just computed.
        this.maxPageCountObject.SetSprite(maxPageNum);
        this.pageCountObject.SetSprite(currentPageNum);
        // 編集画面の場合だけ枚数+1
        int num = !isFromEdit ? cardNum : cardNum + 1;
        // Example: in edit mode with 40 listed cards the counter shows 41, counting the changed
        // card that CheckExclude removed.
        this.cardCountObject.SetSprite(num);
    }

    /// <summary>
    /// ページが1ページ分ならページ番号欄とページ送りボタンを非表示
    /// </summary>
    /// <param name="isActive">この値が立っていたら表示フラグを立てる</param>
    private void PagingButtonControl(bool isActive) {
        this.leftButton.gameObject.SetActive(isActive);
        this.rightButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    ///  ソートの順番を決める
    /// </summary>
    private void SortSettingOrder() {
        // 強化一覧の処理
        if(Menu.CurMenuType == MenuType.CardDeck && Menu.SelectMenu == MenuType.CardTable) {
            // sortType changes here only when the card table is opened from a deck edit menu.
            // Otherwise it keeps its serialized value.
            this.sortType = PopUpSort.Edit;
        }else if(Menu.CurMenuType == MenuType.DressDeckEdit && Menu.SelectMenu == MenuType.CardTable) {
            this.sortType = PopUpSort.DressEdit;
        }
        // sortSettingの取得
        CardSortSetting sortSetting = SingletonClass<CardDataManager>.Instance.SortSetting;
        // Each enabled refine reorders the list with the shared ascending flag, in a fixed order:
        // get date, rarity, level, AP, then BP.
        bool isAscending = sortSetting.IsAscendingOrder;
        if(sortSetting.IsRefines[RefineType.GetData.GetHashCode()]) {
            SingletonClass<CardDataManager>.Instance.OrderByGetDate(cardDataList,isAscending);
        }
        if(sortSetting.IsRefines[RefineType.Rare.GetHashCode()]) {
            cardDataList = SingletonClass<CardDataManager>.Instance.OrderByRarity(cardDataList, isAscending);
        }
        if(sortSetting.IsRefines[RefineType.Level.GetHashCode()]) {
            cardDataList = SingletonClass<CardDataManager>.Instance.OrderByLevel(cardDataList, isAscending);
        }
        if(sortSetting.IsRefines[RefineType.AP.GetHashCode()]) {
            cardDataList = SingletonClass<CardDataManager>.Instance.OrderByApealPoint(cardDataList, isAscending);
        }
        if(sortSetting.IsRefines[RefineType.BP.GetHashCode()]) {
            cardDataList = SingletonClass<CardDataManager>.Instance.OrderByBattlePoint(cardDataList, isAscending);
        }
        // Each narrowing id other than 0 then filters the list. The value 0 means no filter, which
        // is CardSortSetting's default.
        int brandId = sortSetting.SelectIds[NarrowType.Brand.GetHashCode()];
        if(brandId != 0) {
            cardDataList = SingletonClass<CardDataManager>.Instance.BrandNarrow(cardDataList, brandId);
        }
        int categoryId = sortSetting.SelectIds[NarrowType.Category.GetHashCode()];
        if(categoryId != 0) {
            // isDeckEdit is true only for the Tops category, and only while in a deck edit menu or
            // on the card table reached from one. It is passed to CategoryNarrow.
            bool isDeckEdit = categoryId == CategoryType.Tops.GetHashCode() && (Menu.CurMenuType == MenuType.CardDeck || Menu.CurMenuType == MenuType.DressDeckEdit || (Menu.PrevSelectMenu == MenuType.CardDeck || Menu.PrevSelectMenu == MenuType.DressDeckEdit) && Menu.CurMenuType == MenuType.CardTable);
            cardDataList = SingletonClass<CardDataManager>.Instance.CategoryNarrow(cardDataList, categoryId, isDeckEdit); 
        }
        int idolId = sortSetting.SelectIds[NarrowType.Idol.GetHashCode()];
        if(idolId != 0) {
            cardDataList = SingletonClass<CardDataManager>.Instance.IdolNarrow(cardDataList, idolId);
        }
        int genreId = sortSetting.SelectIds[NarrowType.Genre.GetHashCode()];
        if(genreId != 0) {
            cardDataList = SingletonClass<CardDataManager>.Instance.GenreNarrow(cardDataList, genreId);
        }
        int styleId = sortSetting.SelectIds[NarrowType.Style.GetHashCode()];
        if(styleId != 0) {
            cardDataList = SingletonClass<CardDataManager>.Instance.StyleNarrow(cardDataList, styleId);
        }
    }

    /// <summary>
    /// ソートの種類に合わせて引数に設定するタイプを取得
    /// </summary>
    private MenuPopUp GetSortType() {
        // Sort, and any value not listed, falls back to MenuPopUp.Sort.
        switch(sortType) {
            case PopUpSort.Edit:
                return MenuPopUp.EditSort;
            case PopUpSort.Collection:
                return MenuPopUp.CollectionSort;
            case PopUpSort.DressEdit:
                return MenuPopUp.DressEditSort;
            case PopUpSort.Sort:
            default:
                return MenuPopUp.Sort;
        }
    }

    /// <summary>
    /// 必要な要素を初期化する
    /// </summary>
    private void Reset() {
        // Called before each rebuild and on disable. It leaves cardDataList and the page counters
        // untouched.
        placementController.Release();
        cardIconList.Clear();
        this.scrollBar.value = 1.0f;
    }
}
