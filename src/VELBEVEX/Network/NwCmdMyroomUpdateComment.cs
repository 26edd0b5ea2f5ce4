/*
 * Runs the MyroomUpdateComment API call through NwCmdBase and hands all request building and reply
 * decoding to a NwDataMyroomUpdateComment object. The AddHkeys, AddPost and AddHeader overrides
 * pass this command to the data object so it can set keys, post fields and headers. Parse decodes
 * the reply into it, and Result either reports a NetworkError or fires SucceededEvent with the
 * decoded OutParam.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdMyroomUpdateComment : NwCmdBase
    {
        public System.Action<NwDataMyroomUpdateComment.OutParameter> SucceededEvent;
        
        NwDataMyroomUpdateComment data;

        public NwCmdMyroomUpdateComment()
        {
            // Every constructor installs a no-op handler so the Invoke calls never meet a null
            // delegate unless one is assigned later.
            SucceededEvent = (_) => { };
            data = new NwDataMyroomUpdateComment();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdMyroomUpdateComment(string update_comment)
        {
            SucceededEvent = (_) => { };
            // update_comment goes straight to the data object's constructor; this class stores no
            // copy of it.
            data = new NwDataMyroomUpdateComment(update_comment);
            // ApiName and ApiNumber are read once here, so the URL data reflects the data object
            // as it was at construction.
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdMyroomUpdateComment(NwDataMyroomUpdateComment data)
        {
            SucceededEvent = (_) => { };
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataMyroomUpdateComment Data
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
                // Result runs inside the try, so an exception thrown by a SucceededEvent handler
                // is also reported as a ParseError.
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
                // A server-side error recorded in data.Error takes precedence over OutParam, which
                // is not checked in this branch.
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
