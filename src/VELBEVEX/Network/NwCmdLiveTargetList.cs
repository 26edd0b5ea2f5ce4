/*
 * Drives a NwDataLiveTargetList request through NwCmdBase. The data object supplies the URL name
 * and number, hkeys, post data and headers, and it receives the parsed response. Both Parse
 * overloads turn any exception into a ParseError. After a clean parse, Result either calls
 * SucceededEvent with OutParam or returns a NetworkError tagged with ApiNumber. SetJsonData offers
 * a second way to fill the data and notify handlers.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdLiveTargetList : NwCmdBase
    {
        /// <summary>
        /// The empty lambda default keeps the invoke valid when nothing has subscribed.
        /// </summary>
        public Action<NwDataLiveTargetList.OutParameter> SucceededEvent = (a) => { };
        private NwDataLiveTargetList data;
        public NwCmdLiveTargetList()
        {
            data = new NwDataLiveTargetList ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// select_master_id is only forwarded to the data object.
        /// </summary>
        public NwCmdLiveTargetList(int select_master_id)
        {
            data = new NwDataLiveTargetList (select_master_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdLiveTargetList(NwDataLiveTargetList data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataLiveTargetList Data{get{return this.data;}}
        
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
        /// A SucceededEvent handler runs inside this try, so its exceptions are reported as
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
        /// Success, meaning no Error and a non-null OutParam, is the only case that returns null. A
        /// null OutParam gives a WWWError, and a set Error is wrapped directly.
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
        /// Fires the handlers straight after SetJsonData, with no Error or null check and no
        /// NetworkError result.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
