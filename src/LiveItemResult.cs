/*
 * Shows the result of using an item: stamina before and after, the gain, and the item count before
 * and after use.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

public class LiveItemResult : MonoBehaviour
{
	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text beforeItemCount;

	[SerializeField]
	private Text afterItemCount;

	[SerializeField]
	private Text beforeStamina;

	[SerializeField]
	private Text afterStamina;

	[SerializeField]
	private Text plusStamina;

	public void SetData(NwDataLiveUseItem.OutParameter data, LiveItemListBoard itemBoard)
	{
		// The gain is after minus before; for example, 40 before and 70 after gives 30, which is
		// used in both the title and the plus text.
		int num = data.user_data.after_stamina - data.user_data.before_stamina;
		titleText.text = string.Format(TextManager.Get(VELBEVEX.TextType.LiveSelect.ItemResultTitleFormat), itemBoard.ItemData.item_name, num);
		beforeStamina.text = data.user_data.before_stamina.ToString();
		afterStamina.text = data.user_data.after_stamina.ToString();
		plusStamina.text = string.Format(TextManager.Get(VELBEVEX.TextType.LiveSelect.StaminaPlusFormat), num);
		beforeItemCount.text = itemBoard.ItemCountText;
		// This lowers the board's own count by one between the two text reads, so every call to
		// SetData takes one more from the board.
		itemBoard.ItemCount--;
		afterItemCount.text = itemBoard.ItemCountText;
	}
}
