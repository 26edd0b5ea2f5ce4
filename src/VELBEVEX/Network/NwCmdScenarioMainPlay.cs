/*
 * Runs the ScenarioMainPlay API call through a NwDataScenarioMainPlay object, optionally built
 * from chapter_id and story_id. That object supplies the URL's API name and number, the hkey
 * names, the post body and the headers. Parse stores the reply in it through Parser, and Result
 * maps its state to null on success or a NetworkError carrying data.ApiNumber. SucceededEvent is
 * raised by Result only on success, and by SetJsonData unconditionally.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdScenarioMainPlay : NwCmdBase
    {
        /// <summary>
        /// Initialised to an empty delegate, so it can be invoked with no subscribers.
        /// </summary>
        public Action<NwDataScenarioMainPlay.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataScenarioMainPlay data;

        public NwCmdScenarioMainPlay()
        {
            data = new NwDataScenarioMainPlay();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// chapter_id and story_id are passed unchanged, in that order, to the
        /// NwDataScenarioMainPlay constructor.
        /// </summary>
        public NwCmdScenarioMainPlay(int chapter_id, int story_id)
        {
            data = new NwDataScenarioMainPlay(chapter_id, story_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Uses the caller's instance, so the reply is visible on that object and through Data.
        /// </summary>
        public NwCmdScenarioMainPlay(NwDataScenarioMainPlay data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataScenarioMainPlay Data { get { return data; } }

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
        /// For example, Error null with OutParam set fires the event and returns null; Error null
        /// with OutParam null returns WWWError; a non-null Error is returned with data.ApiNumber.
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
        /// Unlike Result, it checks neither Error nor OutParam, so handlers may receive null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
