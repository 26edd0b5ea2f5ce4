/*
 * Runs the ScenarioMainList API call through a NwDataScenarioMainList object, whose ApiName and
 * ApiNumber form the URL and which also supplies the hkey names, post body and headers. Parse
 * hands the reply to it through Parser, and Result turns its state into null for success or a
 * NetworkError tagged with data.ApiNumber. SucceededEvent fires from Result only on success, and
 * from SetJsonData without checks.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdScenarioMainList : NwCmdBase
    {
        /// <summary>
        /// An empty delegate by default, so invoking it with no subscribers does nothing.
        /// </summary>
        public Action<NwDataScenarioMainList.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataScenarioMainList data;

        public NwCmdScenarioMainList()
        {
            data = new NwDataScenarioMainList();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Shares the caller's instance, so its request values and the parsed reply are both
        /// reachable through Data.
        /// </summary>
        public NwCmdScenarioMainList(NwDataScenarioMainList data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataScenarioMainList Data { get { return data; } }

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
        /// Result is inside the try, so a SucceededEvent handler that throws also produces
        /// ParseError with data.ApiNumber.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            NetworkError error = null;
            try
            {
                data.SetOutParam(Parser, bytes);
                error = Result();
            }
            catch (System.Exception )
            {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
            return error;
        }
        /// <summary>
        /// Text replies go through the same path, and any exception becomes ParseError.
        /// </summary>
        public override NetworkError Parse(string text)
        {
            NetworkError error = null;
            try
            {
                // response string //
                data.SetOutParam(Parser, text);
                error = Result();
            }
            catch
            {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
            return error;
        }
        /// <summary>
        /// Null means success. data.Error is checked first; with no error, a null OutParam counts
        /// as a WWWError.
        /// </summary>
        private NetworkError Result()
        {
            NetworkError error = null;
            if (data.Error == null)
            {
                if (data.OutParam != null)
                {
                    SucceededEvent(data.OutParam);
                }
                else
                    error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
            }
            else
            {
                error = new NetworkError(data.Error, data.ApiNumber);
            }

            return error;
        }
        /// <summary>
        /// Fires SucceededEvent without Result's checks, so a handler may be passed null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
