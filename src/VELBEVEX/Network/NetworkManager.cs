/*
 * Acts as a static entry point to the network layer. Awake initializes NetworkSetting, then
 * restores saved credentials from PlayerPrefs into the shared Auth object. Requests are queued on
 * NetworkSetting's shared Request object with AddCmd and sent with Request. Each command's
 * SucceededEvent is set just before queueing, so it writes decrypted results into Auth or
 * NetworkSetting. ExecCmd refuses commands until the boot call has finished. Entry and migration
 * store new credentials and save them locally, and login runs a token command followed by a login
 * command. The four cmd fields are reused across calls, so each call replaces their handlers
 * rather than adding to them.
 */
namespace VELBEVEX.Network
{
	using UnityEngine;
	using System;
	using UniRx;

    /// <summary>
    /// APIクライアントのクラス.
    /// </summary>
    public class NetworkManager : SingletonMonoBehaviour<NetworkManager>
	{
        #region [vars]

		/// <summary>
		/// サーバへの接続状態
		/// </summary>
		private static UniRx.IObservable<bool> connectionObservable;
		
		/// <summary>
		/// ローカル保存データ
		/// </summary>
		private static NetworkSaveData localSaveData = new NetworkSaveData();

		/// <summary>
		/// 起動時通信クラス
		/// </summary>
		private static NwCmdApplicationBoot cmdBoot = new NwCmdApplicationBoot();

		/// <summary>
		/// セッション情報通信クラス
		/// </summary>
		private static NwCmdUserToken cmdToken = new NwCmdUserToken();

		/// <summary>
		/// アカウント作成通信クラス
		/// </summary>
		private static NwCmdUserEntry cmdEntry = new NwCmdUserEntry();

		/// <summary>
		/// ログイン通信クラス
		/// </summary>
		private static NwCmdUserLogin cmdLogin = new NwCmdUserLogin();

        #endregion


        #region [public static properties]

		/// <summary>
		/// ネットにの接続状態監視用オブジェクト
		/// </summary>
		public static UniRx.IObservable<bool> OnConnectionObservable
		{
			// Stays null until Start has run, so subscribing earlier fails.
			get { return connectionObservable; }
		}

		/// <summary>
		/// ログイン通信クラス
		/// </summary>
		public static NwCmdUserLogin CmdLogin
		{
			get { return cmdLogin; }
		}

        #endregion


        #region [local properties]

		/// <summary>
		/// ネットワーク通信のリクエストクラスのプロパティ
		/// </summary>
		private static NwRequestBase Request
		{
			// Each static accessor reads NetworkSetting.Instance on every call; all of them return
			// null until NetworkSetting.Initialize has created the instances.
			get { return NetworkSetting.Instance.Request; }
		}

		/// <summary>
		/// ネットワーク認証のクラスのプロパティ
		/// </summary>
		private static NwAuthBase Auth
		{
			get { return NetworkSetting.Instance.Auth; }
		}
		
		/// <summary>
		/// ネットワーク通信のデータ暗号化クラスのプロパティ
		/// </summary>
		private static NwEncryptBase NwEncrypter
		{
			get { return NetworkSetting.Instance.Encrypt; }
		}

		/// <summary>
		/// エラーメッセージを返す
		/// </summary>
		private static string ErrorMessage
		{
			get
			{
				// Returns the numeric ErrorId of the last request as text, or an empty string when
				// Request.Error is null.
				return (Request.Error == null) ? string.Empty : Request.Error.ErrorId.ToString();
			}
		}

		/// <summary>
		/// 認証情報を保存するKey文字列のプロパティ<br />
		/// 保存先はPlayerPrefs
		/// <note>
		/// PlayerPrefsに保存
		/// </note>
		/// </summary>
		public static string LocalPrefsKey
		{
			get { return "NetworkManager.LocalSaveKey"; }
		}

