/*
 * Runs the RewardPreregist API call through a NwDataRewardPreregist object, which supplies the API
 * name and number for the URL, the hkey names, the post body and the headers, and also receives
 * the parsed reply. Parse hands the response to the data object via Parser, and Result maps its
 * state to null on success or a NetworkError tagged with data.ApiNumber. SucceededEvent fires only
 * when there is no error and OutParam is set, or unconditionally from SetJsonData.
 */
using System;

namespace VELBEVEX.Network
{

    public class NwCmdRewardPreregist : NwCmdBase
    {
        /// <summary>
        /// An empty delegate by default, so invoking it never needs a null check.
        /// </summary>
        public Action<NwDataRewardPreregist.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataRewardPreregist data;

        public NwCmdRewardPreregist()
        {
            data = new NwDataRewardPreregist();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// The code string is passed unchanged to the NwDataRewardPreregist constructor.
        /// </summary>
        public NwCmdRewardPreregist(string code)
        {
            data = new NwDataRewardPreregist(code);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Uses the caller's instance, so its request fields and the parsed reply stay reachable
        /// through Data.
        /// </summary>
        public NwCmdRewardPreregist(NwDataRewardPreregist data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataRewardPreregist Data { get { return data; } }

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
        /// Result is inside the try, so an exception from a SucceededEvent handler is also turned
        /// into a ParseError; nothing is logged.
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
        /// with OutParam null returns a WWWError; a non-null Error always wins.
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
        /// Fires SucceededEvent without Result's Error and null checks, so a handler may get null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
