/*
 * Sends the outcome of a live play and receives the reward reply. The data object carries the
 * stage, boost rate, deck and event IDs. It supplies urlData through its API name and number and
 * writes hash keys, post fields and headers when the Add overrides run. Parse fills its output and
 * Result decides whether SucceededEvent runs or a NetworkError is returned.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブプレイ
    /// ライブを遊んだ結果として、獲得したアイテム等の情報を送り、サーバより報酬情報の返答を受け取る
    /// </summary>
    public class NwCmdLivePlay : NwCmdBase
    {
        /// <summary>
        /// Every constructor sets this to an empty lambda first, so invoking it before a caller
        /// subscribes does nothing.
        /// </summary>
        public Action<NwDataLivePlay.OutParameter> SucceededEvent;
        NwDataLivePlay data;

        public NwCmdLivePlay() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLivePlay();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="select_master_id">ライブステージのID</param>
        /// <param name="boost_rate">ブーストレート小数点第二位までの文字列（0.25,0.50,1.00..etc）</param>
        /// <param name="select_deck_id">デッキID</param>
        /// <param name="event_ids">プレイタイプ:LiveEventの場合は、LiveEventIDを配列でセットする。それ以外の場合は[]をセットする。</param>
        public NwCmdLivePlay(int select_master_id, string boost_rate, int select_deck_id, System.Collections.Generic.List<string> event_ids) : base()
        {
            SucceededEvent = (p) => { };
            // The four arguments go to the data object in this order. boost_rate stays a string
            // and the event_ids list is passed as the same reference, so this class checks
            // neither.
            data = new NwDataLivePlay(select_master_id,boost_rate,select_deck_id,event_ids);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// The given object is stored by reference and urlData is built from it, so a null argument
        /// throws here.
        /// </summary>
        public NwCmdLivePlay(NwDataLivePlay data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLivePlay Data { get { return data; } }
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
        /// Result runs inside the try. If a handler throws while processing the rewards, the call
        /// returns a ParseError rather than null.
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
        /// Checks Error before OutParam: a server error wins, a missing OutParam without an error
        /// gives WWWError, and only the remaining case calls the handler and returns null.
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
        /// Invokes the handler unconditionally after SetJsonData. Error and a null OutParam are not
        /// checked, and exceptions are not caught.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
