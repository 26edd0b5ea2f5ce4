/*
 * Shows the top three vote results. VoteObj calls SetRankData once per rank, and each call fills
 * the combination view and the formatted vote count in the matching slot of rankObjectArray.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vote
{
    //=================================================================
    /// <summary>
    /// 投票結果表用ポップアップ
    /// </summary>
    //=================================================================
    public class VoteResultPopup : MonoBehaviour
    {
        [SerializeField] RankObjectData[] rankObjectArray = null;       //各順位用データ
        [SerializeField] Sprite titleSprite = null;                     //タイトル
        public Sprite TitleSprite { get { return titleSprite; } }

        /// <summary>
        /// 各順位情報(組み合わせ、票数)セット
        /// </summary>
        public void SetRankData(int rank, int[] charaIdArray, int votePoint)
        {
            // A null or empty id list, or a rank above 3, leaves the slot untouched.
            if(charaIdArray == null)
            {
                return;
            }
            else if(charaIdArray.Length == 0)
            {
                return;
            }
            else if(rank > 3)
            {
                return;
            }

            // Rank 1 maps to index 0. "N0" adds group separators and no decimals, so 12345 shows
            // as 12,345 under a culture that uses commas.
            rankObjectArray[rank-1].combObj.SetCombData(charaIdArray);
            rankObjectArray[rank-1].votePointText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Vote.Value), votePoint.ToString("N0"));

            return;
        }

        /// <summary>
        /// 各順位のUI
        /// </summary>
        [System.Serializable]
        public struct RankObjectData
        {
            public VoteCombinationObject combObj;
            public Text votePointText;
        }
    }
}
