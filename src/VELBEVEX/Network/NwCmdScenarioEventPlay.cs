/*
 * Runs the ScenarioEventPlay API call through a NwDataScenarioEventPlay object, optionally built
 * from chapter_id and story_id. That object supplies the URL's API name and number, the hkey
 * names, the post body and the headers. Parse passes the reply through Parser into it, and Result
 * converts its state into null for success or a NetworkError tagged with data.ApiNumber.
 * SucceededEvent fires from Result only on success, and from SetJsonData without any check.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdScenarioEventPlay : NwCmdBase
    {
        /// <summary>
        /// Empty delegate at start, so invoking it never needs a null check.
        /// </summary>
        public Action<NwDataScenarioEventPlay.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataScenarioEventPlay data;

        public NwCmdScenarioEventPlay()
        {
            data = new NwDataScenarioEventPlay();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// chapter_id and story_id are passed unchanged, in that order, to the
        /// NwDataScenarioEventPlay constructor.
        /// </summary>
        public NwCmdScenarioEventPlay(int chapter_id, int story_id)
        {
            data = new NwDataScenarioEventPlay(chapter_id, story_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Uses the caller's instance, so its request values and the parsed reply are shared
        /// through Data.
        /// </summary>
        public NwCmdScenarioEventPlay(NwDataScenarioEventPlay data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataScenarioEventPlay Data { get { return data; } }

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
        /// Result is inside the try, so a throwing SucceededEvent handler also yields ParseError
        /// with data.ApiNumber.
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
        /// Text replies follow the same path as bytes, with any exception becoming ParseError.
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
        /// Null means success. A non-null data.Error wins; otherwise a null OutParam is reported as
        /// a WWWError.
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
        /// Fires SucceededEvent without Result's checks on Error and OutParam, so handlers may get
        /// null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
