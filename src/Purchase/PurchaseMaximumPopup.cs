/*
 * Fills the daily purchase limit popup. It derives the amount already used from the user's age
 * rank and the remaining count passed in, shows both, lists the Under20 and Under16 caps and sets
 * the window title.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Purchase
{
    public class PurchaseMaximumPopup : MonoBehaviour
    {
        [SerializeField]
        private Text totalAmountText;
        [SerializeField]
        private Text under20LimitText;
        [SerializeField]
        private Text under16LimitText;
        [SerializeField]
        private Sprite titleSprite;

        public void Init(PopupWindow window, int limitCount)
        {
            // Only Under20 and Under16 get a derived amount; every other rank shows 0. For
            // example, Under16 with 1200 remaining gives 5000 - 1200 = 3800.
            int nAmount = 0;
            switch (SingletonClass<GameData>.Instance.UserData.ProductRank)
            {
                case ProductRank.Under20:
                    nAmount = PurchaseManager.Under20Limit - limitCount;
                    break;
                case ProductRank.Under16:
                    nAmount = PurchaseManager.Under16Limit - limitCount;
                    break;
            }
            //本日の購入合計金額
            this.totalAmountText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Purchase.OverAmount), nAmount, limitCount);
            //20歳未満の購入限度額
            this.under20LimitText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Purchase.LimitFormat), PurchaseManager.Under20Limit);
            //16歳未満の購入限度額
            this.under16LimitText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Purchase.LimitFormat), PurchaseManager.Under16Limit);
            window.SetTitleSprite(this.titleSprite);
        }
    }
}
