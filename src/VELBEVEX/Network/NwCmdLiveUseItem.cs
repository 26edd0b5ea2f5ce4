/*
 * Packages a NwDataLiveUseItem request as an NwCmdBase command. The data object is shared by every
 * step. It gives urlData its name and number, supplies hkeys, post fields and headers, and
 * receives the parsed reply. Result reads back its Error and OutParam to choose between raising
 * SucceededEvent and returning a NetworkError. Any exception during parsing or notification
 * becomes a ParseError.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdLiveUseItem : NwCmdBase
    {
        /// <summary>
        /// The empty default means the event can always be invoked, even with no listener.
        /// </summary>
        public Action<NwDataLiveUseItem.OutParameter> SucceededEvent = (a) => { };
        private NwDataLiveUseItem data;
        public NwCmdLiveUseItem()
        {
            data = new NwDataLiveUseItem ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// use_item_id and use_item_count pass straight through, with no check here.
        /// </summary>
        public NwCmdLiveUseItem(int use_item_id, int use_item_count)
        {
            data = new NwDataLiveUseItem (use_item_id, use_item_count);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdLiveUseItem(NwDataLiveUseItem data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataLiveUseItem Data{get{return this.data;}}
        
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
        /// Handler code runs inside this try via Result, so its exceptions are reported as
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
        /// Returns null only when Error is null and OutParam is present, after notifying handlers.
        /// Otherwise it returns a WWWError or a wrapped data.Error.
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
        /// This path notifies handlers directly after loading json and returns no error, whatever
        /// Error or OutParam hold.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
