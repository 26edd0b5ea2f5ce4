/*
 * Runs the "/user/login/" request through an NwDataUserLogin. That object supplies the path,
 * number and signing order, and it receives the parsed reply. A server error becomes a
 * NetworkError and a missing payload a WWWError. A payload fires SucceededEvent and gives null.
 * Any exception on the way, including one thrown by a handler, becomes a ParseError.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdUserLogin : NwCmdBase
    {
        /// <summary>
        /// Starts as an empty handler, so Result and SetJsonData can invoke it without a null
        /// check. Assigning null makes them throw.
        /// </summary>
        public Action<NwDataUserLogin.OutParameter> SucceededEvent = (_out) => {};

        private NwDataUserLogin data;

        public NwCmdUserLogin() : base()
        {
            data = new NwDataUserLogin();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// The given data object is shared, so parsed output shows up in the caller's instance too.
        /// </summary>
        public NwCmdUserLogin(NwDataUserLogin data) : base()
        {
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataUserLogin Data
        {
            get { return data; }
        }

        protected override void AddHkeys()
        {
            // Shares the data class's list rather than copying it, and replaces the base default
            // key list.
            this.hkeys = data.HkeyNames;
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
        /// Returns the outcome without storing it in the base error field or changing status.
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
                data.SetOutParam(Parser, text);
                error = Result();
            }
            catch
            {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
            return error;
        }

        private NetworkError Result()
        {
            NetworkError error = null;
            if ( data.Error == null )
            {
                if ( data.OutParam != null )
                {
                    SucceededEvent(data.OutParam);
                }
                else
                {
                    error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
                }
            }
            else
            {
                error = new NetworkError(data.Error, data.ApiNumber);
            }
            return error;
        }

        /// <summary>
        /// Fires SucceededEvent at once, skipping the error and null checks that Result makes.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
