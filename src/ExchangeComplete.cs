/*
 * Fills the exchange completion view. It shows the completion text with the item name, the new
 * possession count where one applies, and an icon for the received item.
 */
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class ExchangeComplete : MonoBehaviour
{
	[SerializeField]
	Transform iconParent;

	[SerializeField]
	UnityEngine.UI.Text numText;

	[SerializeField]
	UnityEngine.UI.Text completeText;

	[SerializeField]
	IconBoard iconPrefab;

	[SerializeField]
	IconDetailBoard iconDetailPrefab;

	public void Init(int iconId, string id, int haveNum, string name)
	{
		completeText.text = string.Format(VELBEVEX.TextManager.Get(
				VELBEVEX.TextType.ExchangeShop.CompleteExchangeText)
			, name);

		// Dress points show no possession count.
		if (iconId == (int)IconType.DressPoint)
        {
			numText.gameObject.SetActive(false);
        }
		else
        {
			numText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.ExchangeShop.UpdatePossessionCount)
				, haveNum);
		}

		var icon = Instantiate(iconPrefab);
		icon.transform.SetParent(iconParent);
		icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        icon.SetData(iconId, id, 1);
		icon.HideCount();
	}
}
