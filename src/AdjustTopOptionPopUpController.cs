/*
 * Main rhythm-adjust popup. Each time it is enabled it reloads the offset through
 * MenuRhythmAdjust.Init, which prefers a freshly tap-measured value over the saved one. Its
 * buttons reset the value, step it by one, open the example popup, cancel, or save and close.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class AdjustTopOptionPopUpController : BaseOptionPopUpController
{
    [SerializeField]
    private Button initButton;

    [SerializeField]
    private Button plusButton;

    [SerializeField]
    private Button minusButton;

    [SerializeField]
    private Button settingButton;

	[SerializeField]
	private Button stopButton;

	[SerializeField]
	private Button decisionButton;

    [SerializeField]
    private MenuRhythmAdjust adjust = null;

    private void OnEnable()
    {
        OptionPopUpWindow.Window.SetWindowSize(PopupWindow.SizeType.Small);

        adjust.Init();
    }

    /// <summary>
    /// The buttons are subscribed once; the popup is only deactivated between openings.
    /// </summary>
    private void Awake()
    {
        // 初期化
        initButton.OnClickAsObservable().Subscribe(_ =>
        {
            adjust.Reset();
        }).AddTo(gameObject);

        // ＋
        plusButton.OnClickAsObservable().Subscribe(_ =>
        {
            // AddValue clamps to the slider's range and plays a sound effect only when the value
            // actually changed.
            adjust.AddValue(1);
        }).AddTo(gameObject);

        // －
        minusButton.OnClickAsObservable().Subscribe(_ =>
        {
            adjust.AddValue(-1);
        }).AddTo(gameObject);

        // サンプルを見る
        settingButton.OnClickAsObservable().Subscribe(_ =>
        {
            OptionPopUpWindow.Window.SetWindowSize(PopupWindow.SizeType.Small);
            SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpAdd(Option.MenuPopUp.AdjustExample);
        }).AddTo(gameObject);

        // やめる
		stopButton.OnClickAsObservable().Subscribe(_ =>
        {
            // Closing here skips Decide, so the edited value is never written to save data and the
            // next opening reloads the saved one.
            Close();
		}).AddTo(gameObject);

        // 決定
        decisionButton.OnClickAsObservable().Subscribe(_ =>
		{
            // Decide writes and saves the value before Close starts, so saving does not depend on
            // the close callback.
            adjust.Decide();
			Close();
		}).AddTo(gameObject);
    }
}
