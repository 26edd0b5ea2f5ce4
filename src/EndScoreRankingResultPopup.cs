/*
 * Shows a score ranking result. It picks a title sprite by level and writes the score rank and
 * best score into localized texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScoreRankingResultPopup : MonoBehaviour
{
	#region SerializeFields
	[SerializeField]
	private Image titleImage;
	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Sprite[] titleSprites;
	#endregion

	#region PublicMethods
	public void Init(int level, int rank, int score)
	{
		// The level is offset from Live.LevelType.Normal, so Normal maps to titleSprites[0]. A
		// level below Normal or past the array's end throws.
		var index = level - (int)Live.LevelType.Normal;
		titleImage.sprite = titleSprites[index];
        rankText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.ScoreRank), rank);
		scoreText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.BestScore), score);
	}
	#endregion
}
