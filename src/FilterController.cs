/*
 * Drives one filter tab of the sort popup. selectId starts from the stored SelectIds slot for
 * narrowType and is handed to each icon button through OnButton. A subscription mirrors the
 * selected button's text and sprite in the preview. UpdateSelect writes the choice back to the
 * shared CardSortSetting and reports whether it changed, while BackSettingBeforeChange restores
 * the stored value. A button's list index is its selection id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// カードランク、カードタイプ、アイドルなどの絞り込もうとすることの処理を担うクラス
/// </summary>
[RequireComponent(typeof(Button))]
public class FilterController : MonoBehaviour {

    [SerializeField]
    private NarrowType narrowType;

    [SerializeField]
    private GameObject viewObject;

    [SerializeField]
    protected Image showImage;

    [SerializeField]
    private Text showText;

    /// <summary>
    /// 決定時に判定するボタン
    /// </summary>
    public Button FilterButton;

    /// <summary>
    ///  選択しているアイコンボタンのid
    /// </summary>
    protected IntReactiveProperty selectId;

    /// <summary>
    /// アイコン生成を行ったかどうか
    /// </summary>
    private bool isSetting = false;

    /// <summary>
    /// 各アイコン処理を担うスクリプト
    /// </summary>
    [SerializeField]
    private List<IconButton> iconButtonList = new List<IconButton>();

    /// <summary>
    /// 各アイコン処理を担うスクリプト
    /// </summary>
    protected List<IconButton> IconButtonList {
        get { return iconButtonList; }
        set { iconButtonList = value; }
    }

    private CardSortSetting SettingData {
        get { return SingletonClass<CardDataManager>.Instance.SortSetting; }
    }

    public bool IsActive { get; set; }

    private void Awake() {
        // An existing selectId is kept, so it is built from the stored selection only once. The
        // Button is looked up only when none is assigned.
        this.selectId = this.selectId ?? new IntReactiveProperty(this.SettingData.SelectIds[this.narrowType.GetHashCode()]);
        this.FilterButton = this.FilterButton ?? GetComponent<Button>();
    }

    private void OnDestroy() {
        if(this.selectId != null) {
            this.selectId.Dispose();
            this.selectId = null;
        }
        for(int i = 0; i < IconButtonList.Count; i++) {
            Destroy(iconButtonList[i]);
            iconButtonList[i] = null;
        }
    }

    protected virtual void Start() {
        // isSetting makes the setup run only once, even if Start is called again by a subclass.
        if(this.isSetting) { return; }
        SetIcons();
        // Indexes IconButtonList by the selected id, so every id must lie between 0 and Count - 1.
        this.selectId.TakeUntilDestroy(gameObject).Subscribe(_ => {
            this.showText.text = this.IconButtonList[this.selectId.Value].Text.text;
            this.showImage.sprite = this.IconButtonList[this.selectId.Value].GetSprite();
            this.showImage.SetNativeSize();
        }).AddTo(this.gameObject);
        // The preview sprite is first set from the stored setting and scaled to 0.6.
        this.showImage.sprite = IconButtonList[SettingData.SelectIds[this.narrowType.GetHashCode()]].GetSprite();
        this.showImage.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        this.isSetting = true;
    }

    /// <summary>
    /// 決定したら選択アイコンidを絞り込み設定に挿入する
    /// </summary>
    /// <returns><c>true</c>, if select was updated, <c>false</c> otherwise.</returns>
    public bool UpdateSelect() {
        // Returns true only when the stored id differs. Example: stored 0 and selected 3 writes 3
        // and returns true, while equal values leave the settings untouched.
        if(this.SettingData.SelectIds[this.narrowType.GetHashCode()] != this.selectId.Value) {
            this.SettingData.SelectIds[this.narrowType.GetHashCode()] = this.selectId.Value;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 変更した絞り込み設定を戻す
    /// </summary>
    public void BackSettingBeforeChange() {
        this.selectId.Value = this.SettingData.SelectIds[this.narrowType.GetHashCode()];
    }

    /// <summary>
    /// 絞り込み設定を自身がアクティブであることを自身及びポップアップに渡して切り替える
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    public void ActiveChange(bool isActive) {
        // The active tab shows its view and moves to the last sibling, so it draws on top. An
        // inactive tab hides its view and moves to the first sibling.
        this.IsActive = isActive;
        if(this.IsActive) {
            this.viewObject.SetActive(true);
            this.transform.SetAsLastSibling();
        } else {
            this.viewObject.SetActive(false);
            this.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// オーバーライドしてアイコンボタンを作成する(基本はカードランク)
    /// </summary>
    protected virtual void SetIcons() {
        // The base version reuses the buttons assigned in the inspector and gives each one its
        // list index as its id.
        for(int i = 0; i < IconButtonList.Count; i++) {
            IconButtonList[i].Init(i, string.Empty, true);
            IconButtonList[i].OnButton(this.selectId);
        }
    }
}
