/*
 * Sends the live event list request. Both constructors tie the command to an NwDataLiveEventList
 * and its API path, and AddHkeys, AddPost and AddHeader hand their work to that data object. Parse
 * fills the data from the reply. Result then turns the outcome into a NetworkError, or into null
 * on success after firing SucceededEvent.
 */
using UnityEngine;

namespace VELBEVEX.Network
{
    /// <summary>
    /// 開催中イベント一覧取得コマンド
    /// </summary>
    public class NwCmdLiveEventList : NwCmdBase
    {

        /// <summary>
        /// The no-op default lets Result and SetJsonData call the event without a null check.
        /// </summary>
        public System.Action<NwDataLiveEventList.OutParameter> SucceededEvent = (a) => { };
        NwDataLiveEventList data;

        public NwCmdLiveEventList()
        {
            data = new NwDataLiveEventList();
            urlData = new UrlData(data.ApiName);
        }

        public NwCmdLiveEventList(NwDataLiveEventList data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName);
        }

        public NwDataLiveEventList Data
        {
            get
            {
                return data;
            }
        }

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
        /// Result runs outside the try here, so an exception thrown by a SucceededEvent handler
        /// propagates instead of becoming a ParseError.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            try
            {
                data.SetOutParam(Parser, bytes);
            }
            catch
            {
                NetworkError e = new NetworkError(NetworkError.ClientType.ParseError);
                return e;
            }

            return Result();
        }

        /// <summary>
        /// jsonオブジェクトを結果にパースする
        /// </summary>
        public override NetworkError Parse(string text)
        {
            NetworkError error = null;
            try
            {
                // Unlike the byte version, Result runs inside the try, so an exception from a
                // handler is also reported as a ParseError.
                data.SetOutParam(Parser, text);
                error = Result();
            }
            catch
            {
                error = new NetworkError(NetworkError.ClientType.ParseError);
            }

            return error;
        }

        /// <summary>
        /// A server error takes precedence. With no error but no payload the result is a WWWError,
        /// and otherwise it is null, meaning success.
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
                {
                    error = new NetworkError(NetworkError.ClientType.WWWError);
                }
            }
            else
            {
                error = new NetworkError(data.Error);
            }

            return error;

        }

        public override void SetJsonData(string json)
        {
            // Skips the envelope and the error checks and fires SucceededEvent with whatever was
            // parsed.
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }

    }
}
