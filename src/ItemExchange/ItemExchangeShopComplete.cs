/*
 * Fills an exchange-complete view with the completion message naming the item, the updated
 * possession count (hidden when iconId is 4), and a newly created icon under iconParent.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using Icon;

namespace ItemExchange
{
    public class ItemExchangeShopComplete : MonoBehaviour
    {
        #region Var

        [SerializeField]
        private Transform iconParent;
        [SerializeField]
        private Text numText;
        [SerializeField]
        private Text completeText;

        [SerializeField]
        private IconBoard iconPrefab;
        [SerializeField]
        private IconDetailBoard iconDetailPrefab;
        #endregion

        #region Method 
        /// <summary>
        /// 表示させるアイコンの情報を表示
        /// </summary>
        /// <param name="iconId">表示させるアイコンの種類IDを入れる</param>
        /// <param name="id">表示に必要なIDを入れる</param>
        /// <param name="haveNum">ユーザーが持っている数</param>
        /// <param name="name">所持しているアイコンの名前</param>
        public void Init(int iconId, string id, int haveNum, string name)
        {
            this.completeText.text = string.Format(TextManager.Get(TextType.ExchangeShop.CompleteExchangeText), name);
            if (iconId != 4)
            {
                this.numText.text = string.Format(TextManager.Get(TextType.ExchangeShop.UpdatePossessionCount), haveNum);
            }
            else
            {
                this.numText.gameObject.SetActive(false);
            }

            var instance = GameObject.Instantiate(this.iconPrefab);
            instance.transform.SetParent(this.iconParent);
            // SetParent keeps the world transform by default, so local scale and position are
            // reset to place the icon at the parent's origin at unit scale.
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            // The icon is set with a count of 1, and its count display is then hidden.
            instance.SetData(iconId, id, 1);
            instance.HideCount();
        }
        #endregion
    }
}
