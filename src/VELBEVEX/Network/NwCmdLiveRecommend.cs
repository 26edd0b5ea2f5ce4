/*
 * Wraps a NwDataLiveRecommend object as an NwCmdBase command. Each constructor builds or takes the
 * data object and builds urlData from its ApiName and ApiNumber. The hook overrides hand hkeys,
 * post fields and headers over to that object. Parse feeds the reply back into the same object,
 * and Result turns its Error and OutParam into either a NetworkError or a SucceededEvent call.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdLiveRecommend : NwCmdBase
    {
        /// <summary>
        /// Starts as an empty lambda, so Result and SetJsonData can invoke it with no null check
        /// when nobody has subscribed. Assigning with = replaces this default, while += adds to it.
        /// </summary>
        public Action<NwDataLiveRecommend.OutParameter> SucceededEvent = (a) => { };
        private NwDataLiveRecommend data;
        public NwCmdLiveRecommend()
        {
            data = new NwDataLiveRecommend ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdLiveRecommend(int select_master_id, string recommend_card_ids)
        {
            data = new NwDataLiveRecommend (select_master_id, recommend_card_ids);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdLiveRecommend(NwDataLiveRecommend data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataLiveRecommend Data{get{return this.data;}}
        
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
        /// Result runs inside the try, so an exception thrown by a SucceededEvent handler is also
        /// reported as a ParseError, the same as an unreadable reply.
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
        /// Returns null only on success, when Error is null and OutParam is set, and only then
        /// fires SucceededEvent. A null OutParam with no Error gives a WWWError, and a set Error is
        /// wrapped together with this API's number.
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
        /// Fills the data from json and fires SucceededEvent directly, skipping the Error and
        /// OutParam checks in Result. No NetworkError comes out of this path.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
