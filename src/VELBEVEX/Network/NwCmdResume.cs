/*
 * Runs the Resume API call through a NwDataResume object. The request-building overrides pass hkey
 * names, post body and headers to that object, and Parse feeds the reply through Parser into it.
 * Result then turns its state into null for success or a NetworkError, and raises SucceededEvent
 * only on success. The URL and every NetworkError built here use number 0 rather than an API
 * number.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdResume : NwCmdBase
    {
        /// <summary>
        /// Starts as an empty delegate, so it can be invoked with no subscribers; handlers run
        /// synchronously inside Result or SetJsonData.
        /// </summary>
        public Action<NwDataResume.OutParameter> SucceededEvent = delegate { };//Resume Api 成功時イベント

        private NwDataResume data;

        public NwCmdResume()
        {
            data = new NwDataResume();
            urlData = new UrlData(data.ApiName, 0);
        }
        /// <summary>
        /// Keeps the caller's instance, so values set on it beforehand reach the request and the
        /// reply can be read back through Data.
        /// </summary>
        public NwCmdResume(NwDataResume data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, 0);
        }

        public NwDataResume Data { get { return data; } }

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
        /// Only parsing is inside the try: Result runs afterwards, so an exception thrown by a
        /// SucceededEvent handler reaches the caller instead of becoming a ParseError.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            try
            {

                data.SetOutParam(Parser, bytes);
            } catch
            {   

                NetworkError error = new NetworkError(NetworkError.ClientType.ParseError, 0);
                // Logs the raw reply as space-separated hex; bytes 0x7B, 0x22 become "7B 22".
                string text = BitConverter.ToString(bytes).Replace("-", " ");

                NwLogger.AddLog(string.Format("***** Parse error: {0}", text));
                return error;

            }
            return Result();
        }
        /// <summary>
        /// Here Result is inside the try, so a throwing handler is reported as ParseError, and
        /// nothing is logged.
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
        /// Null means success. data.Error is checked first; with no error but a null OutParam, the
        /// reply counts as a WWWError.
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

        /// <summary>
        /// Skips Result's checks on Error and OutParam, so handlers can receive null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
