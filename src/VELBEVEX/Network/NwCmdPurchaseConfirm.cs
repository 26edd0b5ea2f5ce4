/*
 * Carries out the PurchaseConfirm API call, which can be built from a birthday string, and hands
 * everything specific to the request or reply to a NwDataPurchaseConfirm object. The Add overrides
 * give this command to that object to set hkeys, post fields and headers. Parse decodes the reply
 * into it, and Result returns a NetworkError, or null after invoking SucceededEvent.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPurchaseConfirm : NwCmdBase
    {
        public System.Action<NwDataPurchaseConfirm.OutParameter> SucceededEvent;
        
        NwDataPurchaseConfirm data;

        public NwCmdPurchaseConfirm()
        {
            SucceededEvent = (_) => { };
            data = new NwDataPurchaseConfirm();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchaseConfirm(string birthday)
        {
            SucceededEvent = (_) => { };
            // birthday is passed unchanged to the data object's constructor; no checking happens
            // here.
            data = new NwDataPurchaseConfirm(birthday);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchaseConfirm(NwDataPurchaseConfirm data)
        {
            SucceededEvent = (_) => { };
            this.data = data;
            // The given data object is used by reference, so the caller and Data see the same
            // instance.
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataPurchaseConfirm Data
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
                // If SetOutParam throws, Result never runs and SucceededEvent is not called; the
                // exception becomes a ParseError.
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

            // For example, a reply with an error set produces NetworkError(data.Error, ApiNumber)
            // even if OutParam was also decoded.
            if (data.Error == null)
            {
                if (data.OutParam != null)
                {
                    SucceededEvent.Invoke(data.OutParam);
                }
                else
                {
                    // No error yet no OutParam is treated as a WWWError, not as an empty success.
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
            // Returns no error: the handler is invoked with OutParam whether or not SetJsonData
            // set it.
            data.SetJsonData(json);
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
