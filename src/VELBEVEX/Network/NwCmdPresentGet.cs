/*
 * Wraps the PresentGet API call. A NwDataPresentGet object carries the request, optionally built
 * from a present_id, and receives the decoded reply. The Add overrides hand this command to the
 * data object to fill in keys, post fields and headers. After a reply, Parse decodes it into the
 * same object, and Result decides between firing SucceededEvent and returning a NetworkError.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPresentGet : NwCmdBase
    {
        /// <summary>
        /// Receives the decoded OutParam after a successful reply; every constructor sets it to a
        /// no-op first.
        /// </summary>
        public System.Action<NwDataPresentGet.OutParameter> SucceededEvent;
        
        NwDataPresentGet data;

        public NwCmdPresentGet()
        {
            SucceededEvent = (_) => { };
            data = new NwDataPresentGet();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPresentGet(int present_id)
        {
            SucceededEvent = (_) => { };
            // present_id is handed to the data object's constructor and not kept on this command.
            data = new NwDataPresentGet(present_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPresentGet(NwDataPresentGet data)
        {
            SucceededEvent = (_) => { };
            // The passed-in data object is shared, not copied, so changes made through Data or by
            // the caller affect what SetPostData and SetHeaderData later write.
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataPresentGet Data
        {
            get { return data; }
        }

        /// <summary>
        /// 引数／戻り値のデータ構造をセットする
        /// </summary>
        protected override void AddHkeys()
        {
            hkeys = data.HkeyNames;
        }

        /// <summary>
        /// 引数のデータをセットする
        /// </summary>
        protected override void AddPost()
        {
            data.SetPostData(this);
        }

        /// <summary>
        /// Header情報の追加する
        /// </summary>
        protected override void AddHeader()
        {
            data.SetHeaderData(this);
        }

        /// <summary>
        /// 戻り値をパースする
        /// </summary>
        /// <param name="bytes">戻り値</param>
        public override NetworkError Parse(byte[] bytes)
        {
            NetworkError error = null;
            try
            {
                data.SetOutParam(Parser, bytes);
                error = Result();
            }
            catch (System.Exception)
            {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
            return error;
        }

        public override NetworkError Parse(string text)
        {
            NetworkError error = null;
            try
            {
                data.SetOutParam(Parser, text);
                // Text replies take the same SetOutParam and Result path as byte replies, and the
                // bare catch maps every failure to a ParseError.
                error = Result();
            }
            catch
            {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
            return error;
        }

        /// <summary>
        /// 独自APIの結果出力を行う
        /// </summary>
        /// <returns>エラー有無を返す</returns>
        private NetworkError Result()
        {
            NetworkError error = null;

            if (data.Error == null)
            {
                if (data.OutParam != null)
                {
                    SucceededEvent.Invoke(data.OutParam);
                }
                else
                {
                    // A reply with no server error but no decoded OutParam is reported as a
                    // WWWError with this API's number rather than as success.
                    error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
                }
            }
            else
            {
                error = new NetworkError(data.Error, data.ApiNumber);
            }
            return error;
        }

        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
