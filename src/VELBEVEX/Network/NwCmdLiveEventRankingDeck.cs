/*
 * Requests the deck used by one user in a live event ranking, identified by a user code. The data
 * object supplies the request pieces through the three Add overrides and the URL through its API
 * name and number. It also holds the parsed reply. Parse hands success to SucceededEvent and turns
 * each failure into a NetworkError keyed by ApiNumber.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブイベントランキング挑戦編成情報取得リクエスト
    /// </summary>
    public class NwCmdLiveEventRankingDeck : NwCmdBase
    {
        public Action<NwDataLiveEventRankingDeck.OutParameter> SucceededEvent;
        NwDataLiveEventRankingDeck data;

        public NwCmdLiveEventRankingDeck() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventRankingDeck();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="user_code">ユーザーコード</param>
        public NwCmdLiveEventRankingDeck(string user_code) : base()
        {
            SucceededEvent = (p) => { };
            // The user code is passed to the data object unchanged. This class does not check it
            // for null or empty strings.
            data = new NwDataLiveEventRankingDeck(user_code);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// The given object is kept by reference. Whatever the caller set on it before or after
        /// construction is what the request uses.
        /// </summary>
        public NwCmdLiveEventRankingDeck(NwDataLiveEventRankingDeck data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveEventRankingDeck Data { get { return data; } }
        protected override void AddHkeys()
        {
            hkeys = data.HkeyNames;
        }

        protected override void AddPost()
        {
            data.SetPostData(this);
        }

        protected override void AddHeader()
        {
            data.SetHeaderData(this);
        }

        /// <summary>
        /// Exceptions from parsing and from the success handler are both caught and become
        /// ParseError, so callers see no exception from this method.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            NetworkError error = null;
            try {
                data.SetOutParam(Parser, bytes);
                error = Result();
            } catch (Exception) {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }

            return error;
        }
        public override NetworkError Parse(string text)
        {
            NetworkError error = null;
            try {
                data.SetOutParam(Parser, text);
                error = Result();
            } catch {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }

            return error;
        }
        /// <summary>
        /// Returns a WWWError when the server reported no error but no OutParam was produced.
        /// Server errors are wrapped with the API number attached.
        /// </summary>
        private NetworkError Result()
        {
            NetworkError error = null;
            if (data.Error == null) {
                if (data.OutParam != null) {
                    SucceededEvent(data.OutParam);
                } else {
                    error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
                }
            } else {
                error = new NetworkError(data.Error, data.ApiNumber);
            }

            return error;
        }
        /// <summary>
        /// Bypasses the error mapping: the handler receives OutParam as left by SetJsonData, and
        /// exceptions are not caught here.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
