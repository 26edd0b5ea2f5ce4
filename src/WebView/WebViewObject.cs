/*
 * Keeps one UniWebView component on this singleton object to show a URL or an HTML string, and
 * reports the outcome through the callback passed to the open call. Init creates or reuses the
 * view, attaches its event handlers, raises the static connection flag that also sets the UI
 * camera block and loading indicator flags, and starts a per-frame timeout watch. The flag drops
 * when loading completes, when the view asks to close, or when Close runs; if it is still up after
 * timeoutSeconds, Error shows the timeout popup, closes the view and invokes the callback. A page
 * message with path close goes through the same Error path as Completed.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace WebView
{
    public class WebViewObject : SingletonMonoBehaviour<WebViewObject>
    {
        private Action<ErrorType> ErrorEvent;
        private string failedMessage;
        private UniWebView webView;

        /// <summary>
        /// The setter mirrors the value into UICamera.IsExtensionBlock and
        /// NwIndicatorAnime.IsExtensionLoading, so the three flags always change together.
        /// </summary>
        private static bool IsConnection
        {
            get
            {
                return isConnection;
            }
            set
            {
                UICamera.IsExtensionBlock = value;
                NwIndicatorAnime.IsExtensionLoading = value;
                isConnection = value;
            }
        }
        private static bool isConnection = false;
        //タイムアウト時間
        private float timeoutSeconds = 25f;
        /// <summary>
        /// Subscription of the current timeout watch; Init disposes the previous one before
        /// starting another, so only one count runs at a time.
        /// </summary>
        private IDisposable timeoutWatch;

        public void Open(String url, Action<ErrorType> errorEvent)
        {
            Init();

            ErrorEvent = errorEvent;
            webView.url = url;
            webView.Load();
            VELBEVEX.LHDebug.Log(string.Format("WebView.Open({0})", url));
        }

        public void OpenFromHTML(String htmlString, Action<ErrorType> errorEvent)
        {
            Init();

            this.ErrorEvent = errorEvent;
            this.webView.LoadHTMLString(htmlString, string.Empty);
        }


        private void Init()
        {
            if (this.webView == null)
            {
                this.webView = this.gameObject.AddComponent<UniWebView>();
                // Auto-show is set here, and OnLoadComplete also calls Show when loading succeeds.
                this.webView.autoShowWhenLoadComplete = true;
                this.webView.toolBarShow = true;
            }
            this.failedMessage = null;
            //イベント登録
            this.webView.OnLoadBegin += OnLoadBegin;
            this.webView.OnReceivedMessage += OnReceivedMessage;
            webView.OnLoadComplete += OnLoadComplete;
            webView.OnWebViewShouldClose += OnWebViewShouldClose;
            webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
            webView.InsetsForScreenOreitation += this.InsetsForScreenOreitation;

            IsConnection = true;
            float time = 0;
            if (this.timeoutWatch != null) this.timeoutWatch.Dispose();
            // The elapsed time lives in the local captured by both lambdas and grows by
            // Time.deltaTime each frame; TakeWhile ends the stream once the flag drops or the
            // limit passes, and the completion handler reports a timeout only if the flag is still
            // up.
            this.timeoutWatch = this.UpdateAsObservable().TakeWhile(_ => IsConnection && time < this.timeoutSeconds).Subscribe(_ => time += Time.deltaTime, () =>
            {
                if (IsConnection)
                {
                    this.Error(ErrorType.TimeOut);
                }
            });
        }

        public void Close()
        {
            IsConnection = false;
            if (webView != null)
            {
                webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
                webView.Stop();
                // Destroy removes the component, and clearing the field makes the next Init add a
                // fresh one.
                Destroy(webView);
                webView = null;
            }
        }

        #region Event
        /// <summary>
        /// WebView読み込みが完了した時
        /// </summary>
        private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            IsConnection = false;
            VELBEVEX.LHDebug.Log(string.Format("WebView.OnLoadComplete: {0}", success));
            if (success)
            {
                webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);

            }
            else
            {
                VELBEVEX.LHDebug.LogError("WebView could not opened: " + errorMessage);
            }
        }

        /// <summary>
        /// WebViewからメッセージを受け取った時
        /// </summary>
        private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            VELBEVEX.LHDebug.Log(string.Format("WebView.OnReceivedMessage({0})", message));
            if (string.Equals(message.path, "close"))
            {
                //閉じる
                Error(ErrorType.Completed);
            }
        }
        #endregion


        /// <summary>
        /// エラーを返す
        /// </summary>
        private void Error(ErrorType errorType)
        {
            switch (errorType)
            {
                case ErrorType.TimeOut:
                    PopupWindowManager.Error(SystemErrorType.WebViewTimeOut);
                    break;
                case ErrorType.Failed:
                    // Shows a popup only when failedMessage holds text; Init resets it to null on
                    // each open.
                    if (!string.IsNullOrEmpty(this.failedMessage))
                    {
                        PopupWindowManager.Open(
                            detailText: this.failedMessage, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
                    }
                    break;
            }
            // Close runs before the callback, so the callback sees the connection flag down and
            // the view removed.
            Close();
            this.ErrorEvent(errorType);
        }

        #region Event
        private void OnLoadBegin(UniWebView webView, string url)
        {
            VELBEVEX.LHDebug.Log(string.Format("WebView.OnLoadBegin({0})", url));
        }

        private bool OnWebViewShouldClose(UniWebView webView)
        {
            //閉じる
            VELBEVEX.LHDebug.Log("WebView.OnWebViewShouldClose()");
            IsConnection = false;
            return true;
        }

        private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView wv, UniWebViewOrientation orientation)
        {
            if (orientation == UniWebViewOrientation.Portrait)
            {
                return new UniWebViewEdgeInsets(0, 0, 0, 0);
            }
            else
            {
                return new UniWebViewEdgeInsets(0, 0, 0, 0);
            }
        }

        private void OnEvalJavaScriptFinished(UniWebView wv, string result)
        {
            VELBEVEX.LHDebug.Log(String.Format("WebView.OnEvalJavaScriptFinished({0})", result));
        }
        #endregion
    }
}
