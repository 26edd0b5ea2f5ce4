/*
 * Runs one vote result request. It builds or takes an NwDataVoteResult, derives its URL from that
 * object's ApiName and ApiNumber, and hands key names, POST data and headers over to it when the
 * base command asks. When a response arrives, Parse has the data object decode it, and Result
 * turns the outcome into either a SucceededEvent call with the decoded data or a NetworkError. A
 * null return from Parse means success.
 */
using System;
using UnityEngine;


namespace VELBEVEX
{
    namespace Network
    {
        public class NwCmdVoteResult : NwCmdBase
        {
            private  NwDataVoteResult data;
            public   NwDataVoteResult Data { get { return data; } }
            /// <summary>
            /// Each constructor sets it to an empty handler so that it can be invoked without a
            /// null check; callers add or replace handlers.
            /// </summary>
            public   Action<NwDataVoteResult.OutParameter> SucceededEvent;

            //パラメータ指定の単純なコンストラクタ
            public NwCmdVoteResult()
            {
                SucceededEvent = (b) => { };
                data = new NwDataVoteResult();
                // The URL data comes from the data object's API name and number, so the data
                // object must exist first.
                urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
            }

            public NwCmdVoteResult(int vote_id)
            {
                SucceededEvent = (b) => { };
                data = new NwDataVoteResult(vote_id);
                urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
            }

            //外部にデータクラスを保持する場合のコンストラクタでデータクラスを直接指定
            public NwCmdVoteResult(NwDataVoteResult data)
            {
                SucceededEvent = (b) => { };
                // The caller's object is kept, not recreated, so its parameters and results are
                // shared with whoever passed it in.
                this.data = data;
                urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
            }

            //HMAC-SHA1 のダイジェストキーのデータ名配列作成
            protected override void AddHkeys()
            {
                // Takes the key names the data class gathered in its Initialize.
                hkeys = data.HkeyNames;
            }

            //POST リクエストパラメーター設定
            protected override void AddPost()
            {
                data.SetPostData(this);
            }

            //リクエストヘッダー設定
            protected override void AddHeader()
            {
                data.SetHeaderData(this);
            }

            //バイトデータのパース処理
            public override NetworkError Parse(byte[] bytes)
            {
                NetworkError ret = null;

                // Result runs inside the try, so an exception thrown by a SucceededEvent handler
                // is also reported as a ParseError.
                try
                {
                    //レスポンスから必要な情報を分析して、outParamへ保持
                    data.SetOutParam(Parser, bytes);

                    //その結果を明示したり、必要な情報を保管したりする
                    ret = Result();
                }
                catch (Exception)
                {
                    // Any exception becomes a ParseError tagged with this API's number; the
                    // exception itself is dropped.
                    ret = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
                }

                return ret;
            }

            //テキストデータのパース処理
            public override NetworkError Parse(string text)
            {
                NetworkError ret = null;

                try
                {
                    //レスポンスから必要な情報を分析して、outParamへ保持
                    data.SetOutParam(Parser, text);

                    //その結果を明示したり、必要な情報を保管したりする
                    ret = Result();
                }
                catch
                {
                    // Same outcome as the byte overload; the bare catch also takes throws that are
                    // not Exception objects.
                    ret = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
                }

                return ret;
            }


            /// <summary>
            /// Three outcomes: an error from the response becomes a NetworkError wrapping it; no
            /// error but null data becomes a WWWError; no error with data fires SucceededEvent and
            /// returns null.
            /// </summary>
            private NetworkError Result()
            {
                NetworkError ret = null;

                //通信の結果、成功と失敗がある
                if (data.Error == null)
                {
                    //成功の場合はイベント通知
                    if (data.OutParam != null)
                    {
                        SucceededEvent(data.OutParam);
                    }
                    else
                    {
                        // A response that decodes with no error but also no data still counts as a
                        // failure.
                        ret = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
                    }
                }
                else
                {
                    //失敗の場合は、このエラーオブジェクトを返す
                    ret = new NetworkError(data.Error, data.ApiNumber);
                }

                return ret;
            }

            //デバック用
            public override void SetJsonData(string json)
            {
                data.SetJsonData(json);
                // Fires the event even when OutParam is null, and outside the try and the checks
                // that Parse uses.
                SucceededEvent(data.OutParam);
            }
        }
    }
}
