namespace VELBEVEX.Network
{
	using UnityEngine;
	using System;
    using System.Globalization;

    /// <summary>
    /// ネットワークのエラークラス.<br />
    /// エラー情報の送受信に使用する.<br />
    /// サーバーのレスポンスパースクラスで生成される.<br />
    /// サーバからのエラーはParseErrorとして返す.
    /// </summary>
    public class NetworkError
	{
        #region [vars]

		private ErrorType errorType;

		private ClientType clientType;

		private int apiNumber;

		/// <summary>
		/// Stays -1 only until a constructor runs; every constructor assigns it.
		/// </summary>
		private int errorId = -1;

		private string errorMessage = string.Empty;

		private string httpMessage = string.Empty;

		private string errorTime = string.Empty;

		private string apiCheckerMessage = string.Empty;

        #endregion


        #region [const vars]

        /// <summary>
        /// エラーコードの分割値(5桁)
        /// <note>
        /// エラーコードを10万で割り,エラータイプとエラーIDに分割する.
        /// </note>
        /// </summary>
        private static int errorDigit = 5;

        #endregion


        #region [properties]

        /// <summary>
        /// エラータイプ
        /// </summary>
        public ErrorType Type
		{
			get { return this.errorType; }
		}
		
		/// <summary>
        /// エラーID.
        /// </summary>
		public int ErrorId
		{
			get { return this.errorId; }
		}

		/// <summary>
		/// クライアントのエラー
		/// </summary>
		public ClientType ClientErrorType
		{
			get { return this.clientType; }
		}

		/// <summary>
		/// サーバーのエラータイプ
		/// </summary>
		public OtherErrorType ServerErrorType
		{
			get { return (OtherErrorType)this.errorId; }
		}

		/// <summary>
		/// エラーのメッセージ
		/// </summary>
		public string ErrorMessage
		{
			get { return this.errorMessage; }
			set { this.errorMessage = value; }
		}

        /// <summary>
        /// HTTPリクエストレスポンスで返ってくるデータ
        /// </summary>
        public string HttpMessage
        {
            get { return this.httpMessage; }
            set { this.httpMessage = value; }
        }

		/// <summary>
		/// エラーの発生日時
		/// </summary>
		public string ErrorTime
		{
			get { return this.errorTime; }
			set { this.errorTime = value; }
		}
		
		/// <summary>
		/// エラーの発生したAPI
		/// </summary>
		public int ApiNumber
		{
			get { return this.apiNumber; }
			set { this.apiNumber = value; }
		}

		/// <summary>
		/// APIチェッカーのメッセージ
		/// </summary>
		public string ApiCheckerMessage
		{
			get { return this.apiCheckerMessage; }
			set { this.apiCheckerMessage = value; }
		}

        #endregion


        #region [local properties]

        private static int DivisionNum
        {
            // 10^5 = 100000, so a code splits into its top part (error type) and its lower five
            // digits (error id).
            get { return (int)Mathf.Pow(10, errorDigit); }
        }
        #endregion

        #region [constructor]

        /// <summary>
        /// [Unityエラー用のコンストラクタ]
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="errorId"></param>
        public NetworkError(ErrorType errorType, int errorId)
		{
			this.errorType = errorType;
			this.errorId = errorId;
			// Formatted with the ja-JP culture's general pattern so the time string does not
			// depend on the device locale.
			this.errorTime = DateTime.Now.ToString("G", new CultureInfo("ja-JP"));
		}

		/// <summary>
		/// [クライアントエラー用のコンストラクタ]
		/// </summary>
		/// <param name="clientErrorType"></param>
		/// <param name="apiNumber"></param>
		public NetworkError(ClientType clientErrorType, int apiNumber = 0)
		{
			// Unavailable and Abort map to None; the inline comment marks these as network errors
			// that are not shown.
			var errorType = ErrorType.None;
            switch (clientErrorType)
            {
                case ClientType.CreateHttpRequest:
                case ClientType.NoRequest:
                    errorType = ErrorType.Critical;
                    break;
                case ClientType.Unavailable:
                case ClientType.Abort://これらの通信エラーは表記しない。
                    errorType = ErrorType.None;
                    break;
                case ClientType.ResponseHashError:
                case ClientType.ParseError:
                case ClientType.ResponseHashEmpty:
                    errorType = ErrorType.Unexpected;
                    break;
                default:
                    errorType = ErrorType.Warning;
                    break;
            }
            this.errorType = errorType;
			this.clientType = clientErrorType;
			// The client code itself becomes the id, e.g. TimeOut gives 90001; the enum values are
			// kept below 100000 so they fit in the id part.
			this.errorId = (int)clientErrorType;
            this.errorTime = DateTime.Now.ToString("G", new CultureInfo("ja-JP")); // Webページでのシステム日付もこるの書式で返されています
            this.apiNumber = apiNumber;
            try
            {
                // Looks up the TextType.NetworkError member with the same name as the client type.
                // If no such name exists, Enum.Parse throws and errorMessage stays empty.
                var networkError = (TextType.NetworkError)(int)Enum.Parse(typeof(TextType.NetworkError), clientErrorType.ToString());
                this.errorMessage = TextManager.Get(networkError);//errorMessage管理をTextManagerに一元化
            }
            catch
            {
                Debug.LogWarning(string.Format("ClientErrorMessage not found: {0}", clientErrorType.ToString()));
            }
		}

