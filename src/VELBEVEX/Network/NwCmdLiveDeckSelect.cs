/*
 * Sends a live deck selection request for one song and delivers the parsed reply. The data object
 * chosen in the constructor supplies the API name and number for urlData, along with the hash
 * keys, post fields and headers. It also receives the parsed output. A null return from either
 * Parse overload means SucceededEvent has already run with that output.
 */
namespace VELBEVEX.Network
{
    using System;

    /// <summary>
    /// ライブデッキ選択リクエスト
    /// </summary>
    public class NwCmdLiveDeckSelect : NwCmdBase
    {
        public Action<NwDataLiveDeckSelect.OutParameter> SucceededEvent;
        /// <summary>
        /// Every override reads or writes through this one field. It is set only in a constructor,
        /// so Data returns the same instance for the command's lifetime.
        /// </summary>
        NwDataLiveDeckSelect data;

        public NwCmdLiveDeckSelect() : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveDeckSelect();
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <param name="select_master_id">楽曲ID</param>
        public NwCmdLiveDeckSelect(int select_master_id) : base()
        {
            SucceededEvent = (p) => { };
            data = new NwDataLiveDeckSelect(select_master_id);
            this.urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        /// <summary>
        /// Stores the given object rather than a copy, so the caller and Data refer to the same
        /// instance.
        /// </summary>
        public NwCmdLiveDeckSelect(NwDataLiveDeckSelect data) : base()
        {
            SucceededEvent = (p) => { };
            this.data = data;
            this.urlData = new UrlData(this.data.ApiName,this.data.ApiNumber);
        }
        public NwDataLiveDeckSelect Data { get { return data; } }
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
        /// <summary>
        /// Follows the same path as the byte overload but passes text to SetOutParam. Any failure,
        /// including one thrown by a handler, returns a ParseError.
        /// </summary>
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
        /// Example: Error null with OutParam set returns null after the handler runs. Error null
        /// with OutParam null returns a WWWError. Error set returns an error built from it.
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
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
