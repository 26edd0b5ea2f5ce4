/*
 * Runs the ScenarioEventUnlock API call through a NwDataScenarioEventUnlock object, optionally
 * built from chapter_id and story_id. The request-building overrides pass hkey names, post body
 * and headers to that object, whose ApiName and ApiNumber form the URL. Parse feeds the reply into
 * it through Parser, and Result maps its state to null on success or a NetworkError carrying
 * data.ApiNumber. SucceededEvent is raised by Result only on success, and by SetJsonData
 * unconditionally.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdScenarioEventUnlock : NwCmdBase
    {
        /// <summary>
        /// Starts as an empty delegate, so it can be invoked with no subscribers; handlers run
        /// synchronously.
        /// </summary>
        public Action<NwDataScenarioEventUnlock.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataScenarioEventUnlock data;

        public NwCmdScenarioEventUnlock()
        {
            data = new NwDataScenarioEventUnlock();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Both ids are passed unchanged, in this order, to the NwDataScenarioEventUnlock
        /// constructor.
        /// </summary>
        public NwCmdScenarioEventUnlock(int chapter_id, int story_id)
        {
            data = new NwDataScenarioEventUnlock(chapter_id, story_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Keeps the caller's instance, so the reply lands on that object and is readable through
        /// Data.
        /// </summary>
        public NwCmdScenarioEventUnlock(NwDataScenarioEventUnlock data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataScenarioEventUnlock Data { get { return data; } }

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
        /// Result runs inside the try, so an exception from a SucceededEvent handler is also
        /// reported as ParseError.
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
        /// Same mapping for a text reply; the untyped catch converts any exception into ParseError.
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
        /// Example: Error null and OutParam set fires the event and returns null; Error null and
        /// OutParam null returns WWWError; a non-null Error is returned with data.ApiNumber.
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
        /// Skips the Error and null checks that Result makes, so handlers can receive null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
