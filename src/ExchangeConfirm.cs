using Icon;
using VELBEVEX;
using System;
using System.Globalization;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 交換枚数指定ダイアログ（GU3-92）
/// </summary>
public class ExchangeConfirm : MonoBehaviour {
    /// <summary>
    /// ハイフン
    /// </summary>
    private const string Hyphen = "-";

    /// <summary>
    /// 数値[10]
    /// </summary>
    private const int Ten = 10;

    /// <summary>
    /// 数値[-10]
    /// </summary>
    private const int MinusTen = -10;

    /// <summary>
    /// 数値[1]
    /// </summary>
    private const int One = 1;

    /// <summary>
    /// 数値[-1]
    /// </summary>
    private const int MinusOne = -1;

    /// <summary>
    /// 上に移動する個数
    /// </summary>
    private const int MoveUpNum = 10;

    /// <summary>
    /// 最小の数値
    /// </summary>
    private const int MinLimit = 1;

    /// <summary>
    /// 最大の数値
    /// </summary>
    private const int MaxLimit = 99;

    /// <summary>
    /// アイコンの親
    /// </summary>
    [SerializeField]
    private Transform iconParent;

    /// <summary>
    /// アイコンボードのプレハブ
    /// </summary>
    [SerializeField]
    private IconBoard iconPrefab;

    /// <summary>
    /// アイテム名
    /// </summary>
    [SerializeField]
    private Text nameText;

    /// <summary>
    /// 交換枚数制限テキスト
    /// </summary>
    [SerializeField]
    private Text limitNumText;

    /// <summary>
    /// 十の位を減らすボタン
    /// </summary>
    [SerializeField]
    private Button tensMinusButton;

    /// <summary>
    /// 十の位を増やすボタン
    /// </summary>
    [SerializeField]
    private Button tensPlusButton;

    /// <summary>
    /// 一の位を減らすボタン
    /// </summary>
    [SerializeField]
    private Button unitsMinusButton;

    /// <summary>
    /// 一の位を増やすボタン
    /// </summary>
    [SerializeField]
    private Button unitsPlusButton;

    /// <summary>
    /// 十の位背景
    /// </summary>
    [SerializeField]
    private Image tensNumBg;

    /// <summary>
    /// 所持数テキスト
    /// </summary>
    [SerializeField]
    private Text possessionCountText;

    /// <summary>
    /// 十の位テキスト
    /// </summary>
    [SerializeField]
    private Text tensText;

    /// <summary>
    /// 一の位テキスト
    /// </summary>
    [SerializeField]
    private Text unitsText;

    /// <summary>
    /// 保持ポイントテキスト
    /// </summary>
    [SerializeField]
    private Text havePointText;

    /// <summary>
    /// 合計ポイントテキスト
    /// </summary>
    [SerializeField]
    private Text totalPointText;

    /// <summary>
    /// 期限テキスト
    /// </summary>
    [SerializeField]
    private Text termText;

    /// <summary>
    /// 必要ポイント
    /// </summary>
    private int unitPoint;

    /// <summary>
    /// 保持ポイント
    /// </summary>
    private int havePoint;

    /// <summary>
    /// 交換可能制限値
    /// </summary>
    private int limitCount;

    /// <summary>
    /// ポイント最大値
    /// </summary>
    private int pointMaxCount;

    /// <summary>
    /// 交換枚数決定イベント
    /// </summary>
    private Action<int> countEvent;

    /// <summary>
    /// 選択中数値
    /// </summary>
    private int currentNum = One;

    /// <summary>
    /// グレーアウト色
    /// </summary>
    private Color grayColor = new Color(0.4f, 0.4f, 0.4f, 1);

