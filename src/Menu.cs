/*
 * Switches between menu screens, each loaded as an additive scene whose root object carries a
 * MenuObject. A change request is dropped while IsBusy is true. Otherwise the buttons are
 * disabled, the scene loads asynchronously, and the new MenuObject's Init is called with a
 * callback. On success that object becomes current and InitMenuScene updates BGM, header, footer
 * and animations; on failure the scene is unloaded. PrevMenuTypes works as a back stack: forward
 * changes push the menu being left, PrevMenu pops it, and MenuTop or a dead-end change empties it.
 * Start waits for game and login readiness, then opens the menu held in NextMenu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>メニュー制御</summary>
public class Menu : SingletonMonoBehaviour<Menu> {

	/// <summary>次のメニュー種別</summary>
	private static MenuType nextMenu = MenuType.None;

	/// <summary>変更時種別</summary>
	public enum ChangeType : int {
		None = 0,	// 何もしない
		Hide = 1, 	// ヘッダーを非表示
		Show = 2,	// ヘッダーを表示
	}

	/// <summary>現在のメニュー種別</summary>
	public static MenuType CurMenuType { get; private set; }

	/// <summary>選択中のメニュー種別</summary>
	public static MenuType SelectMenu { get; private set; }

	/// <summary>1つ前のメニュー種別</summary>
	public static MenuType PrevSelectMenu {
		get { 
			// Top of the back stack, or MenuTop when it is empty; e.g. a stack of [A, B] gives B.
			return 0 < Instance.PrevMenuTypes.Count 
													? Instance.PrevMenuTypes[Instance.PrevMenuTypes.Count - 1]
													: MenuType.MenuTop; 
		}
	}

	/// <summary>次のメニュー種別</summary>
	public static MenuType NextMenu { get { return nextMenu; } set { nextMenu = value; } }

	/// <summary>前回のメニューの残存</summary>
	public static bool IsDeadEnd {get{ return Instance.PrevMenuTypes.Count == 0; }}
	
	/// <summary>現在のメニューオブジェクト</summary>
	private MenuObject currentMenuObj;
	public MenuObject CurrentMenuObj { get { return currentMenuObj; } }
    
	/// <summary>前回のメニューオブジェクト</summary>
	private MenuObject prevMenuObj;

	/// <summary>ヘッダー</summary>
	[SerializeField] private MenuHeader header = null;
	public MenuHeader Header { get { return header; } }

	/// <summary>フッター</summary>
	[SerializeField] private MenuFooter footer = null;
	public MenuFooter Footer { get { return footer; } }

	/// <summary>背景コントローラー</summary>
	[SerializeField] private MenuBackGroundController backGroundController = null;
	public MenuBackGroundController BackGroundController { get { return backGroundController; } }

	/// <summary>ホームボタンアニメーション</summary>
	[SerializeField] private Animator homeButtonAnime = null;

	/// <summary>ホームボタンコンポーネント</summary>
	[SerializeField] private Button homeButton = null;

	/// <summary>タイトル表示用ボード</summary>
	[SerializeField] private GameObject titleBoard = null;

	/// <summary>タイトルネーム画像コンポーネント</summary>
	[SerializeField] private Image titleNameImage = null;

	/// <summary>メニュー変更で使用した種別を格納</summary>
	[SerializeField] private List<MenuType> PrevMenuTypes = new List<MenuType>();

	/// <summary>変更処理中</summary>
	private bool changingFlag = false;
	/// <summary>
	/// With no instance, reads return false and writes are ignored, so static callers need not
	/// check whether a Menu exists.
	/// </summary>
	public static bool IsChanging { 
		get { return Instance == null ? false : Instance.changingFlag; } 
		set {
			if(Instance != null) {
				Instance.changingFlag = value;
			}
		}
	}

	/// <summary>忙しさ判定（処理中）</summary>
	public static bool IsBusy {
		get {
			if (Instance == null) {
				return false;
			}

			// Busy while a scene change is pending or while either the current or the previous
			// menu object reports an animation.
			return IsChanging || Instance.IsAnimeMenuObjs();
		}
	}

	/// <summary>初期化処理</summary>
	protected override void Awake() {
		base.Awake();
	}

	/// <summary>開始処理</summary>
	private IEnumerator Start() {
		// ゲームの準備ができるまで待機
		yield return StartCoroutine(GameController.WaitForReady());

		// ログインの準備ができるまで待機
		yield return StartCoroutine(LoginController.WaitForInitialize());

		// ホームイベント
		homeButton.OnClickAsObservable()
			      .TakeUntilDestroy(gameObject)
				  .Subscribe(_ => {
						// With no current menu, or when the current menu's MoveHome returns true,
						// the button goes to MenuTop; a false return lets that menu handle home on
						// its own.
						if(currentMenuObj == null || currentMenuObj.MoveHome()) {
							ChangeMenu(MenuType.MenuTop);
						}
				  }).AddTo(gameObject);

		// メニュー開始
		this.StartMenu(Menu.NextMenu);
	}

	/// <summary>開始メニュー処理</summary>
	private void StartMenu(MenuType menuType) {
		// First load only: unlike LoadScene it leaves PrevMenuTypes alone, does not disable
		// buttons and finds the root object by its name.
		if (IsBusy) {
            return;
		}

		this.changingFlag = true;

        // The scene name is the enum name, so each MenuType opened here needs a scene with exactly
        // that name.
        var loadScene = SceneManager.LoadSceneAsync(menuType.ToString(), LoadSceneMode.Additive);
		// シーン読み込みが完了したかどうか
		this.ObserveEveryValueChanged(_ => loadScene.isDone)
			.Where(isDone => isDone)
			.Take(1)
			.Subscribe(_ => {

				// 変更した先のシーンのメニューオブジェクトを取得
				GameObject[] rootObjArray = SceneManager.GetSceneByName(menuType.ToString()).GetRootGameObjects();
				// The root object must be named exactly as the menu type; First throws if no root
				// object matches.
				MenuObject newMenuObject  = 
					rootObjArray.Where(x => x.name == menuType.ToString())
					            .Select(x => x.GetComponent<MenuObject>())
					            .First();
				        
				newMenuObject.gameObject.SetActive(true);
                newMenuObject.IsInitEnd = false;

				SelectMenu = menuType;

				// Here the background is handed over before Init, while LoadScene does it only
				// after a successful Init.
				newMenuObject.SetBackGround(this.backGroundController);

				// The footer is shown and the change flag cleared whether or not Init failed; only
				// success makes the object current.
				newMenuObject.Init(() =>
				{
					if(false == newMenuObject.IsInitFailed) {
						CurMenuType     = menuType;
						this.currentMenuObj = newMenuObject;
						InitMenuScene();
					}

					this.footer.gameObject.SetActive(true);
					changingFlag = false;
				});

			}).AddTo(gameObject);
	}

	/// <summary>メニュー変更処理</summary>
	public void ChangeMenu(int menuTypeId) {
		// The integer is cast straight to MenuType with no range check.
		ChangeMenu((MenuType)menuTypeId);
	}

	/// <summary>メニュー変更処理</summary>
	public void ChangeMenu(MenuType menuType)
	{
		ChangeMenu(menuType, false);
	}

	/// <summary>メニュー変更処理</summary>
	public void ChangeMenu(MenuType menuType, bool isDeadEnd)
	{
		// A dead-end change empties the stack here, and LoadScene then skips the push, so PrevMenu
		// afterwards falls back to MenuTop.
		if (isDeadEnd)
		{
			this.ResetPrev();
		}

		// Any active touch other than finger 0 cancels the request; a dead-end reset above has
		// already taken effect by then.
		foreach (var touch in Input.touches)
		{
			if (touch.fingerId != 0)
			{
				return;
			}
		}

		// A request for the menu already shown is ignored.
		if (Menu.IsBusy || Menu.CurMenuType == menuType) {
			return;
		}
		SingletonMonoBehaviour<CardPopUpWindow>.Instance.ResetAllPopUp();

		// Set before loading so IsBusy rejects further requests until the Init callback clears it.
		this.changingFlag = true;

		// シーンロード
		this.LoadScene(menuType, isDeadEnd);
	}

	/// <summary>直前のメニューリストをリセットする</summary>
	private void ResetPrev()
	{
		this.PrevMenuTypes.Clear();
	}

	/// <summary>直前のメニュー</summary>
	public void PrevMenu() {

		// 処理中
		if(IsBusy) {
			return;
		}

		//前のメニューのイベントがあれば実行
		if (this.currentMenuObj != null && this.currentMenuObj.prevEvent != null && this.currentMenuObj.prevEvent() == true) {
			// A true return from prevEvent means the menu handled back itself, so no scene change
			// happens.
			return;

		}

		// 変更しようとしているメニューが同一ならば処理せず
		if (CurMenuType != PrevSelectMenu)
		{
			// Only runs when the back target differs from the current menu; otherwise nothing
			// happens and the stack stays as it is.
			this.changingFlag = true;

			//戻る前のメニューの終了イベントを実行
			if (this.currentMenuObj != null && this.currentMenuObj.prevEndEvent != null) {
				this.currentMenuObj.prevEndEvent();
			}

			// シーンロード
			this.LoadScene(PrevSelectMenu, false, true);
		}
	}

	/// <summary>シーンロード</summary>
	private void LoadScene(MenuType menuType, bool isDeadEnd = false, bool isPrev = false) {

		// Buttons stay disabled until InitMenuScene re-enables them after success, or the failure
		// branch does.
		this.SetEnableButtons(false);

		var loadScene = SceneManager.LoadSceneAsync(menuType.ToString(), LoadSceneMode.Additive);

		// 前回メニュー格納
	    if (!isPrev && !isDeadEnd)
	    {
		    // Forward changes push the menu being left; e.g. going from A to B adds A to the top.
		    this.PrevMenuTypes.Add(CurMenuType);
		   }

	    // ホームならツリーをクリア
	    if (menuType == MenuType.MenuTop) {
		    // Runs after the push, so the stack is always empty once MenuTop is the target.
		    this.PrevMenuTypes.Clear();
	    }
		
        // シーン読み込みが完了したかどうか
	    this.ObserveEveryValueChanged(_ => loadScene.isDone)
		    .Where(isDone => isDone)
		    .Take(1)
		    .Subscribe(_ => {

				// 変更した先のシーンのメニューオブジェクトを取得
				GameObject[] rootObjArray = SceneManager.GetSceneByName(menuType.ToString()).GetRootGameObjects();
				// Unlike StartMenu, this takes the first root object that has a MenuObject
				// component, whatever its name.
				MenuObject newMenuObj  = 
					rootObjArray.Where(x => x.GetComponent<MenuObject>() != null)
								.Select(x => x.GetComponent<MenuObject>())
								.First();

			    newMenuObj.gameObject.SetActive(true);
                newMenuObj.IsInitEnd = false;
                SelectMenu = menuType;

                newMenuObj.Init(() => {
                    if(false == newMenuObj.IsInitFailed) {

                        // The pop waits for a successful Init, so a failed back navigation keeps
                        // its target on the stack.
                        if(isPrev && 0 < this.PrevMenuTypes.Count) {
                            this.PrevMenuTypes.RemoveAt(PrevMenuTypes.Count - 1);
                        }

						newMenuObj.SetBackGround(this.backGroundController);

                        CurMenuType = menuType;
                        // The old menu is kept as prevMenuObj so InitMenuScene can play its out
                        // animation.
                        this.prevMenuObj = this.currentMenuObj;
                        this.currentMenuObj = newMenuObj;
				    
                        this.InitMenuScene();
                    }
                    else {
						// 初期化エラー
                        newMenuObj.InitError(null);

						//現在のシーンに対して初期化前に入れる
						if (menuType != MenuType.MenuTop && !isPrev && !isDeadEnd) {
							// Undoes the push made for a forward change. MenuTop is excluded
							// because its stack was already cleared, and there would be nothing to
							// remove.
							this.PrevMenuTypes.RemoveAt(PrevMenuTypes.Count - 1);
						}

                        // メニュー解放
                        SceneManager.UnloadScene(newMenuObj.name);
                        // After a failure the previous menu stays current, so its buttons are
                        // simply turned back on.
                        this.SetEnableButtons(true);
                    }

                    // Cleared on both branches, which ends the busy state begun in ChangeMenu or
                    // PrevMenu.
                    this.changingFlag = false;
                });

			}).AddTo(gameObject);
	}

	/// <summary>新規メニューシーン初期化処理</summary>
	private void InitMenuScene() {

		// BGM
		BgmManager.Change(currentMenuObj.BgmType);

		// ヘッダー変更
		this.SetHeader(currentMenuObj);

		// Marked finished before the animations start.
		this.currentMenuObj.IsInitEnd = true;

		// 前回メニューのアウトアニメ
		if (prevMenuObj != null) {
			prevMenuObj.OutAnim();
		}

		// 新規メニューのインアニメ
		currentMenuObj.InAnim();
		
		// フッター変更
		this.FooterChange();

		// ボタン押せるように
		this.UpdateAsObservable()
			.Where(_ => !IsBusy)
			.Take(1)
			.Subscribe (_ => {
				SetEnableButtons (true);
			}).AddTo (gameObject);
		// フェードイン
		TransitionManager.Instance.FadeIn (0.2f, Color.black, () => {
			// After a 0.2-second fade from black, a collection and an unused-asset unload free
			// memory held by the menu that was left.
			System.GC.Collect ();
			Resources.UnloadUnusedAssets ();
		});
	}

	/// <summary>タイトルスプライトをセットする</summary>
	public void SetTitleSprite(Sprite sprite)
	{
		// null以外なら表示して置き換え
		if (sprite != null)
		{
			this.titleBoard.SetActive(true);
			this.titleNameImage.sprite = sprite;
         	this.titleNameImage.SetNativeSize();

			// Picks the title-board animation on layer 1 from its start, depending on whether the
			// home button is shown.
			if (homeButton.gameObject.activeSelf)
				this.homeButtonAnime.Play("InBoard", 1, 0);
			else
				this.homeButtonAnime.Play("InBoardUp", 1, 0);
		}
		// nullなら置き換えて非表示
		else
		{
			this.titleNameImage.sprite = null;
			this.titleBoard.SetActive(false);
		}
	}

	/// <summary>タイトルスプライトを取得する</summary>
	public Sprite GetTitleSprite()
	{
		if (this.titleNameImage.sprite != null)
		{
			return this.titleNameImage.sprite;
		}
		return null;
	}

    /// <summary>メニューヘッダーとフッターとBGのキャンバス有効フラグ変更処理</summary>
    public void ChangeActiveCanvas(bool isActive) {
        // Toggles header, footer and background together, for example around a full-screen view.
        this.Header.gameObject.SetActive(isActive);
        this.Footer.gameObject.SetActive(isActive);
        this.BackGroundController.gameObject.SetActive(isActive);
    }

    /// <summary>ホームボタン有効情報設定処理</summary>
    public void SetHomeButton(bool isExist) {
		if (isExist) {
			homeButton.gameObject.SetActive(true);
			// The button's appear animation plays on layer 0 only when it is shown.
			homeButtonAnime.Play("InButton", 0);
		}
		else {
			homeButton.gameObject.SetActive(false);
		}
	}

	/// <summary>ヘッダー設定処理</summary>
	private void SetHeader(MenuObject menuObj) {

		// ヘッダ－表示情報変更
		switch (menuObj.HeaderType) {
			// For header, home button and title board, only Hide or Show changes state; None keeps
			// whatever the previous menu left.
			case ChangeType.Hide:
			    this.header.gameObject.SetActive(false);
			    break;
			case ChangeType.Show:
			    this.header.gameObject.SetActive(true);
			    break;
		}

		// ホームボタン表示情報変更
		switch (menuObj.HomeButtonType) {
			case ChangeType.Hide: SetHomeButton(false); break;
			case ChangeType.Show: SetHomeButton(true); break;
		}

		// タイトルボード情報変更
		switch (menuObj.TitleBoardType) {
			case ChangeType.Hide:
			    this.titleBoard.SetActive (false);
			    break;
			case ChangeType.Show:
			    // Show goes through SetTitleSprite, so a menu whose TitleSprite is null gets the
			    // board hidden.
			    this.SetTitleSprite(menuObj.TitleSprite);
			    break;
		}
	}

	/// <summary>フッター切り替え処理</summary>
	private void FooterChange() {
		// 押下処理のリセット
		this.footer.ResetAction();
		// 右ボタン処理登録
		this.footer.ReturnEvent   += currentMenuObj.OnReturn;
		// Return calls the menu's OnReturn first, then PrevMenu, in subscription order.
		this.footer.ReturnEvent   += this.PrevMenu;
		// 左ボタン処理登録
		this.footer.DecisionEvent += currentMenuObj.OnDecision;
		// フッター設定
		this.footer.SetType(currentMenuObj.FooterType);
	}

	/// <summary>メニューオブジェクトがアニメーション中か</summary>
	private bool IsAnimeMenuObjs() {
		// True if either the current or the previous menu object is animating.
		return ((this.currentMenuObj != null && this.currentMenuObj.IsAnime) ||
		        (this.prevMenuObj    != null && this.prevMenuObj.IsAnime)    ) ? true : false;
	}

	/// <summary>UIボタンの有効、無効設定処理</summary>
	private void SetEnableButtons(bool isEnable) {
		footer.SetEnableButtons(isEnable);
		// Disabling the Button component stops its clicks without hiding it.
		homeButton.enabled = isEnable;
	}

	protected override void OnDestroy() {

		// BGM停止
		BgmManager.Stop();

		// 全てのポップアップ解除
		if(SingletonMonoBehaviour<CardPopUpWindow>.Instance != null) {
			// Popups are cleared only if that singleton still exists during teardown.
			SingletonMonoBehaviour<CardPopUpWindow>.Instance.ResetAllPopUp();
		}

		Scenario.ScenarioListApi.Release();

		// 未参照アセットの解放
		Resources.UnloadUnusedAssets();

		base.OnDestroy();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false && LoginController.IsGetUserInfo == true)
		{
		}
	}

}
