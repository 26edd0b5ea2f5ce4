/*
 * Runs the ScenarioCharaList API call through a NwDataScenarioCharaList object, optionally built
 * from a chara_id. The request-building overrides delegate hkey names, post body and headers to
 * that object, whose ApiName and ApiNumber form the URL. Parse hands the reply to it through
 * Parser, and Result converts its state into null on success or a NetworkError carrying
 * data.ApiNumber. SucceededEvent fires on success from Result, and unconditionally from
 * SetJsonData.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdScenarioCharaList : NwCmdBase
    {
        /// <summary>
        /// Starts as an empty delegate so it can be invoked safely with no subscribers.
        /// </summary>
        public Action<NwDataScenarioCharaList.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataScenarioCharaList data;

        public NwCmdScenarioCharaList()
        {
            data = new NwDataScenarioCharaList();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// chara_id goes unchanged to the NwDataScenarioCharaList constructor.
        /// </summary>
        public NwCmdScenarioCharaList(int chara_id)
        {
            data = new NwDataScenarioCharaList(chara_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Keeps the caller's instance, so its request values and the reply are shared through
        /// Data.
        /// </summary>
        public NwCmdScenarioCharaList(NwDataScenarioCharaList data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataScenarioCharaList Data { get { return data; } }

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
        /// reported as ParseError with data.ApiNumber.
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
        /// Same mapping as the byte overload, applied to a text reply.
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
        /// Example: Error null and OutParam set gives the event and null; Error null and OutParam
        /// null gives WWWError; any Error gives that error.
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
        /// Raises SucceededEvent without checking Error or OutParam, so handlers can receive null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
