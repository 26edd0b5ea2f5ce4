/*
 * Shows a confirmation view for using a stamina item picked from a LiveItemListBoard: the name,
 * the first description line, the held count, and stamina before and after adding the item's
 * effect value. It clones the board's icon under iconTarget, and RefreshBoard destroys that clone,
 * so SetData must have run before RefreshBoard.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;

public class LiveItemConfirm : MonoBehaviour
{
    [SerializeField]
    private Text itemName;

    [SerializeField]
    private Text description;

    [SerializeField]
    private Text itemCount;

    [SerializeField]
    private Text beforeStamina;

    [SerializeField]
    private Text afterStamina;

    [SerializeField]
    private Text plusStamina;

    [SerializeField]
    private Transform iconTarget;

    private Icon.IconBoard iconObj;

    public void SetData(LiveItemListBoard itemBoard)
    {
        this.itemName.text = itemBoard.ItemData.item_name;
        this.description.text = itemBoard.ItemData.description.Split('\n')[0];
        this.itemCount.text = itemBoard.ItemCountText;

        var d = SingletonClass<GameData>.Instance;
        var now = d.UserData.Stamina;
        // Example: stamina 40 and effect_value 50 show 40, 90 and a plus of 50; no cap is applied
        // here.
        var change = now + itemBoard.ItemData.effect_value;
        this.beforeStamina.text = now.ToString();
        this.afterStamina.text = change.ToString();
        this.plusStamina.text = string.Format(TextManager.Get(TextType.LiveSelect.StaminaPlusFormat), change - now);

        this.iconObj = Instantiate(itemBoard.IconBoard);
        this.iconObj.transform.SetParent(iconTarget);
        this.iconObj.transform.localPosition = Vector3.zero;
        this.iconObj.transform.localScale = Vector3.one;
    }

    public void RefreshBoard()
    {
        if (this.iconObj.gameObject != null)
        {
            Destroy(this.iconObj.gameObject);
        }
    }
}
