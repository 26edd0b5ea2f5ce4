/*
 * Issues the PresentGetAll API call, which takes no constructor arguments beyond an optional
 * prebuilt NwDataPresentGetAll. That data object supplies the URL name and number, the hkeys, post
 * fields and headers, and stores the decoded reply. Parse fills it, and Result maps its Error and
 * OutParam to either a SucceededEvent call or a NetworkError.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPresentGetAll : NwCmdBase
    {
        public System.Action<NwDataPresentGetAll.OutParameter> SucceededEvent;
        
        NwDataPresentGetAll data;

        public NwCmdPresentGetAll()
        {
            SucceededEvent = (_) => { };
            data = new NwDataPresentGetAll();
            // URL data is fixed at construction from the data object's ApiName and ApiNumber.
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPresentGetAll(NwDataPresentGetAll data)
        {
            SucceededEvent = (_) => { };
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        /// <summary>
        /// Exposes the same data object this command fills, so a caller can read OutParam or Error
        /// after Parse.
        /// </summary>
        public NwDataPresentGetAll Data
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
                // A null return from Result means success. Anything thrown before or during it,
                // handler exceptions included, becomes a ParseError.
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

            // Checked first, so a reply carrying a server error is never passed to SucceededEvent
            // by this method.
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
            // Fires the handler with OutParam without the Error and null checks that Result
            // applies.
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
