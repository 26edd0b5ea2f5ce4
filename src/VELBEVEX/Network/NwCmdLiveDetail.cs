/*
 * Requests the detail of one live song and turns the reply into NwDataLiveDetail.OutParameter. The
 * AddHkeys, AddPost and AddHeader overrides leave request building to the data object. Reply
 * handling goes through Parse into Result, which chooses between success, server error and missing
 * output.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブ楽曲詳細リクエスト
    /// </summary>
    public class NwCmdLiveDetail : NwCmdBase
    {
        /// <summary>
        /// Assigning with = replaces the default empty lambda. If null is assigned, invoking it in
        /// Result throws, and Parse reports that as a ParseError.
        /// </summary>
        public Action<NwDataLiveDetail.OutParameter> SucceededEvent;
        NwDataLiveDetail data;

        /// <summary>
        /// Uses the parameterless data constructor. urlData is still derived from that object's
        /// ApiName and ApiNumber.
        /// </summary>
        public NwCmdLiveDetail() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveDetail();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="select_master_id">楽曲ID</param>
        public NwCmdLiveDetail(int select_master_id) : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveDetail(select_master_id);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdLiveDetail(NwDataLiveDetail data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveDetail Data { get { return data; } }
        protected override void AddHkeys()
        {
            hkeys = data.HkeyNames;
        }

        protected override void AddPost()
        {
            data.SetPostData(this);
        }

        protected override void AddHeader()
        {
            data.SetHeaderData(this);
        }

        /// <summary>
        /// SetOutParam receives the base class's Parser together with the raw bytes. If it throws,
        /// Result is never reached and the error carries the data object's ApiNumber.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            NetworkError error = null;
            try {
                data.SetOutParam(Parser, bytes);
                error = Result();
            } catch (Exception) {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }

            return error;
        }
        public override NetworkError Parse(string text)
        {
            NetworkError error = null;
            try {
                data.SetOutParam(Parser, text);
                error = Result();
            } catch {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }

            return error;
        }
        private NetworkError Result()
        {
            NetworkError error = null;
            if (data.Error == null) {
                if (data.OutParam != null) {
                    SucceededEvent(data.OutParam);
                } else {
                    error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
                }
            } else {
                error = new NetworkError(data.Error, data.ApiNumber);
            }

            return error;
        }
        /// <summary>
        /// The handler runs even when Error is set or OutParam is null, and any exception
        /// propagates to the caller.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
