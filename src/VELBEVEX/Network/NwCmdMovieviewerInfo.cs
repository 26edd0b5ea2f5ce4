/*
 * Runs a NwDataMovieviewerInfo request through NwCmdBase. The request has no caller-supplied
 * fields: the two constructors either create an empty data object or accept one. That object
 * builds the URL parts, hkeys, post fields and headers, and it also holds the parsed reply. Result
 * maps the reply to SucceededEvent or to a NetworkError tagged with ApiNumber.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdMovieviewerInfo : NwCmdBase
    {
        /// <summary>
        /// The empty lambda default allows invocation with no subscribers.
        /// </summary>
        public Action<NwDataMovieviewerInfo.OutParameter> SucceededEvent = (a) => { };
        private NwDataMovieviewerInfo data;
        public NwCmdMovieviewerInfo()
        {
            data = new NwDataMovieviewerInfo ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdMovieviewerInfo(NwDataMovieviewerInfo data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataMovieviewerInfo Data{get{return this.data;}}
        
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
        /// A throwing handler inside Result is caught here and reported as a ParseError.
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
        /// Returns null only after notifying handlers on a clean reply. A null OutParam gives a
        /// WWWError, and a set Error is wrapped.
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
        /// Bypasses Result: the handlers receive OutParam straight from SetJsonData, and no error
        /// can be returned.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
