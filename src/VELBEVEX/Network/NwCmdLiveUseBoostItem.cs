/*
 * Sends a NwDataLiveUseBoostItem request by way of NwCmdBase. The data object builds the request
 * parts and stores the reply. The constructors only create or accept that object and derive
 * urlData from its ApiName and ApiNumber. Parse fills OutParam and calls Result, which raises
 * SucceededEvent on a clean reply or returns a NetworkError. An exception anywhere in that chain
 * becomes a ParseError.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdLiveUseBoostItem : NwCmdBase
    {
        /// <summary>
        /// Initialised to a no-op so invocation is safe without subscribers. A plain = assignment
        /// replaces it.
        /// </summary>
        public Action<NwDataLiveUseBoostItem.OutParameter> SucceededEvent = (a) => { };
        private NwDataLiveUseBoostItem data;
        public NwCmdLiveUseBoostItem()
        {
            data = new NwDataLiveUseBoostItem ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Four values are forwarded in order: two ints, then the two flags. There is no validation
        /// at this level.
        /// </summary>
        public NwCmdLiveUseBoostItem(int use_item_id, int boost_item_count, bool is_use_boost_item, bool is_window_disable)
        {
            data = new NwDataLiveUseBoostItem (use_item_id, boost_item_count, is_use_boost_item, is_window_disable);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdLiveUseBoostItem(NwDataLiveUseBoostItem data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataLiveUseBoostItem Data{get{return this.data;}}
        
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
        /// Because Result is inside the try, a throwing SucceededEvent handler yields a ParseError
        /// rather than an exception.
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
        /// There are three outcomes: null after notifying handlers, a WWWError for a missing
        /// OutParam, or data.Error wrapped with ApiNumber.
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
        /// SetJsonData takes a shortcut that fills the data and notifies handlers without Result's
        /// checks.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
