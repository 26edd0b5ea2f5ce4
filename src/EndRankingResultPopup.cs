/*
 * Fills a ranking result popup with localized text. It shows either the numeric rank or a rank-out
 * message, plus the total event points.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndRankingResultPopup : MonoBehaviour 
{
	#region SerializeFields
	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text totalPtText;
	#endregion

	#region PublicMethods
	public void Init(int rank, string rankStr, int eventPt)
	{
        // Only a null or empty rankStr shows the numeric rank. Any other value selects the
        // rank-out text, and the content of rankStr itself is never displayed.
        if(string.IsNullOrEmpty(rankStr))
            rankText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.EndEventRankIn), rank);
        else
            rankText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.RankOut), new object[0]);

		totalPtText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.TotalEventPoint), eventPt);
	}
	#endregion
}
