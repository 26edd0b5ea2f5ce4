/*
 * Runs the "/user/token/" request with an NwDataUserToken, which provides the path, number and
 * signed header keys and stores the token reply. Parse fills the data object and maps its state to
 * a result. It returns null after firing SucceededEvent when a payload arrives with no error.
 * Otherwise it returns a NetworkError built from the server error, or a WWWError. Exceptions,
 * including those from handlers, become ParseError.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdUserToken : NwCmdBase
    {
        /// <summary>
        /// The empty default lets Result and SetJsonData call it unguarded. Setting it to null
        /// would make them throw.
        /// </summary>
        public Action<NwDataUserToken.OutParameter> SucceededEvent = (_out) => {};

        private NwDataUserToken data;

        public NwCmdUserToken() : base()
        {
            data = new NwDataUserToken();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdUserToken(NwDataUserToken data) : base()
        {
            // Shared, not copied, so the caller's object receives OutParam and Error.
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataUserToken Data
        {
            get { return data; }
        }

        protected override void AddHkeys()
        {
            // Uses the very list built in NwDataUserToken.Initialize as the signing order, instead
            // of the base default.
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
        /// Returns the outcome without storing it in the base error field or changing status.
        /// </summary>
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
        /// Calls the handler directly, with no check for a null OutParam or an error.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
