/*
 * One row of the excluded list, showing a character combination beside its reason text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vote
{
    //=================================================================
    /// <summary>
    /// 選考外一覧用のセルビュー項目
    /// </summary>
    //=================================================================
    public class VoteSelectionUnitListItem : MonoBehaviour
    {
        //備考欄の文字数を規定するとかしないとデザインが崩れます
        [SerializeField] VoteCombinationObject combObj = null;
        [SerializeField] Text reasonText = null;

        /// <summary>
        /// 各種項目をセット
        /// </summary>
        /// <param name="charaIdArray"></param>
        /// <param name="reasonStr"></param>
        public void SetData(int[] charaIdArray, string reasonStr)
        {
            // Passes the ids to the combination view and replaces the reason text on every call.
            combObj.SetCombData(charaIdArray);
            reasonText.text = reasonStr;
        }
    }
}
