/*
 * Fetches information for one live event by its ID and hands the parsed result to SucceededEvent.
 * Construction fixes both the data object and the urlData built from it. The overridden Add
 * methods then read hash keys, post fields and headers from that object. The Parse overloads map
 * every outcome to either null or a NetworkError carrying ApiNumber.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブイベント情報リクエスト
    /// </summary>
    public class NwCmdLiveEventInfo : NwCmdBase
    {
        public Action<NwDataLiveEventInfo.OutParameter> SucceededEvent;
        /// <summary>
        /// Parse stores the reply's output and error in this object, so its OutParam and Error
        /// reflect the most recent parse.
        /// </summary>
        NwDataLiveEventInfo data;

        public NwCmdLiveEventInfo() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventInfo();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="event_id">ライブイベントID</param>
        public NwCmdLiveEventInfo(int event_id) : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventInfo(event_id);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdLiveEventInfo(NwDataLiveEventInfo data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveEventInfo Data { get { return data; } }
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
        /// Returns null only when the data object reports no Error, OutParam is non-null and the
        /// handler finishes without throwing.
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
        /// The server-error branch is checked first. A reply carrying both an Error and an OutParam
        /// therefore reports the error, and the handler is not called.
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
        /// Invokes the handler directly after loading the JSON, skipping the Error and null checks
        /// that Result applies.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
