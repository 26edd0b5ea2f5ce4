/*
 * Fills the purchase-complete popup with the item name, the updated possession count and an icon
 * whose count label is hidden.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyCompletePopup : MonoBehaviour
{
    [SerializeField]
    private Transform iconParent;

    [SerializeField]
    private Text numText;

    [SerializeField]
    private Text completeText;

    [SerializeField]
    private Icon.IconBoard iconPrefab;

    [SerializeField]
    private Icon.IconDetailBoard iconDetailPrefab;

    public void Init(int iconId, int id, int haveNum, string name)
    {
        completeText.text = string.Format(TextManager.Get(TextType.Shop.CompleteBuyText), name);
        numText.text = string.Format(TextManager.Get(TextType.Shop.UpdatePossessionCount), haveNum);
        //アイテム表示
        var icon = Instantiate(iconPrefab);
        icon.transform.SetParent(iconParent);
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        icon.SetData(iconId, id.ToString(), 1);
        icon.HideCount();
    }
}