		/// <summary>
		/// 認証情報を保存するKey文字列のプロパティ<br />
		/// 保存先はPlayerPrefs
		/// <note>
		/// PlayerPrefsに保存
		/// </note>
		/// </summary>
		public static string LocalPrefsLengthKey
		{
			get { return "NetworkManager.LocalSaveKeyLength"; }
		}

        #endregion


        #region [Lifecycle]
        
		/// <summary>
		/// ネットワーク管理数クラスの初期化
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// Auth and Request are created by this call, so every Auth access below depends on it
			// running first.
			NetworkSetting.Instance.Initialize();//必ず先に実行が必要

			// When saved data loads, Auth is refreshed and then given the four stored values;
			// otherwise Auth is cleared so no partial credentials remain.
			if (LoadLocalData())
			{
				Auth.Refresh();
				Auth.UserId			= localSaveData.UserId;
				Auth.UserPassword	= localSaveData.Password;
				Auth.TerminalId		= localSaveData.TerminalId;
				Auth.TransferId		= localSaveData.TransferId;
			}
			else
			{
				Auth.Clear();
			}
		}

		/// <summary>
        /// サーバーへの接続可否監視メソッド
        /// <note>
        /// 使用する際は
        /// NetworkManager.OnConnectionObservable.Subscribe(_ => Debug.Log("通信中です:" + _) );
        /// など記述する
        /// </note>
        /// </summary>
        private void Start()
		{
			// Checks Request.IsBusy every frame and pushes a value only when it changes, for
			// example false to true when a request starts.
			connectionObservable = 
				this.ObserveEveryValueChanged(_ => Request.IsBusy);
		}
        #endregion


        #region [static method]

        /// <summary>
        /// NetworkManagerの初期化
        /// </summary>
        public static void Initialize(Action<NetworkError> endEvent)
		{
			// Initialization is only the boot call; endEvent receives null when the boot request
			// reports no error.
			ExecBootConnection(endEvent);
		}
		
		/// <summary>
        /// NetworkManagerの初期化(認証情報のクリア)
		/// </summary>
		public static void Reset()
		{
			Auth.Refresh();
		}

		/// <summary>
        /// APIのコマンドを実行するメソッド
		/// </summary>
        /// <example>
        /// コマンドの作成例<br />
        /// NwCmdApplicationBoot cmd = new NwCmdApplicationBoot();
        /// 
        /// グローバルメソッドでコマンドを実行する<br />
        /// NetworkManager.ExecCmd(cmd, (error) => {
        /// 	if(error != null) {
        /// 		DebugUtility.Log(error.ErrorMessage);
        /// 	}
        /// });
        /// </example>
        /// <param name="cmd">Command.</param>
        /// <param name="endEvent">End event for request.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static void ExecCmd<T>(T cmd, Action<NetworkError> endEvent) where T : NwCmdBase
		{
			// No execEvent is passed, so before boot has finished this reports
			// NotFinishedBootConnection at once instead of starting the boot call.
			if (!CheckBootConnection(endEvent)) { return; }

			// While the tutorial runs, no request is sent: the command is fed the tutorial's
			// canned JSON, its handler runs through SetJsonData, and success is reported.
			if (!Tutorial.TutorialManager.IsEnd)
			{
				var jsonText = Tutorial.TutorialManager.ApiResponse;
				cmd.SetJsonData(jsonText);
				endEvent.Invoke(null);
				return;
			}
			
			Request.AddCmd(cmd);
			// A failed request reports the shared Request.Error, so the error must be read before
			// another request replaces it.
			Request.Request((isSucceeded) =>
			{
				if (isSucceeded)
				{
					endEvent.Invoke(null);
				}
				else
				{
					endEvent.Invoke(Request.Error);
				}
			});
		}

