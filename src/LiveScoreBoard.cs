/*
 * Draws score progress: Init places the rank labels along the gauge in proportion to the rank
 * thresholds, and UpdateScore counts the thresholds passed, swaps the gauge sprite and sets the
 * fill ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveScoreBoard : MonoBehaviour
{
    [SerializeField]
    private Image scoreGauge = null;
    [SerializeField]
    private Image[] rankLabels = null;
    [SerializeField]
    private Sprite[] rankSprites = null;

    [SerializeField]
    private NumberSprites scoreBoard = null;

    [SerializeField]
    private Transform gaugeEffect = null;

    private int maxScoreRank;
    private int curRank;
    private float maxWidth;

    public void Init()
    {
        // In viewer mode maxScoreRank stays 0. UpdateScore then returns at once, and even the
        // number display is not updated.
        if (LiveMain.IsViewerMode)
        {
            return;
        }

        // The last threshold counts as a full gauge, and the last label's x gives the gauge width.
        // rankLabels needs at least as many entries as RankScores.
        maxScoreRank = LivePlayData.RankScores[LivePlayData.RankScores.Length - 1];
        maxWidth = rankLabels[rankLabels.Length - 1].transform.localPosition.x;

        for (int i = 0; i < LivePlayData.RankScores.Length; i++)
        {
            Vector3 pos = rankLabels[i].transform.localPosition;
            // Example: thresholds 1000, 3000 and 5000 with maxWidth 500 put the labels at x 100,
            // 300 and 500.
            pos.x = (LivePlayData.RankScores[i] / (float)maxScoreRank) * maxWidth;
            rankLabels[i].transform.localPosition = pos;
        }
    }

    public void UpdateScore(int score)
    {
        if (maxScoreRank == 0)
        {
            return;
        }

        // Once curRank is 4, the rank and gauge stop changing and only the number keeps updating.
        if(curRank != 4)
        { 
            // rank counts the leading thresholds strictly below the score and stops at the first
            // that is not, so the thresholds must be in ascending order. With 1000, 3000 and 5000,
            // a score of 3500 gives 2, while exactly 3000 gives 1.
            int rank = 0;
            foreach (int value in LivePlayData.RankScores)
            {
                if (value < score)
                {
                    rank++;
                }
                else
                {
                    break;
                }
            }

            if(curRank != rank)
            {
                this.curRank = rank;
                scoreGauge.sprite = rankSprites[curRank];
            }

            // The rate is capped at 1 above the top threshold. For example, 2500 of 5000 fills
            // half the gauge and moves the effect to x 250 when the width is 500.
            float rate = Mathf.Min(1f, score / (float)maxScoreRank);
            scoreGauge.fillAmount = rate;
            gaugeEffect.localPosition = new Vector3(maxWidth * rate, 0, 0);
        }

        scoreBoard.SetScore(score);
    }
}
