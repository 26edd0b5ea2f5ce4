/*
 * Performs the PresentList API call, optionally for a given page_count, using a NwDataPresentList
 * object for both request and reply. The command only forwards work. The Add overrides let the
 * data object write hkeys, post fields and headers onto this command, and Parse has it decode the
 * raw reply. Result then either fires SucceededEvent with the decoded OutParam or returns a
 * NetworkError.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPresentList : NwCmdBase
    {
        public System.Action<NwDataPresentList.OutParameter> SucceededEvent;
        
        NwDataPresentList data;

        public NwCmdPresentList()
        {
            // Each constructor sets a no-op handler so Invoke can be called without a null check.
            SucceededEvent = (_) => { };
            data = new NwDataPresentList();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPresentList(int page_count)
        {
            SucceededEvent = (_) => { };
            // page_count is passed unchanged to the data object's constructor; this command keeps
            // no copy.
            data = new NwDataPresentList(page_count);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPresentList(NwDataPresentList data)
        {
            SucceededEvent = (_) => { };
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataPresentList Data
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
            // Passes this command so the data object can add its post fields to it.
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
                // Any exception from decoding or from Result, handler code included, is turned
                // into a ParseError carrying ApiNumber.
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

            // The server error is checked first, then the presence of OutParam. Only when both
            // checks pass does the handler run and null come back.
            if (data.Error == null)
            {
                if (data.OutParam != null)
                {
                    SucceededEvent.Invoke(data.OutParam);
                }
                else
                {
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
