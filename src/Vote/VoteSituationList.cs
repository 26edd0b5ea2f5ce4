/*
 * Builds the vote history popup. AddItem creates one row per past vote under root, showing its
 * combination and count, and SetActiveZeroTextObj shows a message when there is no history.
 * VoteObj fills one instance after the history request succeeds and destroys it when the window
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vote
{
    //=================================================================
    /// <summary>
    /// 投票中表示用ポップアップ管理用スクリプト
    /// </summary>
    //=================================================================
    public class VoteSituationList : MonoBehaviour
    {
        [SerializeField] VoteSituationListItem listItem = null;         //セルビューリスト格納用
        [SerializeField] GameObject root = null;                        //セルビューリスト格納用

        [SerializeField] Text zeroText = null;                          //投票０件時
        [SerializeField] Sprite titleSprite = null;                     //タイトル
        public Sprite TitleSprite { get { return titleSprite; } }

        /// <summary>
        /// 項目表示用に取得データを入れる
        /// </summary>
        /// <param name="charaIdArray"></param>
        /// <param name="votePoint"></param>
        public void AddItem(int[] charaIdArray,int votePoint)
        {
            // Rows accumulate with each call and are not cleared.
            VoteSituationListItem item = CreateListItem();
            item.SetData(charaIdArray, votePoint);
        }

        /// <summary>
        /// 項目生成用
        /// </summary>
        /// <returns></returns>
        VoteSituationListItem CreateListItem()
        {
            VoteSituationListItem instance = Instantiate(listItem);

            // The parent is set with the world position kept, so local position and scale are then
            // reset to zero and one to align the row within the list.
            instance.transform.SetParent(root.transform);
            instance.transform.localPosition = new Vector3(0, 0, 0);
            instance.transform.localScale = new Vector3(1, 1, 1);

            return instance;
        }

        /// <summary>
        /// 0件の場合のメッセージ表示
        /// </summary>
        public void SetActiveZeroTextObj(bool isActive,bool isOpen=true)
        {
            // isOpen picks the message for a vote still open (VoteZero) or for a finished one
            // (VoteZeroFinish); the text is set even when isActive is false.
            if (isOpen)
            {
                zeroText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.Vote.VoteZero);
            }
            else
            {
                zeroText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.Vote.VoteZeroFinish);
            }
            zeroText.gameObject.SetActive(isActive);
        }
    }
}
