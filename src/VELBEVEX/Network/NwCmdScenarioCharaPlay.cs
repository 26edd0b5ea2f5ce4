/*
 * Runs the ScenarioCharaPlay API call through a NwDataScenarioCharaPlay object, optionally built
 * from chara_id and story_id. That object supplies the API name and number for the URL, the hkey
 * names, the post body and the headers. Parse stores the reply in it through Parser, and Result
 * turns its state into null for success or a NetworkError tagged with data.ApiNumber.
 * SucceededEvent fires from Result only on success, and from SetJsonData without checks.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdScenarioCharaPlay : NwCmdBase
    {
        /// <summary>
        /// An empty delegate by default, so invoking it with no subscribers is harmless.
        /// </summary>
        public Action<NwDataScenarioCharaPlay.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataScenarioCharaPlay data;

        public NwCmdScenarioCharaPlay()
        {
            data = new NwDataScenarioCharaPlay();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Both ids are passed unchanged, in this order, to the NwDataScenarioCharaPlay
        /// constructor.
        /// </summary>
        public NwCmdScenarioCharaPlay(int chara_id, int story_id)
        {
            data = new NwDataScenarioCharaPlay(chara_id, story_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Uses the caller's instance, so the parsed reply is visible on that object and through
        /// Data.
        /// </summary>
        public NwCmdScenarioCharaPlay(NwDataScenarioCharaPlay data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataScenarioCharaPlay Data { get { return data; } }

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
        /// ParseError.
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
        /// Text replies go through the same path as bytes, with any exception becoming ParseError.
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
        /// Null means success. data.Error is checked first; with no error, a null OutParam becomes
        /// a WWWError carrying data.ApiNumber.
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
        /// Skips Result's Error and null checks, so a handler may be passed null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
