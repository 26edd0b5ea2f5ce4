/*
 * Drives one reusable popup window. The Open, OpenCustom, OpenWebview and Error entry points fill
 * in the content (text, title, buttons, size and sprites), store a close callback and call Play.
 * Play shows the window, runs the Animator's Open state and clears isAnime once that state's
 * normalized time passes 1. Button clicks are subscribed once in Initialize and call whatever
 * TapEvent is current; SetButton replaces those delegates on each opening, so a tap plays the
 * button's sound and then either closes the window first or runs the caller's action directly.
 * Close plays the Close state, and when it ends ResetContent restores the defaults, hides the
 * window and invokes the stored close callback. Initialize runs only once, guarded by
 * isInitialized, and captures the text defaults that ResetContent restores.
 */
using CRI.Adx2;
using VELBEVEX;
using MonoBehaviourExtension;
using System;
using UniLinq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポップアップ・ウインドウ親
/// </summary>
public class PopupWindow : MonoBehaviour
{
	/// <summary>
	/// ウィンドウサイズ
	/// </summary>
	[Serializable]
	public class WindowSize
	{
		/// <summary>
		/// Width and height written to windowTrans.sizeDelta when this entry is chosen.
		/// </summary>
		[SerializeField] private Vector2 size;

		/// <summary>
		/// ウインドウサイズ
		/// </summary>
		public Vector2 Size { get { return size; } }
	}

	/// <summary>
	/// ボタンに設定するスプライトデータ
	/// </summary>
	[Serializable]
	public class ButtonSpriteData
	{
		/// <summary>ボタンに設定するスプライト</summary>
		[SerializeField] private Sprite[] sprites;
		/// <summary>ボタンのタイプ</summary>
		[SerializeField] private ButtonType[] types;

		/// <summary>
		/// ボタンに設定するスプライトのリスト
		/// </summary>
		public Sprite[] Sprites { get { return sprites; } }

		/// <summary>
		/// ボタンのタイプ
		/// </summary>
		public ButtonType[] Types { get { return types; } }
	}

	/// <summary>
	/// ボタンの単体スプライトデータ
	/// </summary>
	[Serializable]
	public class ButtonSingleSprite
	{
		/// <summary>ボタンに設定するスプライト</summary>
		[SerializeField] private Sprite sprite;
		/// <summary>ボタンのタイプ</summary>
		[SerializeField] private ButtonType type;
		/// <summary>委スプライトタイプ</summary>
		[SerializeField] private ButtonSingleSpriteType singleType;

		/// <summary>
		/// ボタンに設定するスプライト
		/// </summary>
		public Sprite Sprite { get { return sprite; } }

		/// <summary>
		/// ボタンのタイプ
		/// </summary>
		public ButtonType Type { get { return type; } }

		/// <summary>
		/// 委スプライトタイプ
		/// </summary>
		public ButtonSingleSpriteType SingleType { get { return singleType; } }
	}

	/// <summary>
	/// ボタンのデータ
	/// </summary>
	[Serializable]
	public class ButtonData
	{
		/// <summary>
		/// Initialize subscribes to this button's click once; Reset deactivates its GameObject, so
		/// a button is visible only after SetButton turns it on.
		/// </summary>
		[SerializeField] Button button;         // ボタン
		/// <summary>
		/// Label image inside the button; SetButtonSprite puts the label sprite here, while the
		/// button's own Image gets the background sprite.
		/// </summary>
		[SerializeField] Image image;           // スプライト表示タグ
		/// <summary>タップ時のイベント</summary>
		public Action TapEvent = () => { };

		/// <summary>
		/// ボタン
		/// </summary>
		public Button Button { get { return button; } }

		/// <summary>
		/// スプライト表示用
		/// </summary>
		public Image Image { get { return image; } }

		/// <summary>
		/// 押したときのSE
		/// </summary>
		public SoundSe SeType { get; set; }

		/// <summary>
		/// タップ時にウィンドウを閉じる判定
		/// </summary>
		public bool IsClose { get; set; }

		/// <summary>
		/// 各種設定のリセット
		/// </summary>
		public void Reset()
		{
			// An empty delegate makes a click on a reset button do nothing.
			TapEvent = () => { };
			image.sprite = null;
			button.interactable = true;
			// Stays hidden until SetButton activates it for the next opening.
			button.gameObject.SetActive(false);
            // By default a tap closes the window; SetCloseButton can change this after an opening.
            IsClose = true;
		}
	}

