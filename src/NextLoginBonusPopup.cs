/*
 * Shows the upcoming login reward: an icon built from type, id and count, with a numeric count
 * board forced for cards. It also fills a localized line that inserts the item name into a text
 * format.
 */
using UnityEngine;
using UnityEngine.UI;
using Icon;
using VELBEVEX;

public class NextLoginBonusPopup : MonoBehaviour
{
    [SerializeField]
    private Transform iconRoot = null;
    [SerializeField]
    private IconBoard iconBoard = null;
    [SerializeField]
    private Text descriptionText = null;

    public void Init(int type, string id, int count, string itemName)
    {
        var iconObj = Instantiate(iconBoard);
        iconObj.transform.SetParent(iconRoot);
        iconObj.transform.localPosition = Vector3.zero;
        iconObj.transform.localScale = Vector3.one;

        iconObj.SetData(type, id, count);
        if (type == (int)Icon.IconType.Card)
        {
            iconObj.ShowCountBoard(CountType.Number, count);
        }

        // The localized format receives itemName as its only argument.
        descriptionText.text = string.Format(TextManager.Get(TextType.LoginBonus.NextGetBonusFormat), itemName);
    }
}
