/*
 * One row of the vote history, showing a character combination with its vote count filled into the
 * Vote.Value format text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vote
{
    //=================================================================
    /// <summary>
    /// 投票結果一覧用のセルビュー項目
    /// </summary>
    //=================================================================
    public class VoteSituationListItem : MonoBehaviour
    {
        [SerializeField] VoteCombinationObject combObj = null;          //選考外を見てそのままなので流用
        [SerializeField] Text votePointText = null;

        /// <summary>
        /// 各種項目を入れる
        /// </summary>
        /// <param name="charaIdArray"></param>
        /// <param name="votePoint"></param>
        public void SetData(int[] charaIdArray, int votePoint)
        {
            combObj.SetCombData(charaIdArray);
            // The count uses plain ToString, without the group separators that the result popup
            // adds.
            votePointText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Vote.Value),votePoint.ToString());
        }
    }
}
