/*
 * Issues the PurchaseItemList API call, which has no arguments of its own beyond an optional
 * prebuilt NwDataPurchaseItemList. That object names the API, writes hkeys, post fields and
 * headers onto this command through the Add overrides, and stores the decoded reply. Result then
 * reports success by invoking SucceededEvent and returning null, or reports failure as a
 * NetworkError.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdPurchaseItemList : NwCmdBase
    {
        public System.Action<NwDataPurchaseItemList.OutParameter> SucceededEvent;
        
        NwDataPurchaseItemList data;

        public NwCmdPurchaseItemList()
        {
            // A no-op handler avoids a null delegate on Invoke until the caller assigns its own.
            SucceededEvent = (_) => { };
            data = new NwDataPurchaseItemList();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdPurchaseItemList(NwDataPurchaseItemList data)
        {
            SucceededEvent = (_) => { };
            // Shared by reference, so Data hands the same instance back after parsing.
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataPurchaseItemList Data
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
            // Passes this command so the data object can attach its post fields.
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
                // Exceptions from SetOutParam or from Result, including a throwing handler, all
                // become a ParseError with ApiNumber.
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

            // For example, Error null and OutParam set gives a handler call and a null return,
            // while Error null and OutParam null gives a WWWError.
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
            // No error checks happen here: the handler gets OutParam exactly as SetJsonData left
            // it.
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
