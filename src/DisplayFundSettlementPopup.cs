/*
 * Each time the popup is enabled, its text is reloaded from the string bundle in the game's
 * default asset, using the Android fund settlement entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayFundSettlementPopup : MonoBehaviour
{
    [SerializeField]
    private Text displayText;

    /// <summary>
    /// 表示前処理です
    /// </summary>
    public void OnEnable()
    {
        var defaultData = SingletonClass<GameData>.Instance.DefaultAsset;

        // ストリングデータを取得
        var strBundleData = defaultData.GetData<StringBundleData>();

        // テキストを反映させる
        this.displayText.text = strBundleData.FundSettlementAndroid;
    }
}
