/*
 * Creates one GachaHistoryItem per history entry and parents it to the content container without
 * keeping world position.
 */
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class GachaHistoryList : MonoBehaviour
{
    [SerializeField] private GachaHistoryItem baseItem;
    [SerializeField] private Transform targetContent;

	public void Init(NwDataGachaHistory.OutParameter historyData)
	{
		foreach(var data in historyData.gacha_history_list)
		{
			var action = Instantiate(baseItem);
			action.SetData(data);
			action.transform.SetParent(targetContent, false);
		}
	}
}