		/// <summary>
		/// [サーバーエラー用エラーコード引数のコンストラクタ]
		/// </summary>
		/// <param name="errorCode"></param>
		/// <param name="apiNumber"></param>
		public NetworkError(int errorCode, int apiNumber)
		{
			this.Init(errorCode, string.Empty, apiNumber);
		}

		/// <summary>
		/// [サーバーエラー用コンストラクタ]
		/// </summary>
		/// <param name="errorCode"></param>
		/// <param name="errorMessage"></param>
		/// <param name="apiNumber"></param>
		public NetworkError(int errorCode, string errorMessage, int apiNumber)
		{
			this.Init(errorCode, errorMessage, apiNumber);
		}

		/// <summary>
		/// [サーバーエラー用のコンストラクタ]
		/// </summary>
		/// <param name="error"></param>
		/// <param name="apiNumber"></param>
		public NetworkError(NwParseBase.Error error, int apiNumber = 0)
		{
			this.Init(error.code, error.message, apiNumber);
		}
		#endregion

		#region [private method]

		/// <summary>
		/// エラーの値の初期化
		/// </summary>
		/// <param name="errorCode"></param>
		/// <param name="errorMessage"></param>
		/// <param name="apiNumber"></param>
		private void Init(int errorCode, string errorMessage, int apiNumber)
		{
			// Codes below 100000 have a quotient of 0 and default to Warning rather than None.
			var errorType = ErrorType.Warning;

			// Integer division, e.g. 200123 / 100000 = 2 (Critical) and 200123 % 100000 = 123 as
			// the id. A quotient with no matching ErrorType member is still cast as it is.
			var division = errorCode / DivisionNum;
			if (division != 0)
			{
				errorType = (ErrorType)(division);
			}

			this.errorType = errorType;
			this.errorId = errorCode % DivisionNum;
			this.errorMessage = errorMessage;
			this.errorTime = DateTime.Now.ToString("G", new CultureInfo("ja-JP")); // Webページでのシステム日付もこるの書式で返されています
			this.apiNumber = apiNumber;
		}
		#endregion
		
		#region [static public method]
        
		/// <summary>
		/// エラーコードの取得
		/// </summary>
		/// <param name="clientErrorType"></param>
		/// <returns></returns>
		public static int GetErrorCode(ClientType clientErrorType)
		{
			var networkError = new NetworkError(clientErrorType, 0);
            // Rebuilds the combined code from the type the client constructor chose, e.g. TimeOut
            // (Warning = 1) gives 1 * 100000 + 90001 = 190001. GetHashCode on an int-backed enum
            // returns its numeric value.
            return (networkError.errorType.GetHashCode() * DivisionNum) + networkError.errorId;
		}
        #endregion


        #region [enum]

        /// <summary>
        /// クライアント固有のエラータイプ
        /// </summary>
        public enum ClientType
		{
			/// <summary>
			/// エラーなし
			/// </summary>
			NoError = 0,

			/// <summary>
			/// ネットワーク未接続
			/// </summary>
			NotConnected = 90000,

			/// <summary>
			/// ネットワーク応答なし
			/// </summary>
			TimeOut = 90001,

			/// <summary>
			/// 通信失敗
			/// </summary>
			RequestError = 90002,

			/// <summary>
			/// 応答エラー
			/// </summary>
			NoResponse = 90003,

			/// <summary>
			///  WWWエラー
			/// </summary>
			WWWError = 90004,

			/// <summary>
			/// クライアントが使用中
			/// </summary>
			Busy = 90006,

			/// <summary>
			/// HTTPリクエスト作成失敗
			/// </summary>
			CreateHttpRequest = 90007,

			/// <summary>
			/// 通信リクエスト未指定
			/// </summary>
			NoRequest = 90008,

			/// <summary>
			/// レスポンスハッシュ検査失敗
			/// </summary>
			ResponseHashError = 90009,

			/// <summary>
			/// レスポンスのパース失敗
			/// </summary>
			ParseError = 90010,

			/// <summary>
			/// 起動時通信が完了していません
			/// </summary>
			NotFinishedBootConnection = 90011,

			/// <summary>
			/// ログイン認証パラメータが不正
			/// </summary>
			InvalidAuthParameter = 90012,

