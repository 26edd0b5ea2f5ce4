/*
 * Fills one purchase slot per entry of the item list with the item count sprite, the price string
 * looked up by product id, and a click handler that passes the slot's index to the caller's
 * callback.
 */
using Purchase;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LiveItemPurchase : MonoBehaviour
{
	[SerializeField]
	private Button[] buttons;

	[SerializeField]
	private NumberSpriteController[] itemCounts;

	[SerializeField]
	private Text[] purchaseCountTexts;

	public void InitData(NwDataPurchaseItemList.OutParameter data, System.Action<int> completedEvent)
	{
		// Buttons, count sprites and price texts are indexed by item position, so each array needs
		// at least as many entries as item_list.
		for (int i = 0; i < data.item_list.Length; i++)
		{
			// A per-iteration copy, so each handler reports its own slot index.
			int i1 = i;
			NwDataPurchaseItemList.OutParameter.Item item = data.item_list[i];
			itemCounts[i].SetSprite(item.item_count);
			string priceString = SingletonMonoBehaviour<PurchaseManager>.Instance.GetPriceString(item.product_id);
			purchaseCountTexts[i].text = priceString;
			buttons[i].OnClickAsObservable().Subscribe((UniRx.Unit x) => { completedEvent(i1); }).AddTo(base.gameObject);
		}
	}
}
