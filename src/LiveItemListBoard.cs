/*
 * One row in a live item list. SetData stores the item, builds its icon from iconBoardBase under
 * iconTarget with the icon's own count hidden, fills the name, first description line and held
 * count, and makes the use button call useEvent with this row. ItemData, ItemCountText and
 * IconBoard are read back by LiveItemConfirm when the item is about to be used.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;

public class LiveItemListBoard : MonoBehaviour
{
    [SerializeField]
    private Button useButton;

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text possessionText;

    [SerializeField]
    private Icon.IconBoard iconBoardBase;

    [SerializeField]
    private Transform iconTarget;

    public NwDataLiveItemList.OutParameter.Item ItemData { get; private set; }

    public int ItemCount { get; set; }

    /// <summary>
    /// Formatted from ItemCount on each read, so it reflects later changes to ItemCount;
    /// possessionText, by contrast, is written only in SetData.
    /// </summary>
    public string ItemCountText
    {
        get
        {
            return string.Format(TextManager.Get(TextType.Common.ItemCount), this.ItemCount);
        }
    }

    public Icon.IconBoard IconBoard { get; private set; }

    public void SetData(NwDataLiveItemList.OutParameter.Item itemData, System.Action<LiveItemListBoard> useEvent)
    {
        this.ItemData = itemData;
        this.IconBoard = Instantiate(iconBoardBase);
        this.IconBoard.transform.SetParent(this.iconTarget);
        this.IconBoard.transform.localPosition = Vector3.zero;
        this.IconBoard.transform.localScale = Vector3.one;
        this.IconBoard.SetDataType(Icon.IconType.Item, itemData.item_id, itemData.item_count);
        this.IconBoard.HideCount();

        this.ItemCount = itemData.item_count;

        this.nameText.text = itemData.item_name;
        this.descriptionText.text = itemData.description.Split('\n')[0];
        this.possessionText.text = string.Format(TextManager.Get(TextType.LiveSelect.ItemCountFormat), this.ItemCountText);

        this.useButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                useEvent(this);
            }).AddTo(this.gameObject);
    }
}
