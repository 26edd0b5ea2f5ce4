/*
 * Singleton that drives the network boot, account entry or login, user info fetch, tutorial
 * completion and live resume through NetworkManager. Each request takes completed and error
 * callbacks. On failure NwErrorProcess.Analyze runs first, and its callback chooses between
 * retrying, reporting the error or returning to the Top scene. Static flags record state for other
 * code, and WaitForInitialize polls IsGetUserInfo. Reset clears that flag along with game data and
 * several managers, and ReturnTop combines Reset with a fade back to Top.
 */
using VELBEVEX;
using VELBEVEX.Network;
using Purchase;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginController : SingletonMonoBehaviour<LoginController>
{
	/// <summary>
	/// Cast directly from the server's status_code, so 0 is Succeeded, 1 AlreadyRegist and 2
	/// KtidFailed.
	/// </summary>
	public enum TutorialEndStatus
	{
		Succeeded,
		AlreadyRegist,
		KtidFailed
	}

	private static NwAuthBase Auth => SingletonClass<NetworkSetting>.Instance.Auth;

	public static bool IsBusy
	{
		get;
		private set;
	}

	public static bool IsInitialized => NetworkSetting.IsFinishedBootConnect;

	public static bool IsExistAccount => Auth.IsLoginEnabled;

	public static bool IsLogin => Auth.IsLogin;

	public static bool IsGetUserInfo
	{
		get;
		private set;
	}

	public static bool IsLoginKtid
	{
		get;
		private set;
	}

	public static bool IsLoginLandalin
	{
		get;
		private set;
	}

	private void Start()
	{
		// IsBusy mirrors each boolean pushed by the connection observable for as long as this
		// object lives.
		NetworkManager.OnConnectionObservable.Subscribe(delegate(bool b)
		{
			IsBusy = b;
		}).AddTo(base.gameObject);
	}

	/// <summary>
	/// After error analysis it calls itself again with no retry limit; success needs no callback.
	/// </summary>
	public void Initialize()
	{
		NetworkManager.Initialize(delegate(NetworkError err)
		{
			if (err != null)
			{
				NwErrorProcess.Analyze(err, delegate
				{
					Initialize();
				});
			}
		});
	}

	/// <summary>
	/// Uses the cached DefaultAsset when present. Otherwise it loads the bundle and caches it. A
	/// null result shows a download error whose confirmation retries, so completedEvent runs only
	/// once the asset exists.
	/// </summary>
	public static void GetDefaultAsset(Action completedEvent)
	{
		if (SingletonClass<GameData>.Instance.DefaultAsset != null)
		{
			completedEvent();
			return;
		}
		LoaderManager.LoadData(GameMaster.GetData<AssetName>().DefaultAssetBundlePath, delegate(string assetName, DefaultAssetBundle asset)
		{
			if (null != asset)
			{
				SingletonClass<GameData>.Instance.DefaultAsset = asset;
				completedEvent();
			}
			else
			{
				PopupWindowManager.Error(SystemErrorType.DownloadAsset, delegate
				{
					GetDefaultAsset(completedEvent);
				}, PopupWindow.SizeType.Small);
			}
		});
	}

	public static void Reset()
	{
		IsGetUserInfo = false;
		SingletonClass<GameData>.Instance.Refresh();
		NetworkManager.Reset();
		PurchaseManager.Reset();
		AssetLoadExtention.Reset();
		EventLiveTopController.SelectEventId = 0;
	}

	/// <summary>
	/// Coroutine that yields until the singleton exists and then until GetUserInfo has succeeded;
	/// it never finishes if that request never succeeds.
	/// </summary>
	public static IEnumerator WaitForInitialize()
	{
		while (null == SingletonMonoBehaviour<LoginController>.Instance)
		{
			yield return null;
		}
		while (!IsGetUserInfo)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Chooses Login when Auth says a login is possible, otherwise Entry; both lead to the same
	/// flags and completion.
	/// </summary>
	public void ExecEntryOrLogin(Action completedEvent, Action errorEvent)
	{
		if (Auth.IsLoginEnabled)
		{
			Login(completedEvent, errorEvent);
		}
		else
		{
			Entry(completedEvent, errorEvent);
		}
	}

	public void Login(Action completedEvent, Action errorEvent = null)
	{
		NetworkManager.ExecLogin(delegate(NetworkError err)
		{
			if (err == null)
			{
				// Login flags and client state keys come from CmdLogin output; Entry reads the
				// same command's data.
				IsLoginKtid = NetworkManager.CmdLogin.Data.OutParam.is_login_ktid;
				IsLoginLandalin = NetworkManager.CmdLogin.Data.OutParam.is_login_landalin;
				SingletonClass<GameData>.Instance.SetStateKeys(NetworkManager.CmdLogin.Data.OutParam.client_statekey);
				completedEvent();
			}
			else
			{
				NwErrorProcess.Analyze(err, delegate
				{
					// Non-Others errors go to the optional errorEvent. LOGIN_PASSWORD_ERROR resets
					// the user and tutorial, then shows AlreadyMigration and fades to Top. Any
					// other Others error gets no further action.
					if (err.Type != NetworkError.ErrorType.Others)
					{
						errorEvent?.Invoke();
					}
					else if (err.ServerErrorType == NetworkError.OtherErrorType.LOGIN_PASSWORD_ERROR)
					{
						NetworkManager.ResetUser();
						Tutorial.TutorialManager.Reset();
						PopupWindowManager.Error(SystemErrorType.AlreadyMigration, delegate
						{
							SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.3f, Color.black, delegate
							{
								SceneManager.LoadScene("Top");
							});
						}, PopupWindow.SizeType.Small);
					}
				});
			}
		});
	}

	public void Entry(Action completedEvent, Action errorEvent)
	{
		NetworkManager.ExecEntry(delegate(NetworkError err)
		{
			if (err == null)
			{
				IsLoginKtid = NetworkManager.CmdLogin.Data.OutParam.is_login_ktid;
				IsLoginLandalin = NetworkManager.CmdLogin.Data.OutParam.is_login_landalin;
				SingletonClass<GameData>.Instance.SetStateKeys(NetworkManager.CmdLogin.Data.OutParam.client_statekey);
				completedEvent();
			}
			else
			{
				NwErrorProcess.Analyze(err, delegate
				{
					errorEvent();
				});
			}
		});
	}

	public void TutorialEnd(string nickName, Action completedEvent, Action errorEvent)
	{
		// Sends the nickname with the tutorial gacha card index from saved data.
		NwCmdTutorialEnd cmd = new NwCmdTutorialEnd(nickName, UserDataLoader.SaveData.TutorialGachaCardIndex);
		NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
		{
			if (error == null)
			{
				// Succeeded and AlreadyRegist both complete; KtidFailed resends the same request
				// recursively; any other code does nothing.
				TutorialEndStatus statusCode = (TutorialEndStatus)cmd.Data.OutParam.status_code;
				switch (statusCode)
				{
				case TutorialEndStatus.Succeeded:
					completedEvent();
					break;
				case TutorialEndStatus.AlreadyRegist:
					completedEvent();
					break;
				case TutorialEndStatus.KtidFailed:
					TutorialEnd(nickName, completedEvent, errorEvent);
					break;
				}
			}
			else
			{
				NwErrorProcess.Analyze(error, delegate
				{
					// Non-Others errors resend the request. NICKNAME_IS_INIQUITY shows the
					// localized message and then calls errorEvent. Other Others errors stop here.
					if (error.Type != NetworkError.ErrorType.Others)
					{
						TutorialEnd(nickName, completedEvent, errorEvent);
					}
					else if (error.ServerErrorType == NetworkError.OtherErrorType.NICKNAME_IS_INIQUITY)
					{
						PopupWindowManager.Open(TextManager.Get(error.ErrorMessage), delegate
						{
							errorEvent();
						});
					}
				});
			}
		});
	}

	public void GetUserInfo(Action completedEvent, Action errorEvent = null)
	{
		NwCmdTitleGetUser cmd = new NwCmdTitleGetUser();
		NetworkManager.ExecCmd(cmd, delegate(NetworkError err)
		{
			if (err == null)
			{
				// Set before SetUserInfo runs, so WaitForInitialize can resume before
				// completedEvent is called.
				IsGetUserInfo = true;
				SingletonClass<GameData>.Instance.SetUserInfo(cmd.Data.OutParam, completedEvent);
			}
			else
			{
				NwErrorProcess.Analyze(err, delegate
				{
					errorEvent?.Invoke();
				});
			}
		});
	}

	public void RetryLivePlay(Action completedEvent, Action errorEvent)
	{
		// DeckId is one-based and SelectIdx zero-based: DeckId 3 selects index 2.
		SingletonClass<DeckDataManager>.Instance.SelectIdx = LivePlayData.SaveData.DeckId - 1;
		List<string> list = new List<string>();
		NwCmdLiveResume nwCmdLiveResume = new NwCmdLiveResume(LivePlayData.SaveData.MasterId, LivePlayData.SaveData.DeckId, list);
		nwCmdLiveResume.SucceededEvent = delegate(NwDataLiveResume.OutParameter data)
		{
			LivePlayData.Set(data);
		};
		NetworkManager.ExecCmd(nwCmdLiveResume, delegate(NetworkError err)
		{
			if (err == null)
			{
				completedEvent();
			}
			else
			{
				NwErrorProcess.Analyze(err, delegate
				{
					// Non-Others errors retry the resume; Others errors go to errorEvent.
					if (err.Type != NetworkError.ErrorType.Others)
					{
						RetryLivePlay(completedEvent, errorEvent);
					}
					else
					{
						errorEvent();
					}
				});
			}
		});
	}

	public void ReturnTop()
	{
		Reset();
		PopupWindowManager.CloseAll();
		SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.6f, Color.black, delegate
		{
			SceneManager.LoadScene("Top");
		});
	}
}
