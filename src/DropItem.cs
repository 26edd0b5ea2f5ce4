/*
 * One entry in a drop item list. Init shows the base image, puts a fresh icon under iconParent,
 * grays the icon when the item was not dropped, and passes this entry to the click callback, so
 * the caller can read ItemName.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class DropItem : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Image baseImage;

    [SerializeField]
    UnityEngine.Transform iconParent;

    [SerializeField]
    IconBoard iconBoard;

    [SerializeField]
    UnityEngine.UI.Button detailButton;

    string itemName = string.Empty;

    public string ItemName
    {
        get
        {
            return this.itemName;
        }
    }

    public void Init(string name, string id, int type, bool isDrop, System.Action<DropItem> clickEvent)
    {
        this.baseImage.gameObject.SetActive(true);
        this.detailButton.interactable = true;
        this.itemName = name;
        var icon = Instantiate(iconBoard);
        icon.transform.SetParent(iconParent);
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one;
        icon.SetData(type, id, 1);
        icon.HideCount();
        // isDrop false shows the item as not obtained.
        if (!isDrop)
        {
            icon.SetGrayScale();
        }
        detailButton
            .OnClickAsObservable()
            .Subscribe(_ => {
                clickEvent(this);
            })
            .AddTo(this.gameObject);
    }
}