		/// <summary>
		/// ログイン処理
		/// </summary>
		/// <param name="endEvent">通信終了して完了か失敗かの処理</param>
		public static void ExecLogin(Action<NetworkError> endEvent)
		{
			// The credential check applies only after the tutorial; during it, login proceeds even
			// without valid credentials.
			if (!Auth.IsLoginEnabled && Tutorial.TutorialManager.IsEnd)
			{
				endEvent.Invoke(new NetworkError(NetworkError.ClientType.InvalidAuthParameter));
				return;
			}

			Auth.Refresh();

			// The token is decrypted with whatever Token Auth holds after Refresh, then stored as
			// the new Auth.Token.
			cmdToken.SucceededEvent = data =>
			 {
			 	Auth.Token = DecryptByToken(data.token);
			 };

			ExecCmd(cmdToken, (err) =>
			{
				if (err == null)
				{
					// The login handler is assigned only after the token step succeeds, so
					// SetLoginData runs with the new token in place.
					cmdLogin.SucceededEvent = SetLoginData;
					ExecCmd(cmdLogin, (errLogin) =>
					{
						endEvent.Invoke(errLogin);
					});
				}
				else
				{
					endEvent.Invoke(err);
				}
			});
		}

		/// <summary>
		/// エントリー（アカウント作成）処理
		/// </summary>
		/// <param name="endEvent">通信終了して完了か失敗かの処理</param>
		public static void ExecEntry(Action<NetworkError> endEvent)
		{
			// Entry is refused when Auth already has usable credentials, so an existing account is
			// never overwritten here.
			if (Auth.IsLoginEnabled)
			{
				endEvent.Invoke(new NetworkError(NetworkError.ClientType.AlreadyRegistered));
				return;
			}

			Auth.Clear();

			// Order matters: the token is decrypted with the fixed key first, because uid and pwd
			// are then decrypted with that new token.
			cmdEntry.SucceededEvent = data =>
			{
				Auth.Token		= DecryptByFixed(data.token);
				// RemovePadding cuts the decrypted id at the first '\0', e.g. "1234\0\0\0\0"
				// becomes "1234".
				Auth.UserId		= RemovePadding(DecryptByToken(data.uid));
				Auth.UserPassword = DecryptByToken(data.pwd);
				// Saving happens inside the success handler, so credentials persist even if the
				// following login fails.
				SaveLocalData();
			};

			ExecCmd(cmdEntry, (err) =>
			{
				if (err == null)
				{
					cmdLogin.SucceededEvent = SetLoginData;
					ExecCmd(cmdLogin, (errLogin) =>
					{
						endEvent.Invoke(errLogin);
					});
				}
				else
				{
					endEvent.Invoke(err);
				}
			});
		}

		/// <summary>
		/// 課金移行用のURL取得
		/// </summary>
		public static void GetMigrationUrl(Action<string> completedEvent, Action<NetworkError> errorEvent)
		{
			// Unlike ExecCmd, this skips the boot check and the tutorial shortcut and sends the
			// request directly.
			var cmd = new NwCmdTitleBnmigrationInfo();

			Request.AddCmd(cmd);
			Request.Request((isSucceeded) =>
			{
				if (isSucceeded)
				{
					completedEvent(cmd.Data.OutParam.landalin_url);
				}
				else
				{
					errorEvent(Request.Error);
				}
			});
		}

		/// <summary>
		/// 課金移行処理 
		/// </summary>
		/// <param name="migrationCode">引継ぎコード</param>
		/// <param name="endEvent">通信終了して完了か失敗かの処理</param>
		public static void ExecMigration(string migrationCode, Action<NetworkError> endEvent)
		{
			// Migration, like entry, is refused when credentials already exist, and it decrypts
			// and saves new credentials in the same order as entry.
			if (Auth.IsLoginEnabled)
			{
				endEvent.Invoke(new NetworkError(NetworkError.ClientType.AlreadyRegistered));
				return;
			}

			Auth.Clear();

			var cmd = new NwCmdTitleMigrationLandalin(migrationCode);
			cmd.SucceededEvent = data =>
			{
				Auth.Token = DecryptByFixed(data.token);
				Auth.UserId = RemovePadding(DecryptByToken(data.uid));
				Auth.UserPassword = DecryptByToken(data.pwd);
				SaveLocalData();
			};

			Request.AddCmd(cmd);
			Request.Request((isSucceeded) =>
			{
				if (isSucceeded)
				{
					endEvent.Invoke(null);
				}
				else
				{
					endEvent.Invoke(Request.Error);
				}
			});
		}

