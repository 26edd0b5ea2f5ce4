/*
 * Wraps the PurchasePlayItem API call, optionally built from product_id, receipt and price, around
 * a NwDataPurchasePlayItem object. The command forwards all request details to that object. The
 * Add overrides pass the command to it to receive hkeys, post fields and headers. Parse fills the
 * same object from the reply, and Result turns its Error and OutParam into a NetworkError or a
 * SucceededEvent call.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPurchasePlayItem : NwCmdBase
    {
        public System.Action<NwDataPurchasePlayItem.OutParameter> SucceededEvent;
        
        NwDataPurchasePlayItem data;

        public NwCmdPurchasePlayItem()
        {
            // Each constructor starts with a no-op handler, so Invoke needs no null check unless
            // the public field is set to null.
            SucceededEvent = (_) => { };
            data = new NwDataPurchasePlayItem();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchasePlayItem(string product_id, string receipt, int price)
        {
            SucceededEvent = (_) => { };
            // product_id, receipt and price are forwarded in order to the data object's
            // constructor.
            data = new NwDataPurchasePlayItem(product_id, receipt, price);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchasePlayItem(NwDataPurchasePlayItem data)
        {
            SucceededEvent = (_) => { };
            this.data = data;
            // The passed instance is used as is and later returned by Data.
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataPurchasePlayItem Data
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
                // Both overloads decode and then call Result, and any exception, handler ones
                // included, is mapped to a ParseError.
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

            // A null result means the handler already ran; otherwise the error carries this API's
            // ApiNumber.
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
            // The handler is invoked directly, without Result's checks, so a null OutParam is
            // passed through.
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