    /// <summary>
    /// 白色
    /// </summary>
    private Color whiteColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 交換枚数の上限値
    /// </summary>
    private int countMax {
        get {
            // Caps the count at 99 so it always fits the two digit wheels; e.g. limit_count 150
            // gives 99, limit_count 30 gives 30.
            return limitCount <= MaxLimit ? limitCount : MaxLimit;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="havePoint">所持ポイント</param>
    /// <param name="itemData">景品情報</param>
    public void Init(int havePoint, NwDataDressRewardInfo.OutParameter.RewardItem itemData, Action<int> count) {
        this.countEvent = count;

        // 種類値取得
        this.limitCount = itemData.limit_count;

        // 単価ポイント取得
        this.unitPoint = itemData.need_dress_point;

        // 文字初期化　その際にgrayout処理が実行される
        currentNum = One;
        // The total shown at start is one unit's price, since the count starts at 1.
        SetNumText(currentNum, this.unitPoint);

        // 名称表示
        nameText.text = itemData.item_name;
        this.havePoint = havePoint;
        havePointText.text = string.Format(TextManager.Get(TextType.Dress.ExchangeValue), this.havePoint);

        // Item type 4 shows a hyphen instead of a held count.
        possessionCountText.text = (itemData.item_type != (int)IconType.FcPoint) ? itemData.have_count.ToString() : Hyphen;

        // ポイントでの上限を計算
        pointMaxCount = havePoint / this.unitPoint;

        // 交換制限値
        limitNumText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), limitCount - 1);

        // 交換期限
        if (!string.IsNullOrEmpty(itemData.limit_at)) {
            CultureInfo provider = new CultureInfo("ja-JP");

            // Parsed with ja-JP rules, and a string with no offset is taken as device local time.
            DateTime dateTime = DateTime.Parse(itemData.limit_at, provider, DateTimeStyles.AssumeLocal);

            termText.text = String.Format(TextManager.Get(TextType.Shop.LimitPeriod), dateTime.Year.ToString("D2"), dateTime.Month.ToString("D2"), dateTime.Day.ToString("D2"));
            termText.gameObject.SetActive(true);
        }

        // アイコン
        InitCommon(itemData.item_type, itemData.item_id);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="itemType">提供アイテム種類</param>
    /// <param name="itemId">提供アイテムID</param>
    private void InitCommon(int itemType, string itemId) {
        // Runs after Init has set the limits, so the buttons start greyed or live for the first
        // value.
        UpdateGrayout();

        // アイコン作成
        var icon = Instantiate(iconPrefab);
        icon.transform.SetParent(iconParent);
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        icon.SetData(itemType, itemId, One, null);
        icon.HideCount();

        // 減らすボタン（10の桁）
        tensMinusButton.OnClickAsObservable()
            .Subscribe(_ => AddNum(MinusTen));

        // 増やすボタン（10の桁）
        tensPlusButton.OnClickAsObservable()
            .Subscribe(_ => AddNum(Ten));

        // 減らすボタン（1の桁）
        unitsMinusButton.OnClickAsObservable()
            .Subscribe(_ => AddNum(MinusOne));

        // 増やすボタン（1の桁）
        unitsPlusButton.OnClickAsObservable()
            .Subscribe(_ => AddNum(One));
    }

    /// <summary>
    /// 値を増減する
    /// </summary>
    /// <param name="addNum">増減量（整数）</param>
    public void AddNum(int addNum) {
        // Clamps in a fixed order: first to at least 1, then to countMax, then to what the held
        // points can pay for.
        int num = currentNum + addNum;

        // 下限リミットチェック
        if (num < MinLimit) {
            num = MinLimit;
        }

        // 上限リミットチェック
        if (countMax < num) {
            num = countMax;
        }

        // 保持アイテムでの交換可能数チェック
        var tempCount = num * unitPoint;
        if (havePoint < tempCount) {
            // Falls back to pointMaxCount, which can be 0 when one unit costs more than the held
            // points; nothing raises it back to MinLimit.
            num = pointMaxCount;
        }

        // 値チェック
        var changeNum = num * unitPoint;
        // Only a real change redraws the digits, fires countEvent and updates the buttons, so a
        // press that clamps back to the same value does nothing.
        if (num != currentNum) {
            currentNum = num;

            // 選択値セット
            SetNumText(currentNum, changeNum);

            // 交換数決定イベント
            countEvent(this.currentNum);

            // グレーアウト状態を更新
            UpdateGrayout();
        }
    }

    /// <summary>
    /// 選択中値と交換もらえる景品の更新
    /// </summary>
    /// <param name="num">枚数</param>
    /// <param name="val">ポイント</param>
    void SetNumText(int num, int val) {
        int text = num;
        // Splits the count into digits, e.g. 47 gives tens 4 and units 7; countMax keeps it below
        // 100.
        var tempNum10 = text / Ten;
        var tempNum = text % Ten;

        // Remaining exchanges after this pick; e.g. limit_count 5 and num 3 show 2.
        int limitNum = limitCount - num;

        tensText.text = tempNum10.ToString();
        unitsText.text = tempNum.ToString();
        limitNumText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), limitNum);
        totalPointText.text = string.Format(TextManager.Get(TextType.Dress.ExchangeValue), val);
    }

    /// <summary>
    /// グレーアウト状態を更新
    /// </summary>
    void UpdateGrayout() {
        // The real ceiling is the lower of the count limit and the point limit.
        int maxNum = countMax >= pointMaxCount ? pointMaxCount : countMax;

        if (maxNum >= Ten) {
            tensNumBg.color = whiteColor;
        } else {
            tensNumBg.color = grayColor;
        }

        // Tens plus goes grey once the tens digit matches the ceiling's, e.g. max 25 and current
        // 21.
        tensPlusButton.interactable = !((maxNum / Ten) == (currentNum / Ten));
        // Tens minus needs a value above 10 so a step of -10 stays at 1 or more.
        tensMinusButton.interactable = currentNum > Ten;

        unitsPlusButton.interactable = !(currentNum == maxNum);
        unitsMinusButton.interactable = !(currentNum == One);
    }
}
