/*
 * Fills one scenario reward entry: it creates an icon board under iconTarget for the given item,
 * then shows the current story's title, a chapter label formatted with the story id, and the item
 * name.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
	public class ScenarioRewardItem : MonoBehaviour
	{
		[SerializeField]
		private Text storyText;
		[SerializeField]
		private Text chapterText;
		[SerializeField]
		private Text itemNameText;
		[SerializeField]
		private Text messageText;
		[SerializeField]
		private Icon.IconBoard iconBoard;
		[SerializeField]
		private Transform iconTarget;

		public void SetData(string itemName, int itemType, string itemId, int itemCount)
		{
			var board = Instantiate(iconBoard);
			// SetParent keeps the world position by default, so the local position and scale are
			// reset afterwards to place the icon exactly at the target.
			board.transform.SetParent(iconTarget);
			board.transform.localPosition = Vector3.zero;
			board.transform.localScale = Vector3.one;
			board.SetData(itemType, itemId, itemCount, null);

			storyText.text = Scenario.PlayData.StoryTitle;
			chapterText.text = string.Format(TextManager.Get(TextType.ScenarioList.BoardTitleFormat), Scenario.PlayData.StoryId);

			itemNameText.text = itemName;
		}
	}
}
