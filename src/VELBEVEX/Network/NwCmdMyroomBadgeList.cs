/*
 * Performs a NwDataMyroomBadgeList request as an NwCmdBase command that takes no caller
 * parameters. The data object gives urlData its ApiName and ApiNumber, provides hkeys, post fields
 * and headers, and collects the parsed reply. Parse turns any exception into a ParseError. Result
 * then raises SucceededEvent with OutParam or returns a NetworkError tagged with ApiNumber.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdMyroomBadgeList : NwCmdBase
    {
        /// <summary>
        /// The no-op default means the event can be raised with no listener attached.
        /// </summary>
        public Action<NwDataMyroomBadgeList.OutParameter> SucceededEvent = (a) => { };
        private NwDataMyroomBadgeList data;
        public NwCmdMyroomBadgeList()
        {
            data = new NwDataMyroomBadgeList ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdMyroomBadgeList(NwDataMyroomBadgeList data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataMyroomBadgeList Data{get{return this.data;}}
        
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
        /// Because Result runs inside the try, exceptions from subscribed handlers surface as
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
        /// Only a reply with a null Error and a non-null OutParam notifies handlers and returns
        /// null. A missing OutParam yields a WWWError, and a set Error is wrapped with ApiNumber.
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
        /// Fills the data from json and raises SucceededEvent directly, without Result's checks or
        /// any NetworkError.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
