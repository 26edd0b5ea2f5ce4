/*
 * Shows one target reward. It instantiates an icon under iconTarget from the reward's type, id and
 * count, then writes the reward name and the icon's count text.
 */
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class TargetRewardItem : MonoBehaviour
{
	#region SerializeFields
	[SerializeField]
	private IconBoard iconBase;
	[SerializeField]
	private Transform iconTarget;
	[SerializeField]
	private Text itemName;
	[SerializeField]
	private Text itemNum;
	#endregion

	#region PublicMethods

	public void SetData(NwDataLiveResult.OutParameter.ResultData.TargetReward item)
	{
		var icon = Instantiate(iconBase);
		icon.transform.SetParent(iconTarget);
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		icon.SetData(item.item_type, item.item_id, item.item_count, null);

		itemName.text = item.item_name;
		// The count label reuses the icon's formatted count text rather than item_count directly,
		// so both show the same string.
		itemNum.text = icon.GetCountText();
	}
	#endregion
}
