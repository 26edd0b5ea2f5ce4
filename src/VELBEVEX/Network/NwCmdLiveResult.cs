/*
 * Turns a NwDataLiveResult payload into a runnable NwCmdBase command. The data object is the
 * single holder of request fields and parsed reply. Constructors derive urlData from its ApiName
 * and ApiNumber, the AddHkeys, AddPost and AddHeader overrides delegate to it, and Parse fills its
 * OutParam. Result then decides between raising SucceededEvent and returning a NetworkError tagged
 * with ApiNumber.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdLiveResult : NwCmdBase
    {
        /// <summary>
        /// The no-op default lets the event be invoked without subscribers. A handler set with =
        /// drops that default.
        /// </summary>
        public Action<NwDataLiveResult.OutParameter> SucceededEvent = (a) => { };
        private NwDataLiveResult data;
        public NwCmdLiveResult()
        {
            data = new NwDataLiveResult ();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Forwards all seven values in order to NwDataLiveResult. result_at and boost_rate stay
        /// strings here, with no parsing or range check.
        /// </summary>
        public NwCmdLiveResult(int master_id, int select_deck_id, int score, int combo_count, int fan_service_id, string result_at, string boost_rate)
        {
            data = new NwDataLiveResult (master_id, select_deck_id, score, combo_count, fan_service_id, result_at, boost_rate);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        public NwCmdLiveResult(NwDataLiveResult data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataLiveResult Data{get{return this.data;}}
        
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
        /// Any exception from SetOutParam, Result or a SucceededEvent handler becomes a ParseError
        /// carrying this.data.ApiNumber.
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
        /// There are three outcomes. If Error is null and OutParam is set, the handlers run and the
        /// method returns null. If Error is null but OutParam is null, it returns a WWWError.
        /// Otherwise it returns a NetworkError built from data.Error.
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
        /// Fills the data from json and raises SucceededEvent at once without going through Result,
        /// so OutParam is passed on unchecked.
        /// </summary>
        public override void SetJsonData(string json)
        {
            this.data.SetJsonData(json);
            this.SucceededEvent(this.data.OutParam);
        }
        
    }
}
