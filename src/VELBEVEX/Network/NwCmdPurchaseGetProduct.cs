/*
 * Runs the PurchaseGetProduct API call, optionally for a gacha_id and pack_id pair, around a
 * NwDataPurchaseGetProduct object. That object provides the URL name and number and writes hkeys,
 * post fields and headers onto this command through the Add overrides. The Parse overloads decode
 * the reply into it, and Result converts its Error and OutParam into a NetworkError or a
 * SucceededEvent call.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPurchaseGetProduct : NwCmdBase
    {
        public System.Action<NwDataPurchaseGetProduct.OutParameter> SucceededEvent;
        
        NwDataPurchaseGetProduct data;

        public NwCmdPurchaseGetProduct()
        {
            // The no-op default means SucceededEvent.Invoke never runs on a null delegate unless a
            // caller assigns null.
            SucceededEvent = (_) => { };
            data = new NwDataPurchaseGetProduct();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchaseGetProduct(int gacha_id, int pack_id)
        {
            SucceededEvent = (_) => { };
            // gacha_id and pack_id go to the data object's constructor in that order; this command
            // keeps neither.
            data = new NwDataPurchaseGetProduct(gacha_id, pack_id);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchaseGetProduct(NwDataPurchaseGetProduct data)
        {
            SucceededEvent = (_) => { };
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataPurchaseGetProduct Data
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
                // Result runs inside the try, so an exception from a subscriber is also caught and
                // reported as a ParseError.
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
                // Text replies follow the same path, and the bare catch maps any exception to a
                // ParseError.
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

            // Null is returned only after SucceededEvent has run; every other path returns a
            // NetworkError with ApiNumber.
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
            // This skips Result's checks, so the handler may be given a null OutParam.
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
