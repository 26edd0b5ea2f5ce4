/*
 * Option menu screen. Awake and OnDestroy both clear the shared option popup window, and OnEnable
 * wires each button to an action. Sound and rhythm open popups in that window, while support
 * switches to another menu. Help loads its item list asynchronously before showing, and quality
 * opens a separate custom popup. Data transfer goes to BnLogin, and the last button returns to the
 * title.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CRI.Adx2;

public class MenuOption : MenuObject
{
    [SerializeField]
    private Button soundButton = null;

    [SerializeField]
    private Button rhythmButton = null;

    [SerializeField]
    private Button supportButton = null;

    [SerializeField]
    private Button helpButton = null;

    [SerializeField]
    private Button qualityButton = null;

    [SerializeField]
    private Button backupButton = null;

    [SerializeField]
    private Button titleBackButton = null;

    [SerializeField]
    private GameObject qualityPopup = null;

    [SerializeField]
    private Sprite qulityTitleSprite = null;

    [SerializeField]
    private RegistLandalin registLandalin = null;

    [SerializeField]
    private Sprite backupTitleSprite = null;

    [SerializeField]
    private Sprite webSprite = null;

    [SerializeField]
    private Sprite closeSprite = null;

    [SerializeField]
    private string bnWebsiteUrl = null;

    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehaviour<OptionPopUpWindow>.Instance.ResetPopUp();
    }

    void OnDestroy()
    {
        // The check skips the reset when no window singleton exists at destroy time.
        if (SingletonMonoBehaviour<OptionPopUpWindow>.Instance != null)
        {
            SingletonMonoBehaviour<OptionPopUpWindow>.Instance.ResetPopUp();
        }
    }

    void OnEnable()
    {
        // サウンド
        soundButton.OnClickAsObservable().Subscribe(_ =>
        {
            SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUp(Option.MenuPopUp.VolumeSetting);
        }).AddTo(gameObject);

        // リズム設定
        rhythmButton.OnClickAsObservable().Subscribe(_ =>
        {
            SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUp(Option.MenuPopUp.AdjustTop);
        }).AddTo(gameObject);

        // ヘルプ・サポート
        supportButton.OnClickAsObservable().Subscribe(_ =>
        {
            SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.OptionSupport);
        }).AddTo(gameObject);

        // ヘルプ
        helpButton.OnClickAsObservable().Subscribe(_ =>
        {
            // The help popup opens only after the load callback delivers a non-null asset; a null
            // asset shows nothing. The controller is read from PopUpObject after PopUp so it
            // belongs to the popup just opened.
            LoaderManager.LoadData<HelpItemList>(GameMaster.GetData<AssetName>().OptionHelpFileName, (assetName, asset) =>
            {
                if (asset != null)
                {
                    SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUp(Option.MenuPopUp.Help);
			        var controller = SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpObject.GetComponent<HelpOptionPopUpController>();
			        controller.Create(asset);
                }
            });
        }).AddTo(gameObject);

        // クオリティ
        qualityButton.OnClickAsObservable().Subscribe(_ =>
        {
			// Each click creates a fresh copy of the quality popup, and the close callback
			// destroys that copy so copies do not pile up.
			GameObject popup = Instantiate(qualityPopup);
			Sprite titleSprite = qulityTitleSprite;
			PopupWindowManager.OpenCustom(popup, () =>
			{
				Destroy(popup);
			}, null, titleSprite, PopupWindow.ButtonSpriteType.Close);
        }).AddTo(gameObject);
		
        // データ引き継ぎ
        backupButton.OnClickAsObservable().Subscribe(_ =>
        {
            BnLogin();
        }).AddTo(gameObject);

		// タイトルに戻る
		titleBackButton.OnClickAsObservable().Subscribe( _ =>
        {
		    SingletonMonoBehaviour<LoginController>.Instance.ReturnTop();
        }).AddTo(gameObject);
    }

	private void BnLogin()
	{
		// When not logged in, a registration dialog is created and opened with an empty completion
		// callback. When logged in, a message window appears whose decision action opens
		// bnWebsiteUrl and whose cancel action does nothing.
		if (!LoginController.IsLoginLandalin)
		{
			RegistLandalin registInstance = Instantiate(registLandalin);
			registInstance.Open(() =>
			{
			});
		}
		else
		{
			// Webページを開く
			var window = PopupWindowManager.Open(TextManager.Get(TextType.Option.AlreadyLandalinLogin), () =>
			{
				Application.OpenURL(bnWebsiteUrl);
			}, 
			() =>
			{
				// 何も無し
			}, backupTitleSprite, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
			// Button sprites are replaced after Open returns: index 0 gets the web image as the
			// decision button and index 1 the close image as cancel.
			window.SetButtonSprite(0, webSprite, PopupWindow.ButtonType.Decision);
			window.SetButtonSprite(1, closeSprite, PopupWindow.ButtonType.Cancel);
		}
	}
}
