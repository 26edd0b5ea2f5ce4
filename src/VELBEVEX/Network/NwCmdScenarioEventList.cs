/*
 * Runs the ScenarioEventList API call through a NwDataScenarioEventList object, optionally built
 * from a page_count. The request-building overrides pass hkey names, post body and headers to it,
 * and its ApiName and ApiNumber form the URL. Parse feeds the reply into it through Parser, and
 * Result maps its state to null on success or a NetworkError tagged with data.ApiNumber.
 * Subscribers to SucceededEvent are notified from Result on success and from SetJsonData without
 * checks.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdScenarioEventList : NwCmdBase
    {
        /// <summary>
        /// Initialised to an empty delegate, so it can be invoked with no subscribers.
        /// </summary>
        public Action<NwDataScenarioEventList.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataScenarioEventList data;

        public NwCmdScenarioEventList()
        {
            data = new NwDataScenarioEventList();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// page_count is passed unchanged to the NwDataScenarioEventList constructor.
        /// </summary>
        public NwCmdScenarioEventList(int page_count)
        {
            data = new NwDataScenarioEventList(page_count);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Shares the caller's instance, so values set before sending and the reply are both seen
        /// through Data.
        /// </summary>
        public NwCmdScenarioEventList(NwDataScenarioEventList data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataScenarioEventList Data { get { return data; } }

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
        /// Result runs inside the try, so an exception from a SucceededEvent handler is reported as
        /// ParseError too.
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
        /// Same handling for a text reply; the untyped catch turns any exception into ParseError.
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
        /// For example, Error null with OutParam set fires the event and returns null, Error null
        /// with OutParam null returns WWWError, and a non-null Error is returned as is.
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
        /// No Error or null check here, unlike Result, so handlers may receive null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
