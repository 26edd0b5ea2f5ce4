/*
 * Holds the body text and title sprite for the vote rules popup. VoteObj instantiates it, sets its
 * text and reads TitleSprite to title the popup window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vote
{
    //=================================================================
    /// <summary>
    /// 投票合計ポップアップ用スクリプト
    /// </summary>
    //=================================================================
    public class VoteInfoPopup : MonoBehaviour
    {
        [SerializeField] Text text = null;                              //説明文
        [SerializeField] Sprite titleSprite = null;                     //タイトル
        public Sprite TitleSprite { get { return titleSprite; } }

        /// <summary>
        /// 説明文セット
        /// </summary>
        /// <param name="str"></param>
        public void SetText(string str)
        {
            // Overwrites any earlier text with the given string.
            text.text = str;
        }
    }
}