		/// <summary>
        /// ユーザー情報のリセット
		/// </summary>
		public static void ResetUser()
		{
			// Clears credentials in memory, in PlayerPrefs and in the cached save object, so the
			// next Awake finds no saved data.
			Auth.Clear();
			DeleteLocalData();
			localSaveData = new NetworkSaveData();
		}
        #endregion

        #region [private static method]

        /// <summary>
        /// 起動時通信が終わっているか検査する<br />
        /// 終わっていない場合、終わっていないエラーを返し、
        /// 可能なら起動時通信を実行
		/// </summary>
        /// <returns><c>true</c>, if boot connection was checked, <c>false</c> otherwise.</returns>
        /// <param name="endEvent">リクエストの終了通知のコールバック.</param>
        /// <param name="execEvent">リクエストの実行コールバック.</param>
        private static bool CheckBootConnection(Action<NetworkError> endEvent, Action<Action<NetworkError>> execEvent = null)
		{
			bool result = true;
			// If boot has not finished, this returns false in every branch. When execEvent is
			// given and Request is idle, it starts boot and runs execEvent later if boot succeeds;
			// otherwise it reports NotFinishedBootConnection.
			if (!NetworkSetting.IsFinishedBootConnect)
			{
				if(execEvent != null && !Request.IsBusy)
				{
					ExecBootConnection((error) =>
					{
						if (error == null)
						{
							execEvent(endEvent);
						}
						else
						{
							endEvent(new NetworkError(NetworkError.ClientType.NotFinishedBootConnection));
						}
					});
				}
				else
				{
					endEvent(new NetworkError(NetworkError.ClientType.NotFinishedBootConnection));
				}
				result = false;
			}
			return result;
		}

        /// <summary>
        /// 起動時用Apiを実行
        /// </summary>
        /// <param name="endEvent">起動時通信が終了した時のコールバック</param>
		private static void ExecBootConnection(Action<NetworkError> endEvent)
		{
			cmdBoot.SucceededEvent = data =>
			{
				// Setting ApiServerAddress also marks boot as finished in NetworkSetting, and that
				// flag is what CheckBootConnection tests.
				NetworkSetting.Instance.ApiServerAddress	= data.server_addr;
				NetworkSetting.ResourceServerAddress	= data.resource_server_addr;
				NetworkSetting.AssetServerAddress		= data.asset_server_addr;
				NetworkSetting.Instance.ApStageName		= data.ap_stage;
			};
			
			Request.AddCmd(cmdBoot);
			Request.Request((isOK) =>
			{
				// Request.Error is passed whatever isOK is, so callers treat a null error as
				// success.
				endEvent(Request.Error);
			});
		}

		/// <summary>
		/// ログイン情報をセットする
		/// </summary>
		/// <param name="data">NwDataUserLogin.OutParameter構造体のデータ</param>
		private static void SetLoginData(NwDataUserLogin.OutParameter data)
		{
			/* ------------------------------------------ 
             * セッションID保持
             * ------------------------------------------ */
			Auth.SessionId = DecryptByFixed(data.sid);
			/* ------------------------------------------ 
             * チュートリアル進捗データ保持
             * ------------------------------------------ */
			NetworkSetting.TutorialProgress = data.tutorial_progress;
			/* ------------------------------------------ 
             * ログイン時刻保持
             * ------------------------------------------ */
			NetworkSetting.LoginTime = data.server_date;
			/* ------------------------------------------ 
             * APIのバージョン保持
             * ------------------------------------------ */
			Auth.ApiVersion = data.api_version;
		}
		
