/*
 * Shows the detail popup for a dress card. Start runs the shared Init and then fills the style
 * icons and the theme text. Close chooses cleanup depending on whether the popup was opened as the
 * extra window.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using RichTextUtility;

public class DressDetailPopUpController : DetailPopUpObject {

    [SerializeField]
    private Image style1Image;
    [SerializeField]
    private Image style2Image;

    [SerializeField]
    private Text theme;

    private const string themeFormat = "{0}・{1}";

    void Start() {
        Init();
        // This private Set is separate from the base one, which Init has already run; it only
        // fills the dress-specific fields.
        Set();
    }

    public override void Close() {
        // Disabled so the action button can't fire again while the popup is closing.
        variableButton.interactable = false;

        //追加ウィンドウで開いた場合は追加ウィンドウだけ破棄
        if (this == SingletonMonoBehaviour<CardPopUpWindow>.Instance.AddPopUpObject) {
            // Plain assignment replaces any handler set earlier, including the action-button one,
            // and only closes the extra window and reopens the main popup.
            OnClosed = () => {
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyAddPopUp();
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.ReOpenPopUp();
            };
        }
        else {
            // Appended, so an action handler set earlier runs first. Then the card's textures are
            // released, the shared DetailShowCard is cleared and the popup is destroyed.
            OnClosed += () => {
                if (detailCard != null) {
                    if (detailCard.Resource != null) {
                        detailCard.Resource.NormalTexs.Release();
                        detailCard.Resource.ExpandTexs.Release();
                    }
                    detailCard = null;
                }

                SingletonClass<CardDataManager>.Instance.DetailShowCard = null;
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
            };
        }

        base.Close();
    }

    void Set() {

        string noData = "-";
        int styleId = detailCard.Values.DressData.StyleId1;
        // Style ID n uses StyleDatas[n - 1]; ID 0 falls back to entry 4 for the first style and
        // entry 5 for the second.
        if (styleId != 0) {
            style1Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[styleId - 1].StyleSprite;
        }
        else {
            style1Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[4].StyleSprite;
        }

        styleId = detailCard.Values.DressData.StyleId2;
        if (styleId != 0) {
            style2Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[styleId - 1].StyleSprite;
        }
        else {
            style2Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[5].StyleSprite;
        }

        // An empty theme name is shown as "-", so two empty names give "-・-".
        string themeText = string.Format(themeFormat, (detailCard.Values.DressData.ThemeName1 == string.Empty) ? noData : detailCard.Values.DressData.ThemeName1,
        (detailCard.Values.DressData.ThemeName2 == string.Empty) ? noData : detailCard.Values.DressData.ThemeName2);

        theme.text = themeText;
    }
}
