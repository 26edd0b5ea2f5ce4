/*
 * Sends a KPI request for an external transition and reports the reply. Each constructor creates
 * or accepts the data object first and then builds urlData from its ApiName and ApiNumber, so the
 * address always matches that object. Parsing fills the object's output, and Result then either
 * invokes SucceededEvent and returns null or returns a NetworkError tagged with the API number.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// 外部遷移時のKPI送信リクエスト
    /// </summary>
    public class NwCmdKpiExternalTransition : NwCmdBase
    {
        /// <summary>
        /// Every constructor sets this to an empty lambda, so Result and SetJsonData can invoke it
        /// without a null check.
        /// </summary>
        public Action<NwDataKpiExternalTransition.OutParameter> SucceededEvent;
        NwDataKpiExternalTransition data;

        public NwCmdKpiExternalTransition() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataKpiExternalTransition();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="banner_id">バナーID</param>
        public NwCmdKpiExternalTransition(int banner_id) : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataKpiExternalTransition(banner_id);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdKpiExternalTransition(NwDataKpiExternalTransition data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataKpiExternalTransition Data { get { return data; } }
        /// <summary>
        /// These three overrides only forward to the data object, which writes the hash key names,
        /// post fields and headers for this API.
        /// </summary>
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
        /// Result runs inside the try, so an exception thrown by a SucceededEvent handler is also
        /// reported as a ParseError.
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
        /// Bypasses Result: SucceededEvent gets whatever OutParam holds after SetJsonData, with no
        /// Error or null check and no exception handling here.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
