/*
 * Issues a NwDataMyroom request through NwCmdBase, with no request fields taken from the caller.
 * The data object supplies urlData, hkeys, post data and headers, and receives the reply. Any
 * parse or handler exception becomes a ParseError. A clean parse goes to Result, which either
 * raises SucceededEvent or returns a NetworkError with ApiNumber.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdMyroom : NwCmdBase
    {
        /// <summary>
        /// Defaults to an empty handler so invoking it never needs a null check.
        /// </summary>
        public Action<NwDataMyroom.OutParameter> SucceededEvent = (a) => { };
        private NwDataMyroom data;
        public NwCmdMyroom()
        {
            data = new NwDataMyroom ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdMyroom(NwDataMyroom data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataMyroom Data{get{return this.data;}}
        
        protected override void AddHkeys()
        {
            this.hkeys = this.data.HkeyNames;
        }

        protected override void AddPost()
        {
             data.SetPostData (this);
        }
        protected override void AddHeader()
        {
            data.SetHeaderData (this);
        }
        
        /// <summary>
        /// Result is called within the try, so a SucceededEvent handler's exception turns into a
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
            catch (Exception ex)
            {
                error = new NetworkError(NetworkError.ClientType.ParseError, this.data.ApiNumber);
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
                error = new NetworkError(NetworkError.ClientType.ParseError, this.data.ApiNumber);
            }
            return error;
        }
        
        /// <summary>
        /// There are three cases: no Error with OutParam set notifies handlers and returns null, no
        /// Error with OutParam null returns a WWWError, and otherwise data.Error is wrapped.
        /// </summary>
        private NetworkError Result()
        {
            NetworkError error = null;
            if(this.data.Error == null)
            {
                if(this.data.OutParam != null)
                {
                    SucceededEvent(this.data.OutParam);
                }
                else
                {
                    error = new NetworkError(NetworkError.ClientType.WWWError, this.data.ApiNumber);
                }
            }
            else
            {
                error = new NetworkError(this.data.Error, this.data.ApiNumber);
            }
            return error;
        }
        
        /// <summary>
        /// Notifies handlers straight from json with no Error or null check and no error result.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