		/// <summary>
		/// ローカルデータのロード
		/// </summary>
		/// <returns><c>true</c>, if local data was loaded, <c>false</c> otherwise.</returns>
		private static bool LoadLocalData()
		{
			bool result = false;

			/* ------------------------------------------ 
			 * 一旦初期化
             * ------------------------------------------ */
			localSaveData = new NetworkSaveData();

			/* ------------------------------------------ 
             * ローカルファイルの読み込み
             * ------------------------------------------ */
			var encryptData = PlayerPrefs.GetString(LocalPrefsKey, string.Empty);
			// A missing or empty stored string leaves result false, which makes Awake clear Auth.
			if (!string.IsNullOrEmpty(encryptData))
			{
				try
				{
					// Helper receives the length key name along with the stored string; any
					// exception here makes the code delete both keys and report false.
					localSaveData.Data = Helper.GetLoadByteData(encryptData, LocalPrefsLengthKey);

					result = true;
					localSaveData.ShowLog();
				}
				catch
				{
					DeleteLocalData();
				}
			}

			return result;
		}

		/// <summary>
		/// ローカルデータの保存
		/// </summary>
		private static void SaveLocalData()
		{
			/* ------------------------------------------
             * userId, passwordは設定した時点で変わった
             * ローカルデータに反映する
             * ------------------------------------------ */
			localSaveData.UserId	= Auth.UserId;
			// The local object is refreshed from Auth before encoding, so the saved data always
			// matches Auth's current four values.
			localSaveData.Password	= Auth.UserPassword;
			localSaveData.TerminalId = Auth.TerminalId;
			localSaveData.TransferId = Auth.TransferId;
			// The serialized bytes are Base64-encoded, encrypted, and stored under LocalPrefsKey.
			var json = Convert.ToBase64String(localSaveData.Data);

			PlayerPrefs.SetString(LocalPrefsKey, Encrypter.Encrypt(json));
			// The stored length is that of the Base64 text before encryption, not of the encrypted
			// string.
			PlayerPrefs.SetInt(LocalPrefsLengthKey, json.Length);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Both keys are removed together, so no length entry is left behind without its data.
		/// </summary>
		private static void DeleteLocalData()
		{
			PlayerPrefs.DeleteKey(LocalPrefsKey);
			PlayerPrefs.DeleteKey(LocalPrefsLengthKey);
		}

		/// <summary>
		/// 文字列をパディング処理した値から復元
		/// </summary>
		/// <remarks>
		/// 標準の'\0'で文字列を埋めている場合、0を指定すると\0
		/// </remarks>
		/// <param name="text"></param>
		/// <param name="padding"></param>
		/// <returns></returns>
		private static string RemovePadding(string text, int padding = 0)
		{
			// Characters are copied until the first padding character and everything after it is
			// dropped, e.g. "ab\0c" gives "ab". An empty string gives an empty string, and a null
			// text throws when enumerated.
			var result = new System.Text.StringBuilder();
			foreach (var t in text)
			{
				if (t != padding)
				{
					result.Append(t);
				}
				else
				{
					break;
				}
			}

			return result.ToString();
		}

		private static string EncryptByToken(string text)
		{
			return NwEncrypter.EncryptByToken(text, Auth.Token);
		}

		private static string DecryptByToken(string text)
		{
			// Uses the current Auth.Token as the key, so Token must be set before this runs.
			return NwEncrypter.DecryptByFixedIV(text, Auth.Token);
		}

		private static string DecryptByFixed(string text)
		{
			// Uses the fixed hash key from NwConfig, which is available before any token exists.
			return NwEncrypter.DecryptByFixedIV(text, NetworkSetting.Config.FixedHashKey);
		}

		#endregion
	}
}
