/*
 * Requests ranking information for one live event. The request is described entirely by the data
 * object, which gives urlData its API name and number and fills hash keys, post fields and headers
 * when the overrides run. Replies go through Parse and Result, which either fire SucceededEvent
 * and return null or return a NetworkError.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブイベントランキング情報リクエスト
    /// </summary>
    public class NwCmdLiveEventRankingInfo : NwCmdBase
    {
        /// <summary>
        /// Handlers attached after Parse or SetJsonData has run are not called for that reply,
        /// since those methods invoke this directly.
        /// </summary>
        public Action<NwDataLiveEventRankingInfo.OutParameter> SucceededEvent;
        NwDataLiveEventRankingInfo data;

        public NwCmdLiveEventRankingInfo() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventRankingInfo();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="event_id">ライブイベントID</param>
        public NwCmdLiveEventRankingInfo(int event_id) : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventRankingInfo(event_id);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// urlData is built from the supplied object's ApiName and ApiNumber, so passing null here
        /// throws at construction.
        /// </summary>
        public NwCmdLiveEventRankingInfo(NwDataLiveEventRankingInfo data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveEventRankingInfo Data { get { return data; } }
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
        /// <summary>
        /// The bare catch treats any thrown exception the same way, returning a ParseError with the
        /// API number.
        /// </summary>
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
        /// Example: a reply parsed with Error null and OutParam non-null calls the handler once and
        /// yields null. The same reply without OutParam yields WWWError instead.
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
        /// Calls the handler once per call, even if OutParam is null or Error is set after
        /// SetJsonData.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
