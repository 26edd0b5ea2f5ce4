/*
 * Singleton that owns the network configuration and the auth, request, response, parse, encrypt
 * and atime objects. Initialize loads NwConfig from Resources, then creates each object from its
 * fixed type and links request to response to parse. It also tracks whether the boot call has
 * finished: setting ApiServerAddress or ApStageName sets that flag, and before that their getters
 * fall back to config values. Static properties read through the singleton instance so callers
 * need no reference to it.
 */
namespace VELBEVEX.Network
{
	using UnityEngine;
	using System;
	using System.Text.RegularExpressions;

    /// <summary>
    /// ネットワーク通信で必要になる情報や
    /// 必要なClassクラスのインスタンス管理
    /// </summary>
    public class NetworkSetting : SingletonClass<NetworkSetting>
	{
		#region [vars]

		/// <summary>
		/// ネットワーク通信で必要な設定情報クラス
		/// </summary>
		private NwConfig configClass = null;

		/// <summary>
		/// ネットワーク通信の認証クラスのプロパティ
		/// </summary>
		private NwAuthBase authClass = null;

		/// <summary>
		/// ネットワーク通信のリクエストクラス
		/// </summary>
		private NwRequestBase requestClass = null;

		/// <summary>
		/// ネットワーク通信のレスポンスクラス
		/// </summary>
		private NwResponseBase responseClass = null;
		
		/// <summary>
		/// クライアント用のパースクラス
		/// </summary>
		private NwParseBase parseClass = null;
		
		/// <summary>
		/// データの暗号化クラス
		/// </summary>
		private NwEncryptBase encryptClass = null;

		/// <summary>
		/// Created with the other objects in CreateInstances but not linked to the request or
		/// response.
		/// </summary>
		private NwAtimeBase atimeClass = null;

		/// <summary>
		/// ゲーム開始時に行ったApi通信によって
		/// ネットワーク周りのインスタンスが
		/// 初期化されているか判定する
		/// </summary>
		private bool isFinishedBootConnect = false;
		
		/// <summary>
		/// ゲームサーバのURLが入ったプロパティ
		/// </summary>
		private string apiServerAddress = string.Empty;

		/// <summary>
		/// リソースサーバのURLが入ったプロパティ
		/// </summary>
		private string resourceServerAddress = string.Empty;

		/// <summary>
		/// アセットサーバのURLが入ったプロパティ
		/// </summary>
		private string assetServerAddress = string.Empty;

		/// <summary>
		/// 現在稼働中の環境の文字列が入ったプロパティ
		/// </summary>
		private string apStageName = string.Empty;

		#endregion


		#region [properties]
		/// <summary>
		/// ネットワーク接続クラス共通設定のプロパティ
		/// </summary>
		public static NwConfig Config
		{
			// Null until Initialize has loaded the NwConfig asset.
			get { return SingletonClass<NetworkSetting>.Instance.configClass; }
		}

		/// <summary>
		/// 認証クラスの型情報
		/// </summary>
		public Type AuthClassType
		{
			// CreateInstance builds whatever type this returns, so changing the auth
			// implementation means changing this type.
			get { return typeof(NwAuthBase); }
		}

		/// <summary>
		/// リクエストクラスの型情報
		/// </summary>
		public Type RequestClassType
		{
			get { return typeof(NwRequest); }
		}

		/// <summary>
		/// レスポンスクラスの型情報
		/// </summary>
		public Type ResponseClassType
		{
			get { return typeof(NwResponse); }
		}

		/// <summary>
		/// パースクラスの型情報
		/// </summary>
		public Type ParseClassType
		{
			get { return typeof(MsgPack.NwParse); }
		}

		/// <summary>
		/// 暗号化クラスの型情報
		/// </summary>
		public Type EncryptClassType
		{
			get { return typeof(NwEncryptRJ256); }
		}

		public Type AtimeClassType
		{
			get { return typeof(NwAtimeBase); }
		}

		/// <summary>
		/// ネットワーク認証のクラス
		/// </summary>
		public NwAuthBase Auth
		{
			get { return this.authClass; }
		}

		/// <summary>
		/// ネットワーク通信のリクエストクラスのプロパティ
		/// </summary>
		public NwRequestBase Request
		{
			get { return this.requestClass; }
		}

