/*
 * Fills a popup describing one live target reward. Each public overload formats the condition for
 * its target kind (score, combo, clear count or all targets completed) and sets the item name and
 * grade sprite. It then hands the item type, id and count to the private helper, which builds the
 * reward icon and copies the icon's count text into the value label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetDetail : MonoBehaviour
{
    [SerializeField]
    Image grade;
    [SerializeField]
    Icon.IconBoard iconBoardBase;
    [SerializeField]
    Transform iconTarget;
    [SerializeField]
    Text condition;
    [SerializeField]
    Text itemName;
    [SerializeField]
    Text itemValue;

    /// <summary>
    /// Holds only the most recently created icon; repeated SetData calls add further icons under
    /// iconTarget.
    /// </summary>
    Icon.IconBoard icon;

    public void SetData(NwDataLiveTargetList.OutParameter.ScoreTarget data, Sprite gradeSprite)
    {
        condition.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetScoreConditionFormat), data.score);
        itemName.text = data.item_name;
        SetData(data.item_type, data.item_id, data.item_count);
        grade.sprite = gradeSprite;
    }

    public void SetData(NwDataLiveTargetList.OutParameter.ComboTarget data, Sprite gradeSprite)
    {
        condition.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetComboConditionFormat), data.combo);
        itemName.text = data.item_name;
        SetData(data.item_type, data.item_id, data.item_count);
        grade.sprite = gradeSprite;
    }

    public void SetData(NwDataLiveTargetList.OutParameter.ClearTarget data, Sprite gradeSprite)
    {
        condition.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetClearConditionFormat), data.clear_count);
        itemName.text = data.item_name;
        SetData(data.item_type, data.item_id, data.item_count);
        grade.sprite = gradeSprite;
    }

    public void SetData(NwDataLiveTargetList.OutParameter.TargetCompletedData data, Sprite gradeSprite)
    {
        condition.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.AllTargetCondition);
        itemName.text = data.item_name;
        SetData(data.item_type, data.item_id, data.item_count);
        grade.sprite = gradeSprite;
    }

    void SetData(int itemType, string itemId, int itemCount)
    {
        icon = Instantiate(iconBoardBase);
        icon.transform.SetParent(iconTarget);
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one;
        icon.SetData(itemType, itemId, itemCount);
        // The value text comes from the icon, so it is read after the icon's SetData.
        itemValue.text = icon.GetCountText();
    }
}
