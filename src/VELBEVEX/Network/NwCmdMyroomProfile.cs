/*
 * Sends the MyroomProfile API request and turns its reply into either a handler call or a
 * NetworkError. The NwDataMyroomProfile object holds both request and reply. The three Add
 * overrides let it write hkeys, post fields and headers onto this command, and each Parse overload
 * decodes the reply into it before Result inspects it.
 */
using MsgPack;
using UnityEngine;

namespace VELBEVEX.Network
{
    public class NwCmdMyroomProfile : NwCmdBase
    {
        public System.Action<NwDataMyroomProfile.OutParameter> SucceededEvent;
        
        NwDataMyroomProfile data;

        public NwCmdMyroomProfile()
        {
            // A no-op default lets Invoke run without a null check, unless a caller assigns null
            // to the public field.
            SucceededEvent = (_) => { };
            data = new NwDataMyroomProfile();
            urlData = new UrlData(data.ApiName, data.ApiNumber);
        }

        public NwCmdMyroomProfile(NwDataMyroomProfile data)
        {
            SucceededEvent = (_) => { };
            // The caller's object is kept, not copied, so Data returns that same instance with the
            // decoded reply in it.
            this.data = data;
            urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
        }

        public NwDataMyroomProfile Data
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
                // Any exception here becomes a ParseError tagged with ApiNumber, whether it comes
                // from decoding or from a SucceededEvent handler run by Result.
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

            // A null return means success: no server error and a decoded OutParam. No error but no
            // OutParam yields a WWWError instead.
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
            // Unlike Result, no Error or null check happens here, so the handler receives OutParam
            // as SetJsonData left it.
            SucceededEvent.Invoke(data.OutParam);
        }
    }
};
