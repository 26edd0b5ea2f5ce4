/*
 * Requests the list of live songs, with no caller argument, and hands the parsed list to
 * SucceededEvent. The data object fixes urlData through its ApiName and ApiNumber and fills hash
 * keys, post fields and headers through the Add overrides. Parse routes the reply through Result,
 * returning null on success or a NetworkError tagged with the API number.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブ楽曲一覧リクエスト
    /// </summary>
    public class NwCmdLiveList : NwCmdBase {
        
        public Action<NwDataLiveList.OutParameter> SucceededEvent;
        /// <summary>
        /// All overrides and Parse read and write this one instance, which Data also exposes.
        /// </summary>
        NwDataLiveList data;

        public NwCmdLiveList() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveList();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// The passed object is stored as is, not copied. Later changes by the caller affect this
        /// request.
        /// </summary>
        public NwCmdLiveList(NwDataLiveList data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveList Data { get { return data; } }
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
        /// Any exception, whether from parsing the text or from a handler, is caught and returned
        /// as a ParseError.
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
        /// Example: Error null and OutParam null yields WWWError; Error null with OutParam present
        /// runs the handler and yields null.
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
        /// The handler gets OutParam directly after loading the JSON, without the Error and null
        /// checks of Result.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
