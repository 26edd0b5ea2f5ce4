/*
 * Builds the NwCmdBase command for NwDataLiveRewardList. Unlike its siblings, it passes 0 wherever
 * an API number is expected: in urlData and in every NetworkError. Request building is delegated
 * to the data object. Parse(byte[]) logs the raw reply as hex when parsing fails and calls Result
 * only after a clean parse. The class has no SetJsonData override.
 */
using UnityEngine;
using VELBEVEX.Network;
using System;

namespace VELBEVEX.Network {
    public class NwCmdLiveRewardList : NwCmdBase
    {
        /// <summary>
        /// Defaults to a no-op so the invoke in Result needs no null check.
        /// </summary>
        public Action<NwDataLiveRewardList.OutParameter> SucceededEvent = (a) => { };
        private NwDataLiveRewardList data;
        public NwCmdLiveRewardList()
        {
            data = new NwDataLiveRewardList ();
            // The number is fixed at 0 here rather than taken from data.ApiNumber. The same holds
            // in all three constructors.
            urlData = new UrlData(data.ApiName, 0);
        }
        public NwCmdLiveRewardList(int select_master_id)
        {
            data = new NwDataLiveRewardList (select_master_id);
            urlData = new UrlData(data.ApiName, 0);
        }
        public NwCmdLiveRewardList(NwDataLiveRewardList data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, 0);
        }

        public NwDataLiveRewardList Data{get{return this.data;}}
        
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
        /// Result is called outside the try, so an exception from a SucceededEvent handler
        /// propagates to the caller instead of becoming a ParseError. Parse(string) behaves
        /// differently.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            try
            {
                data.SetOutParam(Parser, bytes);
            }
            catch (Exception ex)
            {
                NetworkError error = new NetworkError(NetworkError.ClientType.ParseError, 0);
                // Dumps the reply as space-separated hex. For example, bytes 0x1F 0xA0 become "1F"
                // "-" "A0" from BitConverter, then "1F A0" after Replace.
                string str = BitConverter.ToString(bytes).Replace("-", " ");
                NwLogger.AddLog(string.Format("***** Parse error: {0}", str));
                return error;
            }

            return Result();
        }
        
        /// <summary>
        /// Here Result sits inside the try, so handler exceptions are turned into ParseError.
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
                error = new NetworkError(NetworkError.ClientType.ParseError, 0);
            }
            return error;
        }
        
        /// <summary>
        /// Returns null after firing SucceededEvent when Error is null and OutParam is set. It
        /// returns a WWWError when OutParam is null, and otherwise wraps data.Error, each with
        /// number 0.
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
                    error = new NetworkError(NetworkError.ClientType.WWWError, 0);
                }
            }
            else
            {
                error = new NetworkError(this.data.Error, 0);
            }
            return error;
        }
        
    }
}