	/// <summary>
	/// ボタンの種別
	/// </summary>
	public enum ButtonType : int
	{
		/// <summary>キャンセル</summary>
		Cancel = 0,
		/// <summary>決定</summary>
		Decision = 1,
	}

	/// <summary>
	/// ボタンスプライトの種別
	/// </summary>
	public enum ButtonSpriteType
	{
		/// <summary>なし/</summary>
		None,
		/// <summary>閉じる</summary>
		Close,
		/// <summary>決定/キャンセル</summary>
		Decision,
		/// <summary>はい/いいえ</summary>
		Selection,
		/// <summary>中止/再開</summary>
		Retry,
	}

	/// <summary>
	/// ボタンスプライトの種別（一つのボタンだけにスプライトを設定したい時用）
	/// </summary>
	public enum ButtonSingleSpriteType
	{
		/// <summary>なし/</summary>
		None,
		/// <summary>閉じる</summary>
		Close,
		/// <summary>決定</summary>
		Decision,
		/// <summary>はい</summary>
		Yes,
		/// <summary>いいえ</summary>
		No,
	}

	/// <summary>
	/// ポップアップサイズの種別
	/// </summary>
	public enum SizeType
	{
		/// <summary>小ウインドウ</summary>
		Normal,
		/// <summary>中ウインドウ</summary>
		Small,
		/// <summary>大ウインドウ</summary>
		Big,
	}

	/// <summary>
	/// ポップアップの状態を監視するオブザーバブル
	/// </summary>
	private UniRx.IObservable<bool> activeObservable = null;
	/// <summary>
	/// ポップアップの状態を監視するオブザーバブル
	/// </summary>
	public UniRx.IObservable<bool> OnActiveObservable { get { return activeObservable; } }

	/// <summary>
	/// Set by each opening and invoked at the end of ResetContent, after the close animation has
	/// finished; the manager passes a callback that frees this window's slot.
	/// </summary>
	System.Action CloseEvent = null;

	/// <summary>
	/// Resized by SetWindowSize, by OpenCustom and back to Normal in ResetContent.
	/// </summary>
	[SerializeField] private RectTransform windowTrans;	// ウィンドウ明細
	/// <summary>
	/// Needs Open and Close states plus an ObservableStateMachineTrigger behaviour, which Play and
	/// Close look up to detect the end of each state.
	/// </summary>
	[SerializeField] private Animator windowAnime;		// ウィンドウ明細
	/// <summary>
	/// SetPriority keeps this canvas one sorting order below bodyCanvas.
	/// </summary>
	[SerializeField] private Canvas blockCanvas;		// Canvasコンポーネント
	[SerializeField] private Canvas bodyCanvas;			// Canvasコンポーネント

	[SerializeField] private GameObject titleObj;		// タイトルオブジェクト
    [SerializeField] private Image titleImage;
	/// <summary>
	/// Parent for the parts given to OpenCustom; ResetContent detaches them again.
	/// </summary>
	[SerializeField] private Transform customPartsTarget;
    
	[SerializeField] private Text detailText;			// メッセージ

	/// <summary>
	/// Index 0 receives the first event passed to SetButton (the OK action) and index 1 the second.
	/// </summary>
	[SerializeField] private ButtonData[] buttonDatas;	// ボタンデータ
	/// <summary>
	/// Indexed by SizeType's integer value, so entries must follow the order Normal, Small, Big.
	/// </summary>
	[SerializeField] private WindowSize[] sizeDatas;	// ウィンドウサイズデータ

	/// <summary>
	/// Indexed by ButtonSpriteType's integer value; each entry's Sprites and Types arrays are read
	/// in parallel, one pair per button index.
	/// </summary>
	[SerializeField] private ButtonSpriteData[] buttonSpriteDatas;	// ボタンのスプライトデータ
	/// <summary>
	/// Searched by SingleType, and the first matching entry wins.
	/// </summary>
	[SerializeField] private ButtonSingleSprite[] buttonSingleSpriteDatas;	// ボタンの単体スプライトデータ
	/// <summary>
	/// Indexed by ButtonType's integer value: 0 for Cancel, 1 for Decision.
	/// </summary>
	[SerializeField] private Sprite[] buttonBgSprites;       // ボタンの背景スプライト (デフォルトは配列中0がキャンセル用１が決定) 

