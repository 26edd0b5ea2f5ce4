/*
 * Fills the purchase-complete popup: the item name with a trailing particle, the owned count and
 * the cap as text, and a fresh icon under iconParent showing the item with its count hidden.
 */
namespace Shop
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ShopBuyCompletePopup : MonoBehaviour
	{
		public Transform iconParent;
		public Text numText;
		public Text maxText;
		public Text completeText;
		public Icon.IconBoard iconPrefab;
		public void Init( int iconId, int index, int haveNum,int maxNum, string name )
		{
			completeText.text = name + "を";
			numText.text = haveNum.ToString();
			maxText.text = maxNum.ToString();
			Icon.IconBoard iconItem = Instantiate(iconPrefab);
			iconItem.transform.SetParent(iconParent);
			iconItem.transform.localScale = Vector3.one;
			iconItem.transform.localPosition = Vector3.zero;
			iconItem.SetData(iconId, index, 1);
			iconItem.HideCount();
		}
	}
}
