/*
 * Runs the ShopBuy API call through a NwDataShopBuy object, optionally built from shop type, shop
 * id, possession count and buy count. The request-building overrides delegate hkey names, post
 * body and headers to that object, whose ApiName and ApiNumber form the URL. Parse feeds the reply
 * into it through Parser, and Result converts its state into null for success or a NetworkError
 * tagged with data.ApiNumber. SucceededEvent fires on success from Result, and unconditionally
 * from SetJsonData.
 */
using System;

namespace VELBEVEX.Network
{
    public class NwCmdShopBuy : NwCmdBase
    {
        /// <summary>
        /// Starts as an empty delegate, so it can be invoked with no subscribers.
        /// </summary>
        public Action<NwDataShopBuy.OutParameter> SucceededEvent = delegate { };//Api 成功時イベント

        private NwDataShopBuy data;

        public NwCmdShopBuy()
        {
            data = new NwDataShopBuy();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// The four ints are passed unchanged, in this order, to the NwDataShopBuy constructor.
        /// </summary>
        public NwCmdShopBuy(int shop_type, int shop_id, int possession_count, int buy_count)
        {
            data = new NwDataShopBuy(shop_type, shop_id, possession_count, buy_count);
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }
        /// <summary>
        /// Keeps the caller's instance, so its request values and the parsed reply are shared
        /// through Data.
        /// </summary>
        public NwCmdShopBuy(NwDataShopBuy data)
        {
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataShopBuy Data { get { return data; } }

        protected override void AddHkeys()
        {
            hkeys = data.HkeyNames;
        }

        protected override void AddPost()
        {
            data.SetPostData(this);
        }
        protected override void AddHeader()
        {
            data.SetHeaderData(this);
        }

        /// <summary>
        /// Result is inside the try, so a throwing SucceededEvent handler also yields ParseError
        /// with data.ApiNumber.
        /// </summary>
        public override NetworkError Parse(byte[] bytes)
        {
            NetworkError error = null;
            try
            {
                data.SetOutParam(Parser, bytes);
                error = Result();
            }
            catch (System.Exception )
            {
                error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
            return error;
        }
        /// <summary>
        /// Text replies follow the same path, and any exception becomes ParseError.
        /// </summary>
        public override NetworkError Parse(string text)
        {
            NetworkError error = null;
            try
            {
                // response string //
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
        /// Null means success. A non-null data.Error takes precedence; otherwise a null OutParam is
        /// reported as a WWWError.
        /// </summary>
        private NetworkError Result()
        {
            NetworkError error = null;
            if (data.Error == null)
            {
                if (data.OutParam != null)
                {
                    SucceededEvent(data.OutParam);
                }
                else
                    error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
            }
            else
            {
                error = new NetworkError(data.Error, data.ApiNumber);
            }

            return error;
        }

        /// <summary>
        /// Raises SucceededEvent without Result's Error and null checks, so a handler can be passed
        /// null.
        /// </summary>
        public override void SetJsonData(string json)
        {
            data.SetJsonData(json);
            SucceededEvent(data.OutParam);
        }
    }
}