		/// <summary>
		/// ネットワーク通信のレスポンスクラスのプロパティ
		/// </summary>
		public NwResponseBase Response
		{
			get { return this.responseClass; }
		}

		/// <summary>
		/// ネットワーク通信のパースクラスのプロパティ
		/// </summary>
		public NwParseBase Parse
		{
			get { return this.parseClass; }
		}

		/// <summary>
		/// ネットワーク通信のデータ暗号化クラスのプロパティ
		/// </summary>
		public NwEncryptBase Encrypt
		{
			get { return this.encryptClass; }
		}

		public NwAtimeBase Atime
		{
			get { return this.atimeClass; }
		}

		/// <summary>
		/// ユーザIDのKey文字列のプロパティ
		/// </summary>
		public static string UserIdKey
		{
			get { return "uid"; }
		}

		/// <summary>
		/// クライアントのバージョンのKey文字列のプロパティ
		/// </summary>
		public static string ClientVersionKey
		{
			get { return "cver"; }
		}

		/// <summary>
		/// 操作時刻のKey文字列のプロパティ
		/// </summary>
		public static string ActionTimeKey
		{
			get { return "atime"; }
		}

		/// <summary>
		/// 端末固有の文字列のKey文字列のプロパティ
		/// </summary>
		public static string DeviceNameKey
		{
			get { return "device"; }
		}

		/// <summary>
		/// http通信のuserAgentのKey文字列のプロパティ
		/// </summary>
		public static string UserAgentKey
		{
			get { return "User-Agent"; }
		}

		/// <summary>
		/// セッションIDのKey文字列のプロパティ
		/// </summary>
		public static string SessionIdKey
		{
			get { return "sid"; }
		}
		
		/// <summary>
		/// 引き継ぎコードのKey文字列のプロパティ
		/// </summary>
		public static string TransfarIdKey
		{
			get { return "transfer_id"; }
		}

		/// <summary>
		/// ターミナルIDのKey文字列のプロパティ
		/// </summary>
		public static string TerminalIdKey
		{
			get { return "tkey"; }
		}

		/// <summary>
		/// 環境名のKey文字列のプロパティ
		/// </summary>
		public static string ApStageKey
		{
			get { return "apstage"; }
		}

		/// <summary>
		/// パスワードのKey文字列のプロパティ
		/// </summary>
		public static string PasswordKey
		{
			get { return "pwd"; }
		}

		/// <summary>
		/// クライアントのAPIのバージョンのKey文字列のプロパティ
		/// </summary>
		public static string ApiVersion
		{
			get { return "api_version"; }
		}

		/// <summary>
		/// ハッシュ値が入っているHTTPヘッダーのKey文字列のプロパティ
		/// </summary>
		public static string HashHintKey
		{
			get { return "hkeys"; }
		}

		/// <summary>
		/// ハッシュ値のKey文字列のプロパティ
		/// </summary>
		public static string HashKey
		{
			get { return "hash"; }
		}

		/// <summary>
		/// 起動時通信が完了したか
		/// </summary>
		public static bool IsFinishedBootConnect
		{
			// False until the ApiServerAddress or ApStageName setter has run once.
			get { return SingletonClass<NetworkSetting>.Instance.isFinishedBootConnect; }
		}

		/// <summary>
		/// ネットワークに繋がっているかを格納したプロパティ
		/// </summary>
		public static bool IsNetworkConnection
		{
			// Reflects only the config's IsLocalConnect flag; no connection check is made.
			get { return !NetworkSetting.Config.IsLocalConnect; }
		}
		
		/// <summary>
		/// ログイン処理の通信が完了した時間(Api通信で貰ったサーバ時間)
		/// </summary>
		public static string LoginTime { get; set; }

		/// <summary>
		/// チュートリアルの進捗情報
		/// </summary>
		public static int TutorialProgress { get; set; }
		
		/// <summary>
		/// リソースサーバのURLが入ったプロパティ
		/// </summary>
		public static string ResourceServerAddress
		{
			// Stores the resource server address on the singleton; NetworkManager sets it from the
			// boot response.
			get { return SingletonClass<NetworkSetting>.Instance.resourceServerAddress; }
			set { SingletonClass<NetworkSetting>.Instance.resourceServerAddress = value; }
		}

