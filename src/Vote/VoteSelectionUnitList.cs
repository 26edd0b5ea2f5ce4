/*
 * Builds the popup listing excluded combinations. Each AddItem call clones the listItem prefab
 * under root and fills it with character ids and a reason, while SetActiveZeroTextObj shows the
 * empty message instead. VoteObj creates one instance each time the popup opens and reads
 * TitleSprite for the window title.
 */
using UnityEngine;

namespace Vote
{
    //=================================================================
    /// <summary>
    /// 選考外表示用ポップアップ管理用スクリプト
    /// </summary>
    //=================================================================
    public class VoteSelectionUnitList : MonoBehaviour
    {
        [SerializeField] VoteSelectionUnitListItem listItem = null;     //セルビューリスト格納用
        [SerializeField] GameObject root = null;                        //セルビューリスト格納用

        [SerializeField] GameObject zeroTextObject = null;              //投票０件時
        [SerializeField] Sprite titleSprite = null;                     //タイトル
        public Sprite TitleSprite { get { return titleSprite; } }

        /// <summary>
        /// 一覧への取得データを入れる
        /// </summary>
        /// <param name="charaIdArray"></param>
        /// <param name="reasonStr"></param>
        public void AddItem(int[] charaIdArray,string reasonStr)
        {
            // Adds one row per call; rows are never removed here, so each instance is filled once.
            VoteSelectionUnitListItem item = CreateItem();
            item.SetData(charaIdArray, reasonStr);
        }

        /// <summary>
        /// 表示項目の生成
        /// </summary>
        /// <returns></returns>
        VoteSelectionUnitListItem CreateItem()
        {
            VoteSelectionUnitListItem instance = Instantiate(listItem);

            // SetParent keeps the world position by default, so local position and scale are reset
            // afterwards to place the row at the parent origin at unit scale.
            instance.gameObject.transform.SetParent(root.transform);
            instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            instance.gameObject.transform.localScale = new Vector3(1, 1, 1);

            return instance;
        }

        /// <summary>
        /// 項目無しメッセージ
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveZeroTextObj(bool isActive)
        {
            // Only toggles visibility; the message text itself is set up in the scene.
            zeroTextObject.SetActive(isActive);
        }
    }
}
