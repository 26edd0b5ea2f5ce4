/*
 * Drives the exchange-quantity popup. Init stores the shop item, fills the name, point and limit
 * texts, spawns the item icon and wires four buttons that step the count by 1 or 10. Every step
 * goes through AddNum, which clamps the count, refreshes the texts, reports the new count to the
 * caller's callback and re-evaluates which buttons are usable. The count is shown as separate tens
 * and units digits, so it is held at 99 or below.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using Icon;
using VELBEVEX;

namespace ItemExchange
{
    /// <summary>
    /// 決定画面
    /// </summary>
    public class ItemExchangeShopConfirm : MonoBehaviour
    {
        [SerializeField] private Transform iconParent;
        [SerializeField] private IconBoard iconPrefab;
        [SerializeField] private Text nameText;
        [SerializeField] private Text limitNumText;

        [SerializeField] private Button tensMinusButton;
        [SerializeField] private Button tensPlusButton;
        [SerializeField] private Button unitsMinusButton;
        [SerializeField] private Button unitsPlusButton;
        [SerializeField] private Image tensNumBg;

        [SerializeField] private Text possessionCountText;
        [SerializeField] private Text tensText;
        [SerializeField] private Text unitsText;
        [SerializeField] private Text havePointText;
        [SerializeField] private Text totalPointText;

        private NwDataExchangeShopList.OutParameter.ExchangeItem data;

        /// <summary>
        /// Upper bound from the purchase limit alone, capped at 99 so it fits the two displayed
        /// digits; the point balance is applied separately in AddNum and UpdateGrayout.
        /// </summary>
        private int countMax { get { return maxValue <= countLimit ? maxValue : countLimit; } }
        private const int minValue = 1;
        private const int countLimit = 99;
        private int currentNum;
        private int unitPoint;
        private int havePoint;
        private int maxValue;
        /// <summary>
        /// Number of units the current balance can pay for, by integer division, e.g. 250 points at
        /// 30 each gives 8.
        /// </summary>
        private int pointMaxCount;

        public void Init(int id,NwDataExchangeShopList.OutParameter.ExchangeItem itemData, Action<int> count)
        {
            data = itemData;
            InitializeData();
            UpdateGrayout();
            IconBoard icon = Instantiate(iconPrefab);
            icon.transform.SetParent(iconParent);
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero;
            icon.SetData (itemData.item_type.GetHashCode(), itemData.item_id.ToString (), 1);
            icon.HideCount();
            tensMinusButton.OnClickAsObservable().Subscribe(_ => {
                AddNum(-10, count);
                }).AddTo(gameObject);
            tensPlusButton.OnClickAsObservable().Subscribe(_ => {
                AddNum(10, count);
                }).AddTo(gameObject);
            unitsMinusButton.OnClickAsObservable().Subscribe(_ => {
                AddNum(-1, count);
                }).AddTo(gameObject);
            unitsPlusButton.OnClickAsObservable().Subscribe(_ => {
                AddNum(1, count);
                }).AddTo(gameObject);
        }

        private void InitializeData()
        {
            maxValue = data.limit_count;
            unitPoint = data.need_exchange_point;
            // The popup always opens at a count of 1, which matches the limit text set below as
            // limit_count - 1.
            currentNum = 1;
            SetNumText(currentNum, unitPoint);
            nameText.text = data.item_name;
            havePoint = ItemExchangeShop.pointCount;
            havePointText.text = string.Format(TextManager.Get(TextType.ExchangeShop.Value), havePoint);
            possessionCountText.text = data.item_type != (int)IconType.FcPoint ? data.possession_count.ToString () : "-";
            pointMaxCount = havePoint / unitPoint;
            limitNumText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), data.limit_count - 1);
        }

        public void AddNum(int addNum, Action<int> count)
        {
            int preCurrentNum = currentNum;
            // Example: balance 250, 30 points each (pointMaxCount 8), limit 20, count 5, pressing
            // +10: 15 stays within 1..20, but 15 × 30 = 450 exceeds 250, so the count becomes 8.
            int num = preCurrentNum + addNum;
            if (num < minValue) num = minValue;
            if (num > countMax) num = countMax;
            var newTotalPoint = num * unitPoint;
            if ( newTotalPoint > havePoint )
                num = pointMaxCount;
            var point = num * unitPoint;
            // Texts, the callback and button states are only touched when the count actually
            // changes, so presses at a bound do nothing.
            if (num != preCurrentNum)
            {
                currentNum = num;
                SetNumText(currentNum, point);
                count(currentNum);
                UpdateGrayout();
            }
        }

        private void SetNumText(int num, int val)
        {
            var n = num;
            // A count of 37 splits into tens 3 and units 7; the limit text shows how many
            // exchanges remain after this one.
            var tens = n / 10;
            var units = n % 10;
            var limitCount = data.limit_count - num;

            tensText.text = tens.ToString();
            unitsText.text = units.ToString();
            limitNumText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), limitCount);
            totalPointText.text = string.Format(TextManager.Get(TextType.ExchangeShop.Value), val);
        }

        private void UpdateGrayout()
        {
            // valMax is the smaller of the limit cap and the affordable count, e.g. 25. With a
            // count of 21, tens-plus is off because 25/10 and 21/10 are both 2. Tens-minus needs
            // at least 11 so that subtracting 10 stays at 1 or above.
            var valMax = countMax >= pointMaxCount ? pointMaxCount : countMax;
            tensNumBg.color = valMax < 10 ? new Color(0.4f, 0.4f, 0.4f) : new Color(1, 1, 1);
            tensPlusButton.interactable = valMax / 10 == currentNum / 10 ? false : true;
            tensMinusButton.interactable = currentNum >= 11;
            unitsPlusButton.interactable = currentNum == valMax ? false : true;
            unitsMinusButton.interactable = currentNum == 1 ? false : true;
        }
    }
}