			/// <summary>
			/// 登録済み
			/// </summary>
			AlreadyRegistered = 90013,

			/// <summary>
			/// ローカルファイルなし
			/// </summary>
			CoundNotFindLocalFile = 90014,
            
            /// <summary>
            /// ハッシュ未設定
            /// </summary>
            ResponseHashEmpty = 90015,
			
			/// <summary>
			/// 利用できません（レスポンスパース時にレスポンスでエラーが返ってこなくて、Unavailableが発生）
			/// </summary>
			Unavailable = 90016,

			/// <summary>
			/// エラー表示要らない
			/// </summary>
			Abort = 90017,
        }

        /// <summary>
        /// APIのエラータイプ
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// These values are the quotient of a server error code divided by 100000, so
            /// renumbering them changes how server codes are read.
            /// </summary>
            None = 0,
            Warning			= 1,
            Critical		= 2,
            Others			= 3,
            ClientVersion	= 4,
            Maintenance		= 5,
            InvalidAccount	= 6,
            Inquiry			= 7,
            Unexpected      = 10,
        }

        /// <summary>
        /// サーバー用エラーコードの名前
        /// </summary>
        public enum OtherErrorType
		{
			/// <summary>
			/// ニックネームの文字揺らぎチェック
			/// </summary>
			NICKNAME_IS_INIQUITY = 0,
			/// <summary>
			/// ログインパスワードの不一致
			/// </summary>
			LOGIN_PASSWORD_ERROR = 1,
			/// <summary>
			/// フレンド上限数エラー
			/// </summary>
			LIMITED_LIVE_ERROR = 2,

			/// <summary>
			/// ガチャが実施済みエラー
			/// </summary>
			PURCHASE_GACHA_ALREADY_EXEC = 4,
			/// <summary>
			/// 商品のマスターデータが見つからないエラー
			/// </summary>
			MSG_PURCHASE_PRODUCT_DATA_NOT_FOUND = 5,
			/// <summary>
			/// 商品IDの無効エラー
			/// </summary>
			PURCHASE_INVALID_PRODUCT_ID = 6,
			/// <summary>
			/// 商品の販売終了エラー
			/// </summary>
			PURCHASE_END_OF_SALE_ITEM = 7,
			/// <summary>
			/// ガチャ販売時間外 
			/// </summary>
			EVENT_START_TIME_OUT = 8,
			/// <summary>
			///  ガチャチケット不足
			/// </summary>
			EVENT_TICKET_NOT_ENOUGH = 10,
			/// <summary>
			/// ガチャ確認エラー
			/// </summary>
			PURCHASE_ALREADY_CONFIRMED = 111,
			/// <summary>
			/// ガチャ確認エラー -> 重複確認エラー
			/// </summary>
			PURCHASE_ITEM_ALREADY_EXEC = 112,
			/// <summary>
			/// ドレスガチャ販売時間外
			/// </summary>
			DRESS_START_TIME_OUT = 113,

			/// <summary>
			/// スキルレベルが条件と異なる場合。（ 該当個所に「作曲→ユニット演出 」追加）
			/// </summary>
			SKILL_LEVEL_MISMATCH = 201,
			/// <summary>
			/// スタミナ不足 
			/// </summary>
			STAMINA_NOT_ENOUGH = 202,
			/// <summary>
			/// 使ったアイテムが在庫0の場合。 
			/// </summary>
			ITEM_ALREADY_USED = 203,
			/// <summary>
			/// 購入上限に到達の場合。（ＳＥＦエラー）（購入済完了表記処理が必要）
			/// </summary>
			BUY_COUNT_LIMIT_OVER = 204,
			/// <summary>
			/// 商品実施期間外の場合。（ＳＥＦエラー）（購入済完了表記処理が必要）
			/// </summary>
			BUY_PERIOD_OVER = 205,
			/// <summary>
			/// ユーザーSLライブスケジュールやDISのフルエラー。（ＳＥＦエラー）
			/// </summary>
			USER_DIS_CARD_FULL = 206,
			/// <summary>
			/// （ＳＥＦエラー）（ヘルプの対象）
			/// </summary>
			SCENARIO_EVENT_ZERO = 209,
			PREMIUM_GACHA_ALREADY_EXEC = 210,
			/// <summary>
			/// ユーザーネーム、コメント、マッチ時コメント、エントリー時コメントの文字揺らぎチェック
			/// </summary>
			MSG_USER_COMMENT_IS_INIQUITY = 211,
			PURCHASE_INVALID_IN_APP = 213,
			SCENARIO_EVENT_ALREADY_OPENED = 214,
			SCENARIO_EVENT_NOT_KEY_OPEN = 215,
			SCENARIO_EVENT_MISSING_KEY = 216,
		}
		#endregion


	}
}
