/*
 * Requests the live item list, which needs no caller argument, and passes the parsed list to
 * SucceededEvent. The data object provides urlData's API name and number and the hash keys, post
 * fields and headers. Parse and Result map the reply either to null after the handler runs or to a
 * NetworkError.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブアイテム一覧リクエスト
    /// </summary>
    public class NwCmdLiveItemList : NwCmdBase
    {
        /// <summary>
        /// Starts as a no-op lambda. Assigning null makes Result throw, which Parse then reports as
        /// a ParseError.
        /// </summary>
        public Action<NwDataLiveItemList.OutParameter> SucceededEvent;
        NwDataLiveItemList data;

        public NwCmdLiveItemList() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveItemList();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// Keeps the supplied object by reference and builds urlData from it, so a null argument
        /// throws here.
        /// </summary>
        public NwCmdLiveItemList(NwDataLiveItemList data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveItemList Data { get { return data; } }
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
        /// Returns null on success. Failures inside SetOutParam or the handler become a ParseError
        /// carrying the API number.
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
        /// A null OutParam without a server error is reported as WWWError. A server error is
        /// wrapped with the API number.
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
        /// Skips Result's checks: the handler runs even if OutParam is null, and exceptions
        /// propagate.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
