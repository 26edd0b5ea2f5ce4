/*
 * Wraps a NwDataMovieviewerGetUrl request as an NwCmdBase command. The data object provides
 * urlData's name and number, supplies hkeys, post data and headers, and stores the parsed reply.
 * Parse catches every exception as a ParseError. On a clean parse it hands over to Result, which
 * fires SucceededEvent with OutParam or returns a NetworkError carrying ApiNumber. SetJsonData
 * loads a reply from json and notifies handlers.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdMovieviewerGetUrl : NwCmdBase
    {
        /// <summary>
        /// Uses a no-op default so invocation needs no subscriber check.
        /// </summary>
        public Action<NwDataMovieviewerGetUrl.OutParameter> SucceededEvent = (a) => { };
        private NwDataMovieviewerGetUrl data;
        public NwCmdMovieviewerGetUrl()
        {
            data = new NwDataMovieviewerGetUrl ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// movie_id is forwarded unchanged to the data object.
        /// </summary>
        public NwCmdMovieviewerGetUrl(int movie_id)
        {
            data = new NwDataMovieviewerGetUrl (movie_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdMovieviewerGetUrl(NwDataMovieviewerGetUrl data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataMovieviewerGetUrl Data{get{return this.data;}}
        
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
        /// Result runs inside the try, so exceptions from SucceededEvent handlers come back as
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
        /// A null return signals success. A WWWError means Error is null but OutParam is too, and
        /// any set Error is wrapped with ApiNumber.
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
        /// Loads json into the data and fires handlers at once, skipping Result's validation.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
