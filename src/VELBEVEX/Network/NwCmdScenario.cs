/*
 * Runs the Scenario API call through a NwDataScenario object. The request-building overrides pass
 * hkey names, post body and headers to that object. Parse feeds the reply into it through Parser,
 * and Result maps its state to null for success or a NetworkError. SucceededEvent fires only from
 * Result, and every URL and error here uses number 0.
 */
using System;

namespace VELBEVEX.Network
{

    public class NwCmdScenario : NwCmdBase
    {
        /// <summary>
        /// Empty delegate at start, so it can be invoked with no subscribers.
        /// </summary>
        public Action<NwDataScenario.OutParameter> SucceededEvent = delegate { };//Scenario Api 成功時イベント

        private NwDataScenario data;

        public NwCmdScenario()
        {
            data = new NwDataScenario();
            urlData = new UrlData(data.ApiName, 0);
        }

        /// <summary>
        /// Shares the caller's instance; the reply later appears on that same object through Data.
        /// </summary>
        public NwCmdScenario(NwDataScenario data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, 0);
        }

        public NwDataScenario Data { get { return data; } }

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
        /// Only SetOutParam is guarded; Result runs after the try, so a handler exception
        /// propagates to the caller rather than becoming a ParseError.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            try
            {

                data.SetOutParam(Parser, bytes);
            }
            catch
            {

                NetworkError error = new NetworkError(NetworkError.ClientType.ParseError, 0);
                // Logs the failing reply as spaced hex, e.g. bytes 0x01, 0xFF log as "01 FF".
                string text = BitConverter.ToString(bytes).Replace("-", " ");

                NwLogger.AddLog(string.Format("***** Parse error: {0}", text));
                return error;
            }
            return Result();
        }
        /// <summary>
        /// Unlike the byte overload, Result is inside the try, so a throwing handler yields
        /// ParseError, and no log line is written.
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
                error = new NetworkError(NetworkError.ClientType.ParseError, 0);
            }
            return error;
        }
        /// <summary>
        /// Null means success. A non-null data.Error takes precedence; otherwise a null OutParam is
        /// treated as a WWWError.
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
                    error = new NetworkError(NetworkError.ClientType.WWWError, 0);
            }
            else
            {
                error = new NetworkError(data.Error, 0);
            }

            return error;
        }
    }
}
