/*
 * Base class for menu pages. It holds serialized settings: footer, header, home button, title
 * board, BGM, background and title sprite. It also runs initialization with error handling and
 * plays the in and out transitions. Init reports completion a frame later; if initialization
 * failed and Menu.IsDeadEnd is set, it first shows the error and retries after it is dismissed.
 * InAnim and OutAnim play each TransitionObject that has the matching command and count them in
 * animNum, and OnEndEvent counts down and fires the matching end event at zero. Awake makes the
 * out end event unload the scene named after this object.
 */
using VELBEVEX.Network;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MonoBehaviourExtension;
using CRI.Adx2;

/// <summary>
/// メニューでページの基本クラス
/// </summary>
public abstract class MenuObject : MonoBehaviour 
{
	/// <summary>
	/// Command names looked up in each TransitionObject's cmdDatas.
	/// </summary>
	private const string inAnime = "InAnim";
	private const string outAnime = "OutAnim";

	[SerializeField] private MenuFooter.Type footerType = MenuFooter.Type.None;
    [SerializeField] private Menu.ChangeType headerType = Menu.ChangeType.Show;
    [SerializeField] private Menu.ChangeType homeButtonType = Menu.ChangeType.Hide;
    [SerializeField] private Menu.ChangeType titleBoardType = Menu.ChangeType.Hide;
    [SerializeField] private BgmType bgmType = BgmType.None;

    /// <summary>
    /// Objects whose transitions make up this page's in and out animation.
    /// </summary>
    public TransitionObject[] objs;

    public delegate bool PrevEvent();
    public PrevEvent prevEvent                  = null;     //メニューの戻るボタンが押された時に実行されるイベント
    public Action prevEndEvent                  = null;     //メニューの戻るボタンが押された後に実行するイベント。prevEventがtrueの時だけ動く

    /// <summary> システムエラーのタイプ </summary>
    protected SystemErrorType systemError       = SystemErrorType.None;
    /// <summary> ネットワークエラー </summary> 
    protected NetworkError networkError         = null;
    /// <summary> 独自のアニメーションかどうか </summary>
    protected bool isOriginalAnime              = false;

    /// <summary> フッタータイプ取得 </summary>
    public MenuFooter.Type FooterType
    {
        get 
        {
            return footerType;
        }
    }

    /// <summary> BGMタイプ取得 </summary>
	public BgmType BgmType 
    {
		get 
        {
			return bgmType;
        }
	}

    /// <summary> 初期化出来た時にtrueになる </summary>
	public bool IsInitEnd   { get; set; }
    /// <summary> 初期化失敗しているかどうか　</summary>
    public bool IsInitFailed    
    { 
        get 
        {
            // Failure means either a system error type other than None or a stored network error.
            return systemError != SystemErrorType.None || networkError != null;
        } 
    }

    /// <summary> アニメ中かどうかを返す </summary>
    public bool IsAnime
    {
        get 
        {
            // Also true while isOriginalAnime is set, not only during the transitions counted
            // here.
            return isInAnime || isOutAnime || isOriginalAnime;
        }
    }

    /// <summary> 背景用テクスチャ </summary>
    [SerializeField]
    private Texture bgTexture = null;
    protected Texture BgTexture
    {
        get 
        {
            return bgTexture;
        }
        set 
        {
            bgTexture = value;
        }
    }

    [SerializeField] private GameObject[] bgObjects = null;
    protected GameObject[] BgObjects
    {
        get
        {
            return bgObjects;
        }
        set
        {
            bgObjects = value;
        }
    }

    public Menu.ChangeType HeaderType           { get { return headerType; } }          
    public Menu.ChangeType HomeButtonType       { get { return homeButtonType; } }  
    public Menu.ChangeType TitleBoardType       { get { return titleBoardType; } }
    [SerializeField] 
    private Sprite titleSprite = null;

    public Sprite TitleSprite
    {
        get
        {
            return this.titleSprite;
        }
        protected set
        {
            this.titleSprite = value;
        }
    }

    protected virtual void Awake()
    {
		// Unloads the scene whose name equals this GameObject's name, so the page object has to
		// carry its scene's name.
		outAnimeEndEvent = () => 
		{
			SceneManager.UnloadScene(this.name);
		};
    }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="finished"></param>
	/// <returns></returns>
	public virtual void Init(Action finished) 
    {
        // Success continues one frame later, and so does a failure when Menu.IsDeadEnd is false;
        // only a failure with IsDeadEnd set shows the error.
        if (!IsInitFailed)
        {
            if (finished != null)
            {
                // A null finished schedules nothing.
                this.DelayFrame(1, finished);
            }
        }
        else if (!Menu.IsDeadEnd)
        {
            if (finished != null)
            {
                this.DelayFrame(1, finished);
            }
        }
        else
        {
            // After the error popup closes, both errors are cleared and Init runs again a frame
            // later; with nothing failed, the retry takes the success path.
            InitError(()=>
            {
                this.DelayFrame(1, () =>
                {
                    systemError = SystemErrorType.None;
                    networkError = null;
                    Init(finished);
                });
            });
        }
    }

