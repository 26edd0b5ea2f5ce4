/*
 * Requests the level rewards of a live event's score ranking. The command builds nothing itself:
 * the data object supplies hash key names, post fields, headers and the API name and number used
 * for urlData. Parse fills that object from the reply and goes through Result, so the caller gets
 * null after SucceededEvent has run, or a NetworkError.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブスコアランキングレベル報酬取得リクエスト
    /// </summary>
    public class NwCmdLiveEventScoreRankingReward : NwCmdBase
    {
        public Action<NwDataLiveEventScoreRankingReward.OutParameter> SucceededEvent;
        /// <summary>
        /// Set in each constructor and never reassigned, so every override and Parse works on the
        /// same object.
        /// </summary>
        NwDataLiveEventScoreRankingReward data;

        public NwCmdLiveEventScoreRankingReward() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveEventScoreRankingReward();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="event_id">ライブイベントID</param>
        public NwCmdLiveEventScoreRankingReward(int event_id) : base()
        {
            SucceededEvent = (p) => { };
            // The event ID goes straight into the data object. This class applies no range or sign
            // check to it.
            data = new NwDataLiveEventScoreRankingReward(event_id);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdLiveEventScoreRankingReward(NwDataLiveEventScoreRankingReward data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveEventScoreRankingReward Data { get { return data; } }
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
        /// Because Result is called inside the try, a handler that throws turns a successful reply
        /// into a ParseError result.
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
        /// <summary>
        /// Error is checked before OutParam. A reply with an Error is reported as that error even
        /// if output was also produced.
        /// </summary>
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
        /// Unlike Parse, this returns nothing and catches nothing. The handler receives whatever
        /// OutParam SetJsonData leaves, including null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
