/*
 * Shows the player's event rank on the event info screen and opens the EventRanking screen from
 * the detail button. SetParam either shows the rank or the no-rank text and wires the button, or,
 * while ranking is being aggregated, shows rankStr and disables the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;

/// <summary>
/// イベント情報画面での項目制御
/// </summary>
public class EventRankingController : MonoBehaviour
{
    [SerializeField]
    private NumberSpriteController rankingNum;   //第x位の数値
    [SerializeField]
    private Button detailButton;
    [SerializeField]
    private GameObject noRankObj;
    [SerializeField]
    private Text noRankText;
    [SerializeField]
    private GameObject rankIn;

    /// <summary>
    /// イベントランキング情報を設定
    /// </summary>
    public void SetParam(int eventId, int ranking, string rankStr, int pt, int needRankInPoint, bool isInAggregate)
    {
        //順位が決まるまではランクインのテキストは非表示
        rankIn.gameObject.SetActive(false);

        // 集計中じゃなければ
        if (!isInAggregate)
        {
            // 順位
            SetRanking(ranking, rankStr, pt);
            
            // 詳細ボタンイベント
            detailButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // These statics must be written before ChangeMenu, because EventRanking reads
                    // them while building its screen.
                    EventRanking.eventId = eventId;
                    EventRanking.eventPoint = pt;
                    EventRanking.rankBorderPoint = needRankInPoint;
                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.EventRanking);
                }).AddTo(this.gameObject);
        }
        else
        {
            //ランキング集計中
            noRankText.text = rankStr;
            noRankObj.SetActive(true);
            detailButton.interactable = false;
        }
    }

    /// <summary>
    /// 順位の状態セット
    /// </summary>
    void SetRanking(int ranking, string rankStr, int pt)
    {
        // A positive ranking shows the number sprite; zero or below shows rankStr in the no-rank
        // block.
        if (ranking > 0)
        {
            rankIn.gameObject.SetActive(true);
            rankingNum.SetSprite(ranking, false);
        }
        else
        {
            noRankText.text = rankStr;
            noRankObj.SetActive(true);
        }
    }
}
