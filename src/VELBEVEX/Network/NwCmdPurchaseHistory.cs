/*
 * Handles the PurchaseHistory API call, optionally for a page_count, with a NwDataPurchaseHistory
 * object holding request and reply. The Add overrides let the data object write hkeys, post fields
 * and headers onto this command. Parse decodes the reply into it, and Result maps it to a handler
 * call or a NetworkError. The URL data and each NetworkError here use the number 0, never
 * data.ApiNumber.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPurchaseHistory : NwCmdBase
    {
        public System.Action<NwDataPurchaseHistory.OutParameter> SucceededEvent;
        
        NwDataPurchaseHistory data;

        public NwCmdPurchaseHistory()
        {
            SucceededEvent = (_) => { };
            data = new NwDataPurchaseHistory();
            // Only ApiName comes from the data object; the number passed is always 0.
            urlData = new UrlData(data.ApiName, 0);
        }

        public NwCmdPurchaseHistory(int page_count)
        {
            SucceededEvent = (_) => { };
            // page_count is forwarded to the data object's constructor unchanged.
            data = new NwDataPurchaseHistory(page_count);
            urlData = new UrlData(data.ApiName, 0);
        }

        public NwCmdPurchaseHistory(NwDataPurchaseHistory data)
        {
            SucceededEvent = (_) => { };
            // The caller's instance is kept by reference and is what Data returns.
            this.data = data;
            urlData = new UrlData(this.data.ApiName, 0);
        }

        public NwDataPurchaseHistory Data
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
                // Parse failures are reported with number 0, including exceptions thrown by a
                // SucceededEvent handler inside Result.
                error = new NetworkError(NetworkError.ClientType.ParseError, 0);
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
                error = new NetworkError(NetworkError.ClientType.ParseError, 0);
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

            // A server error wins over OutParam; without either, the result is a WWWError with
            // number 0.
            if (data.Error == null)
            {
                if (data.OutParam != null)
                {
                    SucceededEvent.Invoke(data.OutParam);
                }
                else
                {
                    error = new NetworkError(NetworkError.ClientType.WWWError, 0);
                }
            }
            else
            {
                error = new NetworkError(data.Error, 0);
            }
            return error;
        }

        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            // The handler is invoked without Result's Error and null checks, so OutParam may reach
            // it as null.
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