    /// <summary>
    /// 初期化エラー
    /// </summary>
    /// <param name="finished"></param>
    public void InitError(Action finished = null)
    {
        // Ends the page change so the error popup can be used.
        Menu.IsChanging = false;

        // エラー時は必ずフェードインする
        SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn();

        // A network error takes precedence, so only one handler runs. With neither error set,
        // nothing is shown and finished is never called.
        if (networkError != null)
        {
            OnNetworkError(finished);
            return;
        }

        if (systemError != SystemErrorType.None)
        {
            OnSystemError(finished);
            return;
        }
    }

    /// <summary>
    /// メニューページの「次へ」ボタンに対応したイベント
    /// </summary>
    public virtual void OnDecision()
    {
    }

    /// <summary>
    /// メニューページの「戻る」ボタンに対応したイベント
    /// </summary>
    public virtual void OnReturn()
    {
    }

    public virtual bool MoveHome()
    {
        return true;
    }

    #region エラー系
    /// <summary>
    /// システムエラー時の処理
    /// </summary>
    protected virtual void OnSystemError(Action finished = null)
    {
        PopupWindowManager.Error(systemError, finished, PopupWindow.SizeType.Small);
    }

    /// <summary>
    /// ネットワークエラー時の処理
    /// </summary>
    /// <param name="finished"></param>
    protected virtual void OnNetworkError(Action finished = null)
    {
        NwErrorProcess.Analyze(networkError, finished);
    } 
    #endregion

    #region アニメ系




    /// <summary>
    /// animNum counts transitions still playing; the flags tell OnEndEvent which end event to fire.
    /// </summary>
    bool isInAnime = false;
	bool isOutAnime = false;
	int animNum = 0;

	/// <summary>
	/// インアニメ
	/// </summary>
	public virtual void InAnim()
	{
		// With no objects, the in animation does not run and inAnimeEndEvent never fires.
		if (objs == null || objs.Length == 0)
		{
			return;
		}
		// インアニメの再生
		foreach (var obj in objs)
		{
			// Only objects that have an InAnim command play, and each is counted before Play so
			// that OnEndEvent can count it back down.
			if (obj.cmdDatas.Count(data => data.name == inAnime) > 0)
			{
				isInAnime = true;
				animNum++;
				obj.Play(inAnime, OnEndEvent);
			}
		}
	}

	/// <summary>
	/// アウトアニメ
	/// </summary>
	public virtual void OutAnim()
	{
		// A null array fires nothing, so the scene is not unloaded. An empty array fires the out
		// end event at once, and the loop below then does nothing.
		if (objs == null)
		{
			return;
		}

		if (objs.Length == 0)
		{
			if (outAnimeEndEvent != null)
			{
				outAnimeEndEvent();
			}
		}

		// アウトアニメ
		foreach (var obj in objs)
		{
			// An object without an OutAnim command is neither played nor counted.
			if (obj.cmdDatas.Count(data => data.name == outAnime) > 0)
			{
				isOutAnime = true;
				animNum++;
				obj.Play(outAnime, OnEndEvent);
			}
		}
	}

	/// <summary>
	/// 背景をするための処理
	/// </summary>
	/// <param name="bgController">背景コントローラー</param>
	public virtual void SetBackGround(MenuBackGroundController bgController)
	{
		// Hands this page's background objects and texture to the shared background controller.
		bgController.SetChildren(this.bgObjects);
		bgController.SetTexture(this.bgTexture, false, true, MenuBackGroundController.PivotPoint.Middle);
	}

    /// <summary> 
    /// AnimeEndイベント
    /// </summary>
    private void OnEndEvent()
    {
        // Clamped at zero so extra end callbacks cannot push the count below zero. For example,
        // with two objects playing, the first end leaves 1 and the second reaches 0 and fires the
        // event.
        animNum = Mathf.Max(0, animNum - 1);
        if (animNum == 0)
        {
			// Out is checked first, so when both flags are set the out end event fires and
			// isInAnime stays true.
			if (isOutAnime)
			{
				//Ganeobjectだけfalseにする　
				gameObject.SetActive(false);
				isOutAnime = false;
                if (outAnimeEndEvent != null)
                {
                    outAnimeEndEvent();
                }
			}
			else if (isInAnime)
			{
				isInAnime = false;
                if (inAnimeEndEvent != null)
                {
					inAnimeEndEvent();
				}
			}
        }
    }

	/// <summary>
	/// Set by Awake or by subclasses; null means nothing runs at the end.
	/// </summary>
	protected Action inAnimeEndEvent = null;
	protected Action outAnimeEndEvent = null;

	#endregion

    #region MonoBehaviour
    /// <summary>
    /// Empty by default; subclasses override it to react when the application pauses or resumes.
    /// </summary>
    protected virtual void OnApplicationPause(bool pauseStatus) { }
    #endregion
}
