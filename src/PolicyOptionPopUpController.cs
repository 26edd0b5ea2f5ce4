using CRI.Adx2;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポリシーオプションポップアップ.
/// </summary>
public class PolicyOptionPopUpController : BaseOptionPopUpController
{
    /// <summary>
    /// タイトル画像.
    /// </summary>
    [SerializeField]
    private Sprite titleSprite;

    /// <summary>
    /// 終了ボタン
    /// </summary>
    [SerializeField]
    private Button stopButton;

    /// <summary>
    /// 詳細
    /// </summary>
    [SerializeField]
    private Text detail;

    /// <summary>
    /// 有効時イベント
    /// </summary>
    private void OnEnable()
    {
        // Window title and size are set each time the popup is enabled, since the window is shared
        // with other popups.
        OptionPopUpWindow.Window.SetTitleSprite(this.titleSprite);
        OptionPopUpWindow.Window.SetWindowSize(PopupWindow.SizeType.Normal);

        // データ取得
        var data = SingletonClass<GameData>.Instance.DefaultAsset.GetData<StringBundleData>();
        this.detail.text = data.AcceptableUsePolicyAndroid;
    }

    /// <summary>
    /// The stop button is subscribed once; the popup is only deactivated between openings.
    /// </summary>
    private void Awake()
    {
        // 終了ボタン
        this.stopButton.OnClickAsObservable()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ => Close())
            .AddTo(this.gameObject);
    }
}
