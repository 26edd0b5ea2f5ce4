/*
 * Fills a confirmation panel with a formatted item count, the price text passed by the caller, and
 * a new copy of the icon board placed under the icon target with its count hidden.
 */
using VELBEVEX;
using Icon;
using UnityEngine;
using UnityEngine.UI;

public class LiveItemPurchaseConfirm : MonoBehaviour
{
	[SerializeField]
	private Transform iconTarget;

	[SerializeField]
	private Text countText;

	[SerializeField]
	private Text purchaseCountText;

	[SerializeField]
	private IconBoard iconBoard;

	public void Init(int itemId, int count, string purchaseCount)
	{
		countText.text = string.Format(TextManager.Get(VELBEVEX.TextType.LiveSelect.MultiItemCount), count);
		purchaseCountText.text = purchaseCount;
		// This local hides the serialized field, which is used only as the template that is copied
		// here.
		IconBoard iconBoard = Object.Instantiate(this.iconBoard);
		iconBoard.SetData((int)IconType.Item, itemId, count);
		iconBoard.HideCount();
		iconBoard.transform.SetParent(iconTarget);
		iconBoard.transform.localPosition = Vector3.zero;
		iconBoard.transform.localScale = Vector3.one;
	}
}
