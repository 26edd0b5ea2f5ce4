/*
 * Fills the detail popup shown after a present is received. It shows a name label and an icon
 * board under iconPosObj, built either from item type, id and count or from card data. SetWindow
 * styles the hosting PopupWindow as small, buttonless and titled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentBoxDetailPopUpController : MonoBehaviour
{
    [SerializeField] private Sprite titleSprite;
    [SerializeField] GameObject iconPosObj;
    [SerializeField] Icon.IconBoard iconBase;
    [SerializeField] Text itemName;

    //ウィンドウの作成処理
    public void SetWindow(PopupWindow win)
    {
        //ボタンの生成と割り振り
        win.SetButtonSprite(PopupWindow.ButtonSpriteType.None);
        //ウィンドウサイズを変更
        win.SetWindowSize(PopupWindow.SizeType.Small);
        //ウィンドウタイトル変更
        win.SetTitleSprite(titleSprite);
    }

    /// <summary>
    /// アイテムの情報設定
    /// </summary>
    /// <param name="present"></param>
    public void SetData(NwDataPresentGet.OutParameter.PresentData present)
    {
        itemName.text = present.present_name;
        // A new icon board is instantiated on each call, so calling SetData twice leaves two icons
        // under iconPosObj.
        var iconBoard = Instantiate(iconBase);
        iconBoard.SetData(present.item_type, present.item_id, present.item_count, null);

        iconBoard.transform.SetParent(iconPosObj.transform);
        iconBoard.transform.localScale = Vector3.one;
        // Scale and position are reset after reparenting so the icon sits at the anchor's origin.
        iconBoard.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// カードの情報設定
    /// </summary>
    /// <param name="present"></param>
    public void SetData(string cardName, CardOverAllData cardData)
    {
        // When the CardA resources are empty, the base card data is loaded first. The popup is
        // filled only if that load succeeds; otherwise it stays blank.
        if (cardData.Resource.IsEmpty(Card.CardDataType.CardA, false))
            SingletonClass<CardDataManager>.Instance.LoadBaseData(cardData, isSucceeded =>
            {
                if (isSucceeded)
                    SetCardData(cardName, cardData);
            });
        else
            SetCardData(cardName, cardData);

    }

    private void SetCardData(string cardName, CardOverAllData cardData)
    {
        itemName.text = cardName;
        var iconBoard = Instantiate(iconBase);
        iconBoard.SetCardData(cardData);

        iconBoard.transform.SetParent(iconPosObj.transform);
        iconBoard.transform.localScale = Vector3.one;
        iconBoard.transform.localPosition = Vector3.zero;
    }
}
