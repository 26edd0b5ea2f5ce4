/*
 * Sends the PurchasePlayGacha API call through a NwDataPurchasePlayGacha object that holds both
 * request and reply. The call can optionally be built from gacha_id, pack_id, product_id, receipt
 * and price. The Add overrides let that object write hkeys, post fields and headers onto this
 * command. After a reply, Parse decodes into it, and Result either fires SucceededEvent with
 * OutParam or returns a NetworkError.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPurchasePlayGacha : NwCmdBase
    {
        /// <summary>
        /// Called only when a reply decodes without error into a non-null OutParam, or
        /// unconditionally from SetJsonData.
        /// </summary>
        public System.Action<NwDataPurchasePlayGacha.OutParameter> SucceededEvent;
        
        NwDataPurchasePlayGacha data;

        public NwCmdPurchasePlayGacha()
        {
            SucceededEvent = (_) => { };
            data = new NwDataPurchasePlayGacha();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchasePlayGacha(int gacha_id, int pack_id, string product_id, string receipt, int price)
        {
            SucceededEvent = (_) => { };
            // All five values go to the data object's constructor in the same order; none is
            // stored or checked on this command.
            data = new NwDataPurchasePlayGacha(gacha_id, pack_id, product_id, receipt, price);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchasePlayGacha(NwDataPurchasePlayGacha data)
        {
            SucceededEvent = (_) => { };
            this.data = data;
            // The URL name and number are read from the data object once, here.
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataPurchasePlayGacha Data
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
                // If decoding throws, the handler is not called and a ParseError with ApiNumber is
                // returned instead.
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

            // A non-null server error is wrapped with ApiNumber and returned, and OutParam is then
            // ignored.
            if (data.Error == null)
            {
                if (data.OutParam != null)
                {
                    SucceededEvent.Invoke(data.OutParam);
                }
                else
                {
                    // Nothing decoded and no server error is reported as a WWWError rather than
                    // success.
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
