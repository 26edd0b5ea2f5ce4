/*
 * Carries a NwDataLiveResume request through the NwCmdBase pipeline. The data object supplies the
 * URL parts, hkeys, post fields and headers, and it also receives the parsed reply. Parse maps any
 * thrown exception to a ParseError. A clean parse goes to Result, which raises SucceededEvent only
 * when there is no Error and an OutParam exists, and otherwise returns a NetworkError with
 * ApiNumber.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdLiveResume : NwCmdBase
    {
        /// <summary>
        /// The empty default handler means invoking the event never needs a subscriber.
        /// </summary>
        public Action<NwDataLiveResume.OutParameter> SucceededEvent = (a) => { };
        private NwDataLiveResume data;
        public NwCmdLiveResume()
        {
            data = new NwDataLiveResume ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// event_ids is passed straight to NwDataLiveResume. This constructor neither copies it nor
        /// checks it for null.
        /// </summary>
        public NwCmdLiveResume(int select_master_id, int select_deck_id, System.Collections.Generic.List<string> event_ids)
        {
            data = new NwDataLiveResume (select_master_id, select_deck_id, event_ids);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdLiveResume(NwDataLiveResume data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataLiveResume Data{get{return this.data;}}
        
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
        /// Result is inside the try, so a failing SucceededEvent handler surfaces as a ParseError
        /// rather than escaping.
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
        
        /// <summary>
        /// The bare catch maps every exception to a ParseError, the same as the byte overload.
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
                error = new NetworkError(NetworkError.ClientType.ParseError, this.data.ApiNumber);
            }
            return error;
        }
        
        /// <summary>
        /// A null return means success. A WWWError means no Error but a null OutParam. Any other
        /// NetworkError wraps data.Error.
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
        /// This path bypasses Result and fires the handlers with whatever OutParam SetJsonData
        /// produced.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