	private bool isInitialized = false;
	/// <summary>
	/// Parts attached by OpenCustom, kept so that ResetContent can detach and hide them.
	/// </summary>
	private GameObject customParts = null;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// Initialize is guarded, so the manager's explicit call after Instantiate and this call
		// from Start run it only once.
		Initialize();
	}

	/// <summary>
	/// ロード時更新
	/// </summary>
	public void Initialize()
	{
		if (isInitialized)
		{
			return;
		}

        // WebView初期化
        InitWebView();


		// ポップアップの状態を監視するオブザーバブル
		activeObservable = this.ObserveEveryValueChanged(x => x.isAnime, FrameCountType.Update);
		// 各種イベント設定
		foreach (var b in buttonDatas)
		{
			var data = b;
			// The subscription reads TapEvent at click time, so a later replacement in SetButton
			// or Reset changes what a click does without resubscribing.
			data.Button.OnClickAsObservable()
				.Subscribe(_ =>
				{
					if (data.TapEvent != null)
					{
						data.TapEvent();
					}
				})
				.AddTo(gameObject);
		}

		// Captured from the inspector values before ResetContent first runs, so every close can
		// restore the line spacing, font size and alignment that callers change through
		// DetailText.
		defaultLineSpacing = detailText.lineSpacing;
		defaultFontSize = detailText.fontSize;
		defaultAlignment = detailText.alignment;

		// ウィンドウ初期設定
		ResetContent();

		isInitialized = true;
	}

	/// <summary>
	/// アクティブかどうか
	/// </summary>
	public bool IsActive { get { return isActive; } }
	/// <summary>
	/// True from Play until ResetContent runs at the end of a close animation.
	/// </summary>
	private bool isActive = false;

	/// <summary>
	/// 動作中かどうか
	/// </summary>
	public bool IsAnime { get { return isAnime; } }
	/// <summary>
	/// True from Play until the Open state passes normalized time 1; activeObservable emits the
	/// changes of this flag, checked every Update.
	/// </summary>
	private bool isAnime = false;

	/// <summary>
	/// メッセージ表示テキスト
	/// </summary>
	public Text DetailText { get { return detailText; } }



    /// <summary>
    /// Set only by OpenWebview and cleared in ResetContent; OnOpenedEvent loads it once the open
    /// animation ends.
    /// </summary>
    private string webviewURL;
    /// <summary>
    /// Component on the same GameObject, looked up in InitWebView; it may be absent.
    /// </summary>
    private WebViewPopupWindow webVPopWin;


    /// <summary>
    /// ポップアップウィンドウを表示
    /// </summary>
    public void Open(string detailText, System.Action okEvent = null, System.Action noEvent = null, Sprite titleSprite = null, ButtonSpriteType buttonSpriteType = ButtonSpriteType.Close, SizeType sizeType = SizeType.Normal, System.Action closeEvent = null)
    {
    	SetDetailText(detailText);
    	// One button when there is no cancel action, two otherwise; a null okEvent still gets a
    	// visible button, and tapping it only closes the window.
    	if (noEvent == null)
    	{
    		SetButton(new System.Action[] { okEvent });
    	}
    	else
    	{
    		SetButton(new System.Action[] { okEvent, noEvent });
    	}
    	SetTitleSprite(titleSprite);
    	SetWindowSize(sizeType);
    	// SetButton has already activated the buttons; this call only changes their images and
    	// sounds.
    	SetButtonSprite(buttonSpriteType);
    	CloseEvent = closeEvent;

    	Play();
    }

    public void OpenWebview(string url, System.Action closeEvent = null)
    {
        // A single button with a null action, so tapping it only closes the window.
        SetButton(new System.Action[] { null });

        // The page is not loaded here; OnOpenedEvent starts it after the open animation.
        webviewURL = url;

        CloseEvent = closeEvent;

        Play();
    }

    public void OpenCustom(GameObject parts, System.Action okEvent = null, System.Action noEvent = null, Sprite titleSprite = null, ButtonSpriteType buttonSpriteType = ButtonSpriteType.Close, System.Action closeEvent = null)
	{
		// Without okEvent no button is activated at all and noEvent is ignored.
		if (okEvent != null)
		{
			if (noEvent != null)
			{
				SetButton(new System.Action[] { okEvent, noEvent });
			}
			else
			{
				SetButton(new System.Action[] { okEvent });
			}

		}
		
		// サイズを決める.
		PopupWindowHelper customPartHelper = parts.GetComponent<PopupWindowHelper>();
		// Parts carrying a PopupWindowHelper set the window size directly; otherwise the current
		// size stays.
		if( customPartHelper != null )
		{
			PopupWindowHelper.PopupWindowData setting = customPartHelper.Setting;
			this.windowTrans.sizeDelta = setting.sizeWindow;
		}
		// Reparented under customPartsTarget at local position zero and scale one, so the parts
		// sit at the target's origin whatever their previous parent was.
		parts.transform.SetParent(customPartsTarget);
		parts.transform.localPosition = Vector3.zero;
		parts.transform.localScale = Vector3.one;
		parts.SetActive(true);
		// Nested canvases are likewise set to scale one and local z zero, keeping their x and y.
		Canvas[] canvases = parts.GetComponentsInChildren<Canvas>();
		foreach( var item in canvases)
		{
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
		}
		customParts = parts;
		SetTitleSprite(titleSprite);

		SetButtonSprite(buttonSpriteType);

		CloseEvent = closeEvent;

		Play();
	}
	
    /// <summary>
    /// ポップアップウィンドウ優先度を変更
    /// </summary>
    public void SetPriority(int priority)
	{
		// The manager passes priority*2, so consecutive windows never share orders: priority 1
		// gives 2 and 3, priority 2 gives 4 and 5.
		blockCanvas.sortingOrder = priority;
		bodyCanvas.sortingOrder = priority + 1;
	}

	public void SetWindowSize(SizeType sizeType)
	{
		// GetHashCode of an int-backed enum equals its value, so Normal, Small and Big read
		// entries 0, 1 and 2.
		windowTrans.sizeDelta = sizeDatas[sizeType.GetHashCode()].Size;
	}

	public void SetWindowSize(Vector2 size)
	{
		windowTrans.sizeDelta = size;
	}

    /// <summary>
    /// タイトルのスプライトを設定する
    /// </summary>
    /// <param name="sprite">タイトルのスプライト</param>
    public void SetTitleSprite(Sprite sprite)
    {
        // A null sprite leaves the title untouched, so the title stays hidden from ResetContent
        // unless the caller supplies one.
        if (sprite != null)
        {
            titleImage.sprite = sprite;
            titleImage.SetNativeSize();
            titleObj.SetActive(true);
        }
    }

    /// <summary>
    /// タイトル非表示化
    /// </summary>
    public void HideTitleSprite()
    {
    	titleImage.sprite = null;
    	titleObj.SetActive(false);
    }
    /// <summary>
    /// ボタンのスプライトを設定する
    /// </summary>
    /// <param name="type">ボタンのスプライトタイプ</param>
    public void SetButtonSprite(ButtonSpriteType type)
    {
        // Same enum-to-index conversion as SetWindowSize; types without an entry in
        // buttonSpriteDatas are ignored.
        int sIdx = type.GetHashCode();
        if (sIdx < buttonSpriteDatas.Length)
        {
            // Sprites[i] goes to button i together with Types[i], so Types must be at least as
            // long as Sprites.
            for (int i = 0; i < buttonSpriteDatas[sIdx].Sprites.Length; i++)
            {
                SetButtonSprite(i, buttonSpriteDatas[sIdx].Sprites[i], buttonSpriteDatas[sIdx].Types[i]);
            }
        }
    }

    /// <summary>
    /// ボタンのスプライトを単体指定
    /// </summary>
    /// <param name="idx">ボタン配列番号</param>
    /// <param name="type">スプライトタイプ（うまく動かない場合changeSprite使ってね）</param>
    /// <param name="changeSprite">スプライトタイプで合わない場合指定スプライト変更（指定なしはtype使用）</param>

    public void SetButtonSprite(int idx, ButtonSingleSpriteType type, Sprite changeSprite = null)
    {
        // First throws when no entry has the requested type, so every ButtonSingleSpriteType
        // passed here must be present in buttonSingleSpriteDatas.
        var ss = buttonSingleSpriteDatas.Where(data => data.SingleType == type).First();
        Sprite targetSprite = changeSprite != null ? changeSprite : ss.Sprite;
        SetButtonSprite(idx, targetSprite, ss.Type);
    }

    /// <summary>
    /// ボタンのスプライトを設定する
    /// </summary>
    /// <param name="idx">ボタン配列番号</param>
    /// <param name="sprite">設定するスプライト</param>
    /// <param name="buttonType">ボタンタイプ</param>
    public void SetButtonSprite(int idx, Sprite sprite, ButtonType buttonType = ButtonType.Cancel)
    {
        // A null sprite or an index past the button array leaves the button unchanged.
        if (sprite != null && idx < buttonDatas.Length)
        {
            var buttonData = buttonDatas[idx];
            buttonData.Image.sprite = sprite;
            buttonData.Image.SetNativeSize();
            // Background and sound are set only when buttonBgSprites has an entry for the type;
            // otherwise only the label changes and the previous SeType stays.
            if (buttonType.GetHashCode() < buttonBgSprites.Length)
            {
                // The button's own Image holds the background, separate from the label Image.
                buttonData.Button.gameObject.GetComponent<Image>().sprite = buttonBgSprites[buttonType.GetHashCode()];

                switch (buttonType)
                {
                    case ButtonType.Cancel:
                        buttonData.SeType = SoundSe.se_back_01;
                        break;
                    case ButtonType.Decision:
                        buttonData.SeType = SoundSe.se_decision_01;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 指定ボタンをOn/Off
    /// </summary>
    public void SetButtonInteractable(int idx, bool interactable)
    {
        // Indices past the button array are ignored.
        if (idx < buttonDatas.Length)
		{
			var buttonData = buttonDatas[idx];
			buttonData.Button.interactable = interactable;
		}
    }

    /// <summary>
    /// ボタンイベント実行後に閉じるかどうかの設定
    /// </summary>
    /// <param name="idx">ボタンのインデックス</param>
    /// <param name="isAutoClose">自動で閉じるかどうか</param>
    public void SetCloseButton(int idx, bool isAutoClose)
    {
        if (idx < buttonDatas.Length)
        {
            // Takes effect at tap time because the TapEvent closure reads IsClose when invoked;
            // call it after opening, since SetButton sets IsClose back to true.
            buttonDatas[idx].IsClose = isAutoClose;
        }
    }
    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetDetailText(string message)
    {
        // Shown again here because ResetContent hides the text on every close.
        detailText.gameObject.SetActive(true);
        detailText.text = message;
    }

    /// <summary>
    /// ボタンを設定する
    /// </summary>
    /// <param name="events">イベントデリゲート配列</param>
    private void SetButton(System.Action[] events)
    {
        // Buttons beyond events.Length keep the hidden, empty state left by Reset.
        for (int i = 0; i < events.Length; i++)
        {
            var buttonData = buttonDatas[i];
            var evt = events[i];
            if (i < buttonDatas.Length)
            {
                buttonData.Button.gameObject.SetActive(true);
                buttonData.IsClose = true;
                // The closure reads SeType and IsClose at tap time, so sprite and auto-close
                // settings made after this call still apply.
                buttonData.TapEvent = (() =>
                {
                    CriSoundManager.Instance.PlayLocal(buttonData.SeType, false);
                    if (buttonData.IsClose)
                    {
                        // Passed as the end event, evt runs one frame after the close animation
                        // and ResetContent; with IsClose false it runs at once and the window
                        // stays open.
                        this.Close(evt);
                    }
                    else
                    {
                        evt();
                    }
                });
            }
        }
    }

    /// <summary>
    /// 再生
    /// </summary>
    private void Play()
    {
        isAnime = true;
        isActive = true;
        // Cleared so that a Close during this opening is accepted.
        isClosing = false;

        windowAnime.gameObject.SetActive(true);
        windowAnime.Play("Open");

        // アニメーションのデータを読み込む
        var trigger = windowAnime.GetBehaviour<ObservableStateMachineTrigger>();
        // normalizedTime passes 1 once the Open state has played through; First makes the
        // subscription fire a single time and then end.
        trigger.OnStateUpdateAsObservable()
            .Where(info => info.StateInfo.normalizedTime > 1)
            .First()
            .Subscribe(_ =>
            {
                isAnime = false;
                OnOpenedEvent();
            });
    }

    private void OnOpenedEvent()
    {
        // Only OpenWebview sets the URL, so other openings do nothing here.
        if (webviewURL != null)
        {
            webVPopWin.StartWV(webviewURL);
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close(System.Action endEvent = null)
    {
        // A second Close while the close animation is running returns here, and its endEvent is
        // dropped.
        if (isClosing)
        {
            return;
        }
        CloseWebview();
        windowAnime.Play("Close");

        var trigger = windowAnime.GetBehaviour<ObservableStateMachineTrigger>();
        if(trigger != null)
        {
            isClosing = true;
            trigger.OnStateUpdateAsObservable()
                .Where(info => info.StateInfo.normalizedTime > 1)
                .First()
            .Subscribe(_ =>
            {
                // Resets the content and fires CloseEvent, which in the manager frees this
                // window's slot, before endEvent runs.
                ResetContent();

                if(endEvent != null)
                {
                    // endEvent is deferred by one frame after ResetContent.
                    this.DelayFrame(1, endEvent);
                }
            });
        }

    }

    /// <summary>
    /// リセット
    /// </summary>
    private void ResetContent()
    {
        webviewURL = null;
        isClosing = false;

        detailText.gameObject.SetActive(false);
		titleObj.SetActive(false);

		// デフォルトオプションに戻す（サイズ調整されている場合があるため）
		if( detailText != null )
		{
			// Restores the values captured in Initialize.
			detailText.lineSpacing = defaultLineSpacing;
			detailText.fontSize = defaultFontSize;
			detailText.alignment = defaultAlignment;
        }

        // ボタン
        foreach (var btnData in buttonDatas)
        {
            // Hides every button and clears its action and label sprite.
            btnData.Reset();
        }
		// カスタムパーツを消す.
		if( customParts != null )
		{
			// Detached and hidden but not destroyed; the parts move to the scene root.
			customParts.transform.SetParent(null);
			customParts.SetActive(false);
			customParts = null;
		}

        // Returns to the Normal size entry.
        windowTrans.sizeDelta = sizeDatas[SizeType.Normal.GetHashCode()].Size;
        
        // Applies the Close sprite set, ready for the next opening.
        SetButtonSprite(ButtonSpriteType.Close);

		isActive = false;

        windowAnime.gameObject.SetActive(false);
        
        // Runs last, after the window is hidden and isActive is false; during Initialize it is
        // still null.
        if (CloseEvent != null)
        {
            CloseEvent();
        }
	}

	private bool isClosing = false;
	/// <summary>
	/// Overwritten in Initialize from detailText before they are first used.
	/// </summary>
	private float defaultLineSpacing = 0.95f;
	private int defaultFontSize = 26;
	private TextAnchor defaultAlignment = TextAnchor.MiddleCenter;

    /// <summary>
    /// エラーウィンドウを開く
    /// </summary>
    /// <param name="err"></param>
    /// <param name="finishedEvent"></param>
    public void Error(SystemErrorType err, System.Action finishedEvent = null, System.Action closeEvent = null, SizeType sizeType = SizeType.Small)
    {
        Error(err, null, finishedEvent, closeEvent, sizeType);
    }

    public void Error(SystemErrorType err, string errorMessage, System.Action finishedEvent = null, System.Action closeEvent = null, SizeType sizeType = SizeType.Small)
    {
		var msg = string.Empty;
		try
		{
			// The SystemErrorType name is parsed as the TextType.SystemError member with the same
			// name; if there is none, Parse throws, a warning is logged and msg stays empty.
			var textType = (TextType.SystemError)Enum.Parse(typeof(TextType.SystemError), err.ToString());
			msg = TextManager.Get(textType);
		}
		catch
		{
			Debug.LogWarning(string.Format("SystemErrorMessage not found: {0}", err.ToString()));
		}
		// An extra message goes on a new line: base text "A" and message "B" give "A\nB".
		if (errorMessage != null)
		{
			msg = string.Format("{0}\n{1}", msg, errorMessage);
		}
		SetDetailText(msg);
        SetWindowSize(sizeType);
        // One button, whose tap closes the window and then runs finishedEvent.
        SetButton(new System.Action[] { finishedEvent });
        CloseEvent = closeEvent;
        Play();
    }

    // WebView-------

    private void InitWebView()
	{
		// Null when the component is absent; CloseWebview tests for this.
		webVPopWin = GetComponent<WebViewPopupWindow>();
	}

    /// <summary>
    /// Web画面表示を終了する
    /// </summary>
    private void CloseWebview()
	{
		if (webVPopWin)
		{
            webVPopWin.Close();
		}
	}
}
