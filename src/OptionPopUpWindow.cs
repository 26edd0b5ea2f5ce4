/*
 * Manages the option menu's popups on one shared PopupWindow. PopUp shows the main popup for a
 * menu, PopUpAdd swaps to a second popup layered over it, and ResetPopUp and DestroyAddPopUp drop
 * the cached instances. Each popup is a copy of the popUpList prefab named OptionMenuPopUp
 * followed by the menu value's name. The type strings record which menu each cached copy belongs
 * to, so a repeated request reuses it.
 */
using UniLinq;
using UnityEngine;

/// <summary>
/// オプションポップアップウィンドウ
/// </summary>
public class OptionPopUpWindow : SingletonMonoBehaviour<OptionPopUpWindow>
{
    /// <summary>
    /// GameObject作成フォーマット
    /// </summary>
    private const string Format = "OptionMenuPopUp{0}";

    /// <summary>
    /// ポップアップウィンドウ
    /// </summary>
    private static PopupWindow window;

    /// <summary>
    /// ポップアップリスト
    /// </summary>
    [SerializeField]
    private GameObject[] popUpList;

    /// <summary>
    /// 現在のポップアップ
    /// </summary>
    private string currentPopUpType = string.Empty;

    /// <summary>
    /// 追加ポップアップ
    /// </summary>
    private string addPopUpType = string.Empty;

    /// <summary>
    /// Gets 現在有効ポップアップウィンドウ
    /// </summary>
    public static PopupWindow Window
    {
        get
        {
            // Fetched from PopupWindowManager on first use and cached in a static field, so every
            // instance shares the same window.
            return window ?? (window = PopupWindowManager.GetOriginalWindow());
        }
    }

    /// <summary>
    /// Gets or sets ポップアップの見出し
    /// </summary>
    public System.Enum TitleTextType { get; set; }

    /// <summary>
    /// Gets or sets ポップアップオブジェクト
    /// </summary>
    public GameObject PopUpObject { get; set; }

    /// <summary>
    /// Gets or sets 追加ポップアップオブジェクト
    /// </summary>
    public GameObject AddPopUpObject { get; set; }

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="selectMenu">表示するポップアップの種類</param>
    /// <param name="popUpType">ポップアップヘッドの種類</param>
    public void PopUp(Option.MenuPopUp selectMenu, System.Enum popUpType = null)
    {
        // A new copy is made when the menu differs, after a reset has emptied the type, or when
        // the cached object is gone; otherwise the existing instance is reopened.
        if (this.currentPopUpType != selectMenu.ToString() || this.currentPopUpType == string.Empty || this.PopUpObject == null)
        {
            DestroyImmediate(this.PopUpObject);
            this.currentPopUpType = selectMenu.ToString();

            // First throws if no prefab in popUpList has the matching name.
            var menu = popUpList.First(x => x.name == string.Format(Format, selectMenu.ToString()));
            this.PopUpObject = (GameObject)Instantiate(menu);
        }

        // Set on every call, so omitting popUpType clears any heading type left from an earlier
        // call.
        this.TitleTextType = popUpType;
        Window.OpenCustom(this.PopUpObject, null, null, null, PopupWindow.ButtonSpriteType.Close, null);
    }

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="selectMenu">表示するポップアップの種類</param>
    /// <param name="popUpType">ポップアップヘッドの種類</param>
    public void PopUpAdd(Option.MenuPopUp selectMenu, System.Enum popUpType = null)
    {
        // The main popup is hidden rather than destroyed, so it stays cached while the added popup
        // is shown. The added popup is reused when the same menu is requested again.
        window.Close(() =>
        {
            this.PopUpObject.SetActive(false);
            if (this.addPopUpType != selectMenu.ToString() || this.addPopUpType == string.Empty)
            {
                this.addPopUpType = selectMenu.ToString();

                var menu = popUpList.First(x => x.name == string.Format(Format, selectMenu.ToString()));
                this.AddPopUpObject = (GameObject)Instantiate(menu);
            }

            Window.OpenCustom(this.AddPopUpObject, null, null, null, PopupWindow.ButtonSpriteType.Close, null);
        });
    }

    /// <summary>
    /// ポップアップをリセットする
    /// </summary>
    public void ResetPopUp()
    {
        this.TitleTextType = null;
        // Emptying the type strings forces the next PopUp or PopUpAdd to create new copies.
        this.currentPopUpType = string.Empty;
        this.addPopUpType = string.Empty;
        Destroy(this.PopUpObject);
        Destroy(this.AddPopUpObject);
    }

    /// <summary>
    /// 追加ポップアップを削除する
    /// </summary>
    public void DestroyAddPopUp()
    {
        this.addPopUpType = string.Empty;
        Destroy(this.AddPopUpObject);
    }

    /// <summary>
    /// Windowに設定されている見出しを設定する
    /// </summary>
    /// <param name="sprite">見出し画像</param>
    public void SetTitleSprite(Sprite sprite)
    {
        Window.SetTitleSprite(sprite);
    }
}
