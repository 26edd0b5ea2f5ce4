/*
 * Holds the card screen's sort and filter state: an ascending flag, one refine flag per RefineType
 * and one selected id per NarrowType. Each array is indexed by the enum value's hash code, which
 * for these enums is its integer value. The constructor and Init choose defaults from the current
 * menu, and SetFixRefines adds menu-specific defaults for the enhance, release and deck-edit card
 * screens.
 */
using System;
using UniLinq;
using UniRx;

/// <summary>
/// カード画面でソート時に設定する値を格納するクラス
/// </summary>
public class CardSortSetting {

    /// <summary>
    /// ソート方法(昇順:true 降順:false)の判定フラグ
    /// </summary>
    private bool isAscendingOrder;

    /// <summary>
    /// 絞り込みのフラグをenumの種類に合わせて格納する配列
    /// </summary>
    private bool[] isRefines;

    /// <summary>
    /// 絞り込みのIdをenumの種類に合わせて格納する配列
    /// </summary>
    private int[] selectIds;

    /// <summary>
    /// HACK レコメンドを常にデフォルトで持っておく
    /// </summary>
    private int deckEdit;

    /// <summary>
    /// The menu recorded by the last Init. A repeat Init in the same menu returns early.
    /// </summary>
    private MenuType sortMenu = MenuType.None;

    public CardSortSetting() {
        isAscendingOrder = true;
        int refineType = System.Enum.GetValues(typeof(RefineType)).Length;
        this.isRefines = new bool[refineType];
        for(int idx = 0; idx < refineType; idx++) {
            this.isRefines[idx] = false;
        }
        int narrowType = System.Enum.GetValues(typeof(NarrowType)).Length;
        this.selectIds = new int[narrowType];
        for(int idx = 0; idx < narrowType; idx++) {
            this.selectIds[idx] = 0;
        }
        // Defaults: the card table not reached from a deck edit menu sorts by get date, ascending.
        // The enhance table with EnhanceType 0 sorts by rarity, descending. Every other case goes
        // through SetFixRefines.
        if(Menu.SelectMenu == MenuType.CardTable && Menu.PrevSelectMenu != MenuType.CardDeck && Menu.PrevSelectMenu != MenuType.DressDeckEdit) {
            this.isRefines[RefineType.GetData.GetHashCode()] = true;
            IsAscendingOrder = true;
        } else if(Menu.SelectMenu == MenuType.CardEnhanceTable && Enhance.EnhanceTableController.EnhanceType == 0) {
            this.isRefines[RefineType.Rare.GetHashCode()] = true;
            IsAscendingOrder = false;
        } else {
            SetFixRefines(); 
        }
    }

    /// <summary>
    ///  ソート方法
    /// </summary>
    public bool IsAscendingOrder {
        get { return this.isAscendingOrder; }
        set { this.isAscendingOrder = value; }
    }

    public bool[] IsRefines {
        get { return this.isRefines; }
        set { this.isRefines = value; }
    }

    public int[] SelectIds {
        get { return this.selectIds; }
        set { this.selectIds = value; }
    }

    /// <summary>
    /// HACK レコメンドを常にデフォルトで持っておく
    /// </summary>
    public int DeckEdit {
        get { return this.deckEdit; }
        set { this.deckEdit = value; }
    }

    /// <summary>
    /// ソート方法に合わせて、初期化する
    /// </summary>
    public void Init() {
        // MenuSortのインスタンス化で処理が通っているので、同メニューで再度読み込まれた時は処理しない
        if(Menu.CurMenuType == sortMenu && !((Menu.CurMenuType == MenuType.CardDeck || Menu.CurMenuType == MenuType.DressDeckEdit) && Menu.SelectMenu == MenuType.CardTable)) {
            return;
        }

        // A full reset: ascending order, every refine off, and every filter back to 0 except the
        // deck-edit category. Menu defaults are then applied, and sortMenu records SelectMenu.
        IsAscendingOrder = true;
        RefineType[] refines = System.Enum.GetValues(typeof(RefineType)).Cast<RefineType>().ToArray();
        int refineMax = refines.Length;
        this.isRefines = new bool[refineMax];
        foreach(RefineType type in refines) {
            this.isRefines[type.GetHashCode()] = false;
        }
        FilterInit();
        SetFixRefines();
        sortMenu = Menu.SelectMenu;
    }

    // ロック画面とデッキ編集は絞り込みのデフォルト値変更
    private void SetFixRefines() {
        // 最初の1回は別途処理が通るので処理しない
        if(SingletonMonoBehaviour<Menu>.Instance == null || (!(Menu.SelectMenu == MenuType.CardEnhance && Enhance.EnhanceTableController.EnhanceType == 0)
           && !(Menu.SelectMenu == MenuType.CardRelease) && !((Menu.CurMenuType == MenuType.CardDeck || Menu.CurMenuType == MenuType.DressDeckEdit) && Menu.SelectMenu == MenuType.CardTable))) {
            // Returns unless the Menu instance exists and one case applies: enhance with
            // EnhanceType 0, release, or the card table reached from a deck edit menu.
            return;
        }
        switch(Menu.SelectMenu) {
            case MenuType.CardRelease:
            case MenuType.CardEnhance:
                this.isRefines[RefineType.Rare.GetHashCode()] = true;
                IsAscendingOrder = true;
                break;
            case MenuType.CardTable:
                // Coming from dress deck edit, the table sorts by rarity; otherwise it sorts by
                // AP. Both sort descending.
                if(Menu.PrevSelectMenu == MenuType.DressDeckEdit) {
                    this.isRefines[RefineType.Rare.GetHashCode()] = true;
                } else {
                    this.isRefines[RefineType.AP.GetHashCode()] = true;
                }
                IsAscendingOrder = false;
                break;
        }
    }

    // HACK レコメンドは常にデフォルトで持っておく
    private void FilterInit() {
        // In deck-edit contexts the Category slot starts at DeckEdit instead of 0. Every other
        // slot starts at 0, which means no filter.
        int narrowType = System.Enum.GetValues(typeof(NarrowType)).Length;
        this.selectIds = new int[narrowType];
        for(int idx = 0; idx < narrowType; idx++) {
            if(idx == NarrowType.Category.GetHashCode() && (((Menu.CurMenuType == MenuType.CardDeck ||Menu.CurMenuType == MenuType.DressDeckEdit ) && Menu.SelectMenu == MenuType.CardTable) || ((Menu.PrevSelectMenu == MenuType.CardDeck || Menu.PrevSelectMenu == MenuType.DressDeckEdit) && Menu.CurMenuType == MenuType.CardTable))) {
                this.selectIds[idx] = DeckEdit;
            } else {
                this.selectIds[idx] = 0;
            }
        }
    }
}
