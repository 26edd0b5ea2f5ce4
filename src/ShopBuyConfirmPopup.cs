/*
 * Lets the player choose a purchase quantity with tens and units buttons. The quantity is kept at
 * least 1, at most limit_count and no more than the fan club points allow. Each change updates the
 * digits, the remaining-limit text and the total cost, plays a sound and reports the new count
 * through the callback. UpdateGrayout then enables or disables the buttons against the lower of
 * the limit and the affordable count.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Globalization;
using VELBEVEX;
using VELBEVEX.Network;

public class ShopBuyConfirmPopup : MonoBehaviour
{
    /// <summary>
    /// Lowest quantity the selector allows; the popup opens at this value.
    /// </summary>
    const int minValue = 1;

    [SerializeField]
    private Transform iconParent;

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private RareRank rarityRank;

    [SerializeField]
    private Text seriesText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Icon.IconBoard iconPrefab;

    [SerializeField]
    private GameObject limitedInfo;

    [SerializeField]
    private Text termText;

    [SerializeField]
    private Text limitNumText;

    [SerializeField]
    private Button tensMinusButton;

    [SerializeField]
    private Button tensPlusButton;

    [SerializeField]
    private Button unitsMinusButton;

    [SerializeField]
    private Button unitsPlusButton;

    [SerializeField]
    private Image tensNumBg;

    [SerializeField]
    private Text possessionCountText;

    [SerializeField]
    private Text tensText;

    [SerializeField]
    private Text unitsText;

    [SerializeField]
    private Text haveFPText;

    [SerializeField]
    private Text totalFPText;

    private int currentNum = 0;

    private int unitFP = 0;

    private int haveFP = 0;

    private int maxValue = 0;

    private int fpMaxCount = 0;

    private NwDataShopList.OutParameter.ShopItem data;

    /// <summary>
    /// Opens at quantity 1 with the cost of one unit; the count callback runs only on later
    /// changes.
    /// </summary>
    public void Init(int id, NwDataShopList.OutParameter.ShopItem itemData, Action<int> count)
    {
        data = itemData;
        maxValue = itemData.limit_count;
        unitFP = itemData.need_fan_club_point;
        currentNum = minValue;
        SetNumText(currentNum, unitFP);
        //ボード説明
        this.nameText.text = itemData.item_name;
        this.seriesText.text = itemData.series_name;
        this.descriptionText.text = itemData.description;
        haveFP = GameData.Instance.UserData.FanClubPoint;
        haveFPText.text = string.Format(TextManager.Get(TextType.Shop.Value), haveFP);
        possessionCountText.text = itemData.possession_count.ToString();
        // Integer division gives how many units the points cover; 250 points at 100 per unit gives
        // 2.
        fpMaxCount = haveFP / unitFP;
        //レアリティの表示
        if (itemData.rare != 0)
        {
            this.rarityRank.SetRarityStars(itemData.rare, false);
        }
        else
        {
            this.rarityRank.gameObject.SetActive(false);
        }
        // Shows the remaining limit for the starting quantity of 1; SetNumText updates it after
        // each change.
        limitNumText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), itemData.limit_count - 1);
        //減らすボタンとか初期化
        UpdateGrayout();
        //期限があるものは期限を表示する
        if (!string.IsNullOrEmpty(itemData.limit_at))
        {
            CultureInfo provider = new CultureInfo("ja-JP");
            // limit_at is parsed with Japanese culture rules as local time, and only year, month
            // and day are shown, padded to two digits.
            DateTime dt = DateTime.Parse(itemData.limit_at, provider, DateTimeStyles.AssumeLocal);
            termText.text = string.Format(TextManager.Get(TextType.Shop.LimitPeriod), dt.Year.ToString("D2"), dt.Month.ToString("D2"), dt.Day.ToString("D2"));
        }

        var icon = Instantiate(iconPrefab);
        icon.transform.SetParent(iconParent);
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        icon.SetData(itemData.item_type.GetHashCode(), itemData.item_id.ToString(), 1);
        icon.HideCount();

        // Subscriptions last as long as the popup object, and each Init call adds another handler
        // to every button.
        tensMinusButton.OnClickAsObservable().Subscribe(_ =>
        {
            //numを10減らす
            AddNum(-10, count);
        }).AddTo(gameObject);

        tensPlusButton.OnClickAsObservable().Subscribe(_ =>
        {
            //numを10足す
            AddNum(10, count);
        }).AddTo(gameObject);

        unitsMinusButton.OnClickAsObservable().Subscribe(_ =>
        {
            //numを１減らす
            AddNum(-1, count);
        }).AddTo(gameObject);

        unitsPlusButton.OnClickAsObservable().Subscribe(_ =>
        {
            //numを１足す
            AddNum(1, count);
        }).AddTo(gameObject);
    }

    public void AddNum(int addNum, Action<int> count)
    {
        // Clamps in order: first to the range 1 through limit, then to the affordable count. For
        // example, 5 + 10 = 15 with a limit of 12 gives 12; at 100 points each with 900 owned,
        // 1200 exceeds 900, so the result is 9 at a cost of 900.
        int workingNum = currentNum + addNum;
        //設定できる範囲以下にはならない
        if (workingNum < minValue)
            workingNum = minValue;
        //購入できる範囲以上にはならない
        if (workingNum > maxValue)
            workingNum = maxValue;
        //持っているFPを超過した場合は購入できる最大数にする
        var totalJudge = workingNum * unitFP;
        if (totalJudge > haveFP)
        {
            workingNum = fpMaxCount;
        }
        var totalFp = workingNum * unitFP;
        //変更があったときのみ
        if (workingNum != currentNum)
        {
            currentNum = workingNum;
            //数量変更のSE
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_option_01);
            SetNumText(currentNum, totalFp);
            count(currentNum);
            UpdateGrayout();
        }
    }

    /// <summary>
    /// Splits num into digits and shows the remaining limit and total cost; 37 shows tens 3, units
    /// 7 and limit_count minus 37 remaining.
    /// </summary>
    private void SetNumText(int num, int val)
    {
        int workingTensNum = num;
        int tensNum = workingTensNum / 10;
        int unitsNum = workingTensNum % 10;
        var limit = data.limit_count - num;
        tensText.text = tensNum.ToString();
        unitsText.text = unitsNum.ToString();
        limitNumText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), limit);
        totalFPText.text = string.Format(TextManager.Get(TextType.Shop.Value), val);
    }

    private void UpdateGrayout()
    {
        // bottleneck is the lower of the purchase limit and the affordable count.
        int bottleneck = maxValue >= fpMaxCount ? fpMaxCount : maxValue;
        if (bottleneck < 10)
        {
            // The tens digit background is dimmed when fewer than 10 units can be chosen.
            tensNumBg.color = new Color(0.4f, 0.4f, 0.4f, 1);
        }
        else
        {
            tensNumBg.color = new Color(1, 1, 1, 1);
        }

        // With a bottleneck of 25, tens plus stays enabled at 17 (tens 1 against 2) and is
        // disabled at 23. Tens minus needs 11 or more, so a step down stays at 1 or above.
        tensPlusButton.interactable = (bottleneck / 10 != currentNum / 10);
        tensMinusButton.interactable = (currentNum >= 11);
        unitsPlusButton.interactable = (currentNum != bottleneck);
        unitsMinusButton.interactable = (currentNum != minValue);
    }
}
