/*
 * Requests score ranking information for one live event and delivers the typed result. The data
 * object is created or accepted in the constructor and drives everything: its API name and number
 * form urlData, its methods fill hash keys, post fields and headers, and it receives the parsed
 * output. A null result from Parse means success and that SucceededEvent has already run.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブスコアランキング情報取得リクエスト
    /// </summary>
    public class NwCmdLiveEventScoreRankingInfo : NwCmdBase
    {
        public Action<NwDataLiveEventScoreRankingInfo.OutParameter> SucceededEvent;
        /// <summary>
        /// Only constructors assign this field. Data exposes it, so reading OutParam or Error
        /// through Data after Parse shows the latest reply.
        /// </summary>
        NwDataLiveEventScoreRankingInfo data;

        public NwCmdLiveEventScoreRankingInfo() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventScoreRankingInfo();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="event_id">ライブイベントID</param>
        public NwCmdLiveEventScoreRankingInfo(int event_id) : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventScoreRankingInfo(event_id);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// Keeps the caller's object rather than copying it. Changes made through either reference
        /// affect the same request.
        /// </summary>
        public NwCmdLiveEventScoreRankingInfo(NwDataLiveEventScoreRankingInfo data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveEventScoreRankingInfo Data { get { return data; } }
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
        /// The data object parses with the inherited Parser. Any throw there or in the handler
        /// returns a ParseError carrying the API number instead of propagating.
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
        /// Three outcomes: a server Error becomes a NetworkError built from it, a missing OutParam
        /// becomes a WWWError, and otherwise the handler runs and null is returned.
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
        /// The handler runs without Result's checks, so it may receive a null OutParam, and
        /// exceptions reach the caller.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
