/*
 * Fills the boost-item confirmation and completion pop-up: each public setter formats its own
 * text, then SetData spawns the item icon, writes the title and the owned count before and after
 * one use, and optionally watches the don't-show toggle. IsToggleOn exposes the latest toggle
 * value to the caller, and SetSelectButtonLayout swaps the sprites of an external PopupWindow's
 * first two buttons.
 */
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class BoostItemUse : MonoBehaviour
{
    [SerializeField]
    private Icon.IconBoard iconBoard;               //アイコン


    [SerializeField]
    private Transform iconRoot;                     //アイコンを生成する親のTransform


    [SerializeField]
    private Text titleText;                         //タイトルテキスト


    [SerializeField]
    private Text countText;                         //所持数テキスト


    [SerializeField]
    private Toggle dontShowToggle;                  //次から表示しないのトグルオブジェクト

    [SerializeField]
    private Text confirmText;                       //使用確認を促すテキスト


    [SerializeField]
    private Text completeText;                      //効果累積のテキスト


    [SerializeField]
    private Sprite noButtonSprite;                  //いいえボタンSprite


    [SerializeField]
    private Sprite yesButtonSprite;                 //はいボタンSprite


    /// <summary>次から表示しないトグルの状態</summary>
    private bool isToggleOn;

    /// <summary>
    /// Stays false until the toggle subscription pushes a value.
    /// </summary>
    public bool IsToggleOn { get { return isToggleOn; } }


    /// <summary>
    /// 使用確認を促す時にデータを設定
    /// </summary>
    public void SetConfirmData(int itemId, int haveNum, int rate, int effTime, bool isShowToggle)
    {
        // Integer division truncates: rate 250 gives 2, and effTime 150 seconds gives 2 minutes.
        int rateMin = rate / 100;
        int effTimeMin = effTime / 60;
        confirmText.text = string.Format(TextManager.Get(TextType.LiveSelect.EventBoostUseAttention), effTimeMin, rateMin, rateMin);
        confirmText.gameObject.SetActive(true);

        string title = string.Format(TextManager.Get(TextType.LiveSelect.EventBoostUseConfirmTitle));

        SetData(itemId, haveNum, title, isShowToggle);
    }


    /// <summary>
    /// 効果時間、効果値を累積する時にデータを設定
    /// </summary>
    public void SetCompleteData(int itemId, int haveNum, int rate, int time)
    {
        int rateMin = rate / 100;
        completeText.gameObject.SetActive(true);
        // For example, time 125 gives min 2 and sec 5, shown as "02" and "05" by the D2 format.
        int min = time / 60;
        int sec = time % 60;
        completeText.text = string.Format(TextManager.Get(TextType.LiveSelect.EventBoostUseTimeFormat), min.ToString("D2"), sec.ToString("D2"), rateMin, rateMin);

        string title = string.Format(TextManager.Get(TextType.LiveSelect.EventBoostUseCompleteTitle));

        SetData(itemId, haveNum, title, false);
    }


    /// <summary>
    /// アイテムのデータを設定
    /// </summary>
    private void SetData(int itemId, int haveNum, string titleStr, bool isShowToggle)
    {
        // Each call instantiates a new icon copy under iconRoot, resetting scale and local
        // position so it sits at the root's origin.
        var icon = Instantiate(iconBoard);
        icon.transform.SetParent(iconRoot);
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        icon.SetData((int)IconType.Item, itemId, haveNum);
        // The icon's own count is hidden because countText shows the owned count instead.
        icon.HideCount();

        titleText.text = titleStr;
        // Shows the count before and after one use, for example 3 and 2.
        countText.text = string.Format(TextManager.Get(TextType.LiveSelect.EventBoostUseCountFormat), haveNum.ToString(), (haveNum - 1).ToString());

        //トグルを表示するならトグルの監視をセット
        if (isShowToggle)
        {
            dontShowToggle.gameObject.SetActive(true);
            // The subscription lasts until this game object is destroyed.
            dontShowToggle.OnValueChangedAsObservable()
                          .Subscribe(v =>{ isToggleOn = v; })
                          .AddTo(gameObject);
        }
    }


    /// <summary>
    /// Select時のボタンスプライトを切り替え
    /// </summary>
    public void SetSelectButtonLayout(PopupWindow window)
    {
        window.SetButtonSprite(0, PopupWindow.ButtonSingleSpriteType.Decision,yesButtonSprite);
        window.SetButtonSprite(1, PopupWindow.ButtonSingleSpriteType.No, noButtonSprite);
    }


}
