/*
 * A single row in the present list. It shows the title, a creation timestamp formatted into a
 * localized label, the present name, and an icon built from the item data and its option JSON.
 * Items whose type is NotReceive have the receive button hidden; all others report their icon type
 * and present_id to the supplied callback when clicked.
 */
using System;
using VELBEVEX;
using static NwDataPresentList.OutParameter;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PresentListItem : MonoBehaviour
{
    [SerializeField]
    private Text titleText = null;
    [SerializeField]
    private Text detailText = null;
    [SerializeField]
    private Text timeStampText = null;
    [SerializeField]
    private Icon.IconBoard iconBase = null;
    [SerializeField]
    private GameObject iconPos = null;
    [SerializeField]
    private Button receiveButton = null;

    private Icon.IconType presentItemType;
    private int presentId;

    public void InitItem(Present present, Action<Icon.IconType, int> recieveAct)
    {
        titleText.text = present.title;
        
        // DateTime.Parse uses the current culture and throws FormatException when create_at cannot
        // be parsed.
        DateTime date = DateTime.Parse(present.create_at);
        // Shown as year/month/day and a 24-hour time.
        timeStampText.text = string.Format(TextManager.Get(TextType.Present.LimitDay), date.ToString("yyyy/MM/dd HH:mm"));
        detailText.text = present.present_name;

        var item = Instantiate(iconBase);
        item.SetData(present.item_type, present.item_id, present.item_count, present.option_json);
        item.transform.SetParent(iconPos.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;

        // Stored here so the click handler reports the values captured at init.
        presentItemType = (Icon.IconType)present.item_type;
        presentId = present.present_id;

        if (presentItemType != Icon.IconType.NotReceive)
        {
            OnReceiveButton(recieveAct);
        }
        else
        {
            receiveButton.gameObject.SetActive(false);
        }
    }

    private void OnReceiveButton(Action<Icon.IconType, int> recieveAct)
    {
        // The handler passes the stored type and id; the subscription ends when this object is
        // destroyed.
        receiveButton.OnClickAsObservable().TakeUntilDestroy(gameObject).Subscribe((_) =>
        {
            recieveAct(presentItemType, presentId);
        }).AddTo(this.gameObject);
    }
}