		/// <summary>
		/// アセットサーバのURLが入ったプロパティ
		/// </summary>
		public static string AssetServerAddress
		{
			get { return SingletonClass<NetworkSetting>.Instance.assetServerAddress; }
			set { SingletonClass<NetworkSetting>.Instance.assetServerAddress = value; }
		}

		/// <summary>
		/// APIサーバのURLが入ったプロパティ
		/// </summary>
		public string ApiServerAddress
		{
			// Before boot this returns the config's BaseURL; after the boot response sets a value,
			// it returns that value instead.
			get { return (isFinishedBootConnect) ? this.apiServerAddress : configClass.BaseURL; }
			set
			{
				this.apiServerAddress = value;
				// Any assignment, even an empty string, marks boot as finished.
				this.isFinishedBootConnect = true;
			}
		}

		/// <summary>
		/// 現在稼働中の環境の文字列名が入ったプロパティ
		/// </summary>
		public string ApStageName
		{
			// Same fallback as ApiServerAddress: the config's stage name is used until a value is
			// assigned.
			get { return (isFinishedBootConnect) ? apStageName : configClass.ApStageName; }
			set
			{
				apStageName = value;
				isFinishedBootConnect = true;
			}
		}

		/// <summary>
		/// クライアントバージョンの番号が入ったプロパティ
		/// 成功時は 1.6.3 -> 163
		/// 失敗時は 0
		/// </summary>
		public int ClientVersionId
		{
			get
			{
				var result = 0;

				var version = PluginManager.GetBundleVersion();
				// Takes the first three digit runs and joins them without separators, e.g. "1.6.3"
				// gives "163", which parses to 163.
				var regex = new Regex(@"^(\d+).(\d+).(\d+)");
				var match = regex.Match(version);
				if (match.Groups.Count == 4)
				{
					version = string.Format("{0}{1}{2}", 
						match.Groups[1].ToString(), match.Groups[2].ToString(), match.Groups[3].ToString());
					
					// If the digits fail to parse, including an int overflow, result stays 0, and
					// so does a version that does not match.
					int.TryParse(version, out result);
				}
				return result;
			}
		}
		#endregion
        

        /// <summary>
        /// ネットワーク通信の初期化
        /// </summary>
		public void Initialize()
		{
			// The config must load before CreateInstances, which hands it to the request object.
			configClass = Resources.Load<NwConfig>("NwConfig");
			CreateInstances();

			// Logging starts only after the config is loaded, because it reads the log file name
			// from that config.
			NwLogger.Initialize(configClass.LogFileName);
		}

		#region [private method]

		/// <summary>
		/// 認証、リクエスト、レスポンス、パースのインスタンスを作成
		/// </summary>
		private void CreateInstances()
		{
			authClass		= CreateInstance(AuthClassType) as NwAuthBase;
			requestClass	= CreateInstance(RequestClassType) as NwRequestBase;
			responseClass	= CreateInstance(ResponseClassType) as NwResponseBase;
			parseClass		= CreateInstance(ParseClassType) as NwParseBase;
			encryptClass	= CreateInstance(EncryptClassType) as NwEncryptBase;
			atimeClass		= CreateInstance(AtimeClassType) as NwAtimeBase;

			// Links request to response to parse, so a request can pass its response on for
			// parsing; the response and parse objects must exist before these assignments.
			requestClass.Config = configClass;
			requestClass.Response = responseClass;
			responseClass.Parse = parseClass;
		}


		
		/// <summary>
        /// 型情報から、インスタンスを作成する
		/// </summary>
        /// <returns>型情報から作成されたオブジェクト</returns>
        /// <param name="type">インスタンスを作成する型情報</param> 
		private object CreateInstance(Type type)
		{
			// MonoBehaviour types cannot be created with new, so they are added as components on
			// NetworkManager's GameObject, which needs NetworkManager.Instance to resolve; other
			// types use their parameterless constructor.
			if(type.IsSubclassOf(typeof(MonoBehaviour)))
			{
				return NetworkManager.Instance.gameObject.AddComponent(type);
			}
			else
			{
				return Activator.CreateInstance(type);
			}
		}
		#endregion
	}
}
