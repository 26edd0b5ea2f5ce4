/*
 * Runs the title screen. Once the game controller is ready, it shows the version, makes sure login
 * is initialized and plays the title sounds. It then wires four buttons, which mostly react only
 * while the player is neither logged in nor busy. A title tap goes through the use-policy window
 * to one of three routes: an existing login, a login for a known account, or the tutorial. After
 * login and any registration, it fetches user info, downloads shared assets, and then either
 * resumes an interrupted live or loads the menu scene. Failed steps retry by calling the same
 * method again, either directly or from a retry popup.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UniRx;
using Live;
using VELBEVEX;
using CRI.Adx2;
using Tutorial;
using MonoBehaviourExtension;

public class Top : SingletonMonoBehaviour<Top> {

	[SceneName(true)]
	[SerializeField] string menuSceneName;
	[SerializeField] Button touchNext;
	[SerializeField] Button deleteCacheButton;
	[SerializeField] GameObject registObj;
	[SerializeField] TopUsePolicyWindow usePolicyWindow;
	[SerializeField] Button newGameButton;
	[SerializeField] Button continueGameButton;
	[SerializeField] MigrationLandalin migrationLandalin;
	[SerializeField] RegistGame registGame;
	[SerializeField] RegistLandalin registLandalin;
	[SerializeField] Text versionText;
	[SerializeField] DownloadWindow downloadWindow;
	[SerializeField] TopDebug debug;
	
	/// <summary>
	/// Reset to false in Start. While true, it lets the title-tap and cache-delete buttons through
	/// even when logged in or busy; the new-game and continue buttons ignore it.
	/// </summary>
	public bool IsAbsoluteStep { get; set; }
	/// <summary>
	/// Static, so it outlives this object. It is set once the registration window has been shown,
	/// and while it stays true OnLoginCompleted skips that window.
	/// </summary>
	public static bool isCheckLandalinLogin;
	/// <summary>
	/// With D2 the index is zero-padded, so 0 becomes "vo_skill_00".
	/// </summary>
	const string voiceNameFormat = "vo_skill_{0:D2}";
	bool IsEnabledButton {
		get { return !LoginController.IsLogin && !LoginController.IsBusy; }
	}
	/// <summary>
	/// Number of silent retries in ExecTutorialAssetDownload. With 3, failures at counts 0, 1 and 2
	/// retry at once, and a failure at count 3 shows the popup, so four attempts run before the
	/// player is asked.
	/// </summary>
	int retryCount = 3;

	IEnumerator Start () {
		// Waits for the game controller before touching any other manager.
		yield return StartCoroutine(GameController.WaitForReady());
		versionText.text = string.Format("Ver {0}", PluginManager.GetBundleVersion());
		// Clears user info that was already fetched, so GetUserData, which only fetches when
		// IsGetUserInfo is false, fetches fresh data on this visit.
		if(LoginController.IsGetUserInfo)  LoginController.Reset();
		Input.multiTouchEnabled = false;
		Menu.NextMenu = MenuType.MenuTop;
		TransitionManager.Instance.FadeIn(0.2f, Color.black);
		IsAbsoluteStep = false;
		if(!LoginController.IsInitialized) {
			LoginController.Instance.Initialize();
			// Polls once per frame until initialization finishes.
			while(!LoginController.IsInitialized) { yield return null; }
		}
		CriSoundManager.Instance.PlayLocal(SoundSe.jin_title_01);
		CriSoundManager.Instance.PlayLocal(string.Format(voiceNameFormat, 0));
		// Each subscription is tied to this object with AddTo, so it is disposed when the object
		// is destroyed.
		touchNext
			.OnClickAsObservable()
			.Where(_ => IsEnabledButton || IsAbsoluteStep)
			.Subscribe(_ => {
				// The default asset is fetched before the policy window opens, and OnTouchNext
				// runs only from the window's callback.
				LoginController.GetDefaultAsset(() => {usePolicyWindow.Open(OnTouchNext);});
			}).AddTo(gameObject);
		deleteCacheButton
			.OnClickAsObservable()
			.Where(_ => IsEnabledButton || IsAbsoluteStep)
			.Subscribe(_ => {OnDeleteAsset();}).AddTo(gameObject);
		newGameButton
			.OnClickAsObservable()
			.Where(_ => IsEnabledButton)
			.Subscribe(_ => {
				CriSoundManager.Instance.PlayLocal(SoundSe.se_decision_01);
				OnNextTutorial();
			}).AddTo(gameObject);
		continueGameButton
			.OnClickAsObservable()
			.Where(_ => IsEnabledButton)
			.Subscribe(_ => {
				migrationLandalin.Open(OnCompletedMigration);
			}).AddTo(gameObject);
		GameController.Instance.SetFixedTime();
		// If the tutorial is already completed, it is advanced here, and Entry runs only when the
		// callback reports the end.
		if (TutorialManager.Instance != null && TutorialManager.IsCompleted()) {
			TutorialManager.Next((isEnd) => { if(isEnd) Entry(); } );
		}
	}

	void OnTouchNext()
	{
		if(LoginController.IsLogin) {
			OnLoginCompleted();
		} else if(LoginController.IsExistAccount) {
			TutorialManager.End();
			Login();
		} else {
			StartTutorial();
		}
	}

	// tutorial
	void StartTutorial() {

		UserDataLoader.SaveData.IsHighQuality = false;
		GameController.Instance.SetFixedTime();
		// Start shows the registration object, Completed goes to Entry, and any other progress
		// fetches user info and then resumes the tutorial.
		TutorialManager.CheckProgress(type => {
			switch (type) {
			case ActionType.Start:
				registObj.SetActive(true);
				break;
			case ActionType.Completed:
				Entry();
				break;
			default:
				LoginController.Instance.GetUserInfo(() => { TutorialManager.Resume(); }, null);
				break;
			}
		} );
	}

	void Entry() {
		LoginController.GetDefaultAsset(() => {
			LoginController.Instance.Entry(RegistGame, () => {});
		});
	}

	void OnNextTutorial() {
		registObj.SetActive(false);
		// start_sceneのダウンロードが始まるので、ボタンonを非活性にする
		touchNext.interactable = false;
		deleteCacheButton.interactable = false;
		// Runs after the tutorial assets download: it fetches user info, then advances the
		// tutorial.
		Action completedEvent = () => {
			LoginController.Instance.GetUserInfo(() => { TutorialManager.Next(null); }, null);
		};
		ExecTutorialAssetDownload(completedEvent);
	}

	// migration
	void OnCompletedMigration() {
		TutorialManager.End();
		Login();
	}

	/// <summary>
	/// Passes itself as the second callback, so that path calls GetUserData again; that call does
	/// nothing once IsGetUserInfo is true. Success goes on to LoadAssetDatas.
	/// </summary>
	void GetUserData() {
		if(!LoginController.IsGetUserInfo) {
			LoginController.Instance.GetUserInfo(LoadAssetDatas, GetUserData);
		}
	}

	/// <summary>
	/// Uses the same self-retry pattern. On success, a login with IsLoginKtid finishes directly,
	/// and otherwise the player registers.
	/// </summary>
	void Login() {
		if(!LoginController.IsLogin) {
			LoginController.Instance.Login(() => {
				if(LoginController.IsLoginKtid) {
					OnLoginCompleted();
				} else {
					RegistGame();
				}
			}, Login);
		}
	}

	/// <summary>
	/// Saves local data before registration. The nickname is sent with TutorialEnd, which lists
	/// RegistGame as its second callback, so that path reopens registration.
	/// </summary>
	void RegistGame() {
		UserDataLoader.Save();
		registGame.Regist(nickname => {
			LoginController.Instance.TutorialEnd(nickname, () => {
				this.DelayTime(0.1f, OnLoginCompleted);
			}, RegistGame);
		});
	}

	void OnLoginCompleted() {
		// bnid登録判定
		if(!LoginController.IsLoginLandalin && !isCheckLandalinLogin) {
			RegistLandalin regist = Instantiate(registLandalin);
			regist.Open(GetUserData);
			isCheckLandalinLogin = true;
			return;
		}
		GetUserData();
	}

	// データを全て処理した後にLobby移動前に行うDL処理
	void LoadAssetDatas() {
		ExecDownload(() => {
			this.DelayTime(0.1f, () => {
				// With no pending retry it goes straight to the menu; otherwise the server is
				// asked for the retry data first.
				if(!LivePlayData.IsRetry) {
					JumpMenuScene();
				} else {
					// ライブの復元機能
					LoginController.Instance.RetryLivePlay(() => {
						// リトライを聞く
						PopupWindowManager.Open(
							TextManager.Get(TextType.Top.ResumeLiveConfirm),
							ResumeLive,
							() => {
								// loading情報が残らないようにライブを復元しない時にリトライ情報を削除する
								LivePlayData.CoundNotRetry();
								JumpMenuScene();
							},
							null,
							PopupWindow.ButtonSpriteType.Selection,
							PopupWindow.SizeType.Small);
					}, () =>
					{
						// loading情報が残らないようにAPIにリトライ情報がない場合にリトライ情報を削除する
						LivePlayData.CoundNotRetry();
						JumpMenuScene();
					});
				}
			});
		});
	}

	void ResumeLive() {
		// ライブリトライ情報をもとに最新のLive情報を取得する
		var liveSceneName = string.Empty;
		// The closure reads liveSceneName when it runs, and the branches below assign it before
		// any load starts. On failure, the error popup reruns ResumeLive.
		Action<bool> finished = isSucceeded => {
			if(isSucceeded) {
				TransitionManager.Instance.FadeOut(0.6f, Color.white, () => {
					UnityEngine.SceneManagement.SceneManager.LoadScene(liveSceneName);
				});
			} else {
				PopupWindowManager.Error(SystemErrorType.DownloadAsset, ResumeLive, PopupWindow.SizeType.Small);
			}
		};

		// The 2D and movie play modes both load through LoadLive2DData, with the flag false or
		// true. Any other mode falls back to the user's PlayLiveTwoD setting.
		if(LivePlayData.SaveData.PlayMode == PlayType.TwoDLiveGame.GetHashCode()) {
			liveSceneName = SceneName.Live2D.ToString();
			LiveData.LoadLive2DData(isSucceeded => finished(isSucceeded), false);
		} else if(LivePlayData.SaveData.PlayMode == PlayType.MovieLiveGame.GetHashCode()){
			liveSceneName = SceneName.LiveMovie.ToString();
			LiveData.LoadLive2DData(isSucceeded => finished(isSucceeded), true);
		} else if (!UserDataLoader.SaveData.PlayLiveTwoD) {
			liveSceneName = SceneName.Live.ToString();
			LiveData.LoadLiveData(isSucceeded => finished(isSucceeded));
		} else {
			liveSceneName = SceneName.Live2D.ToString();
			LiveData.LoadLive2DData(isSucceeded => finished(isSucceeded), false);
		}
	}

	void JumpMenuScene() {
		TransitionManager.Instance.FadeOut(0.6f, Color.black, () => {
			UnityEngine.SceneManagement.SceneManager.LoadScene(menuSceneName);
		});
	}

	void ExecTutorialAssetDownload(Action completedEvent, int currentRetryCount = 0) {
		var isDownloadingError = false;
		// The three loads start together and share one error flag; the flag is checked only once
		// the download animation finishes.
		TutorialManager.LoadAllAssets(() => {}, () => { isDownloadingError = true;});
		TutorialManager.LoadBannerTextures(() => {}, () => { isDownloadingError = true;});
		TutorialManager.LoadAllCpks(() => {}, () => { isDownloadingError = true;});

		downloadWindow.gameObject.SetActive(true);
		StartCoroutine(downloadWindow.PlayDownloadAnime(() => {
			if(!isDownloadingError) {
				completedEvent();
			} else if(retryCount <= currentRetryCount) {
				PopupWindowManager.Open(
					TextManager.Get(TextType.Top.LoadAssetFailedMessage),
					() => ExecTutorialAssetDownload(completedEvent),
					null,
					null,
					PopupWindow.ButtonSpriteType.Retry,
					PopupWindow.SizeType.Normal);
			} else {
				ExecTutorialAssetDownload(completedEvent, currentRetryCount+1);
			}
		}));
	}

	/// <summary>
	/// Has no silent retries: any failure goes straight to the retry popup.
	/// </summary>
	void ExecDownload(Action completedEvent) {
		CriSoundManager.Instance.PlayLocal(SoundSe.se_decision_01);
		var isDownloadingError = false;
		BgmManager.DownloadAll(() => {}, () => isDownloadingError = true);
		BrandDataManager.DowndloadBrandDataList(() => {}, () => isDownloadingError = true);
		TipsManager.LoadAllAssets(() => {}, () => isDownloadingError = true);
		Manual.ManualManager.LoadAllAssets(() => {}, () => isDownloadingError = true);
		downloadWindow.gameObject.SetActive(true);
		StartCoroutine(downloadWindow.PlayDownloadAnime(() => {
			if(!isDownloadingError) {
				completedEvent();
			} else {
				PopupWindowManager.Open(
				TextManager.Get(TextType.Top.LoadAssetFailedMessage),
				() => ExecDownload(completedEvent),
				null,
				null,
				PopupWindow.ButtonSpriteType.Retry,
				PopupWindow.SizeType.Normal);
			}
		}));
	}

	// cache削除
	void OnDeleteAsset() {
		// Nothing is cleared unless the player confirms. On confirm it unloads unused assets,
		// clears Unity's asset-bundle cache, deletes downloaded CPK files, and then reports
		// completion.
		var message = TextManager.Get(TextType.Top.CacheClearConfirm);
		System.Action completed = () => {
			// プレハブとスクリプタブルオブジェクトを開放
			Resources.UnloadUnusedAssets();
			// Caching.CleanCache is tried once; it fails while a bundle is loaded or the cache is in use.
			var result = Caching.CleanCache();
			LHDebug.Log("CleanCache is " + result);
			CriCpkLoader.DeleteAllDownloadfiles();
			PopupWindowManager.Open(TextManager.Get(TextType.Top.CacheClearMessage), null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
		};
		var canceled = new Action(() => {});
		PopupWindowManager.Open(message, completed, canceled, null, PopupWindow.ButtonSpriteType.Selection, PopupWindow.SizeType.Small);
	}
}
