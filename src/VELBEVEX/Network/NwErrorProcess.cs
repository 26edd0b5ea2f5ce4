/*
 * Turns a NetworkError into the reaction for its type: a log line with a delayed callback, a
 * popup, a store link, the mailer, or an error report followed by a return to the top screen.
 * Analyze composes the displayed message first, picks one closure in the switch and invokes it at
 * the end; a type with no case leaves the closure null, so nothing happens and endEvent is not
 * called. Only None, Others and Warning pass endEvent on, while every other case runs its own
 * follow-up instead.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{

    public static class NwErrorProcess
    {
        /// <summary>
        /// Example: type 3, ID 12 and message "Busy" give "Code[3-12]", a new line, then "Busy".
        /// </summary>
        private static readonly string errorMessageFormat = "Code[{0}-{1}]\n{2}";
        private static readonly string errorCodeFormat    = "{0}-{1}-{2}";
        public static void Analyze(NetworkError error, Action endEvent = null)
        {
            Action erroErr = null;
            var errorMessage = string.Format(errorMessageFormat, (int)error.Type, error.ErrorId, error.ErrorMessage);
            // The local-environment notice is added before the switch, so it reaches every popup
            // using the composed message; Maintenance and ClientVersion overwrite it with the raw
            // server text.
            if (!NetworkSetting.IsNetworkConnection)
            {
                errorMessage = $"※これはローカル環境です！！\n{errorMessage}";
            }

            switch (error.Type)
            {
                // エラー設定なし
                case NetworkError.ErrorType.None:
                    // This case and Others show no popup; the caller only gets endEvent back
                    // through GameController's Delay.
                    LHDebug.LogError("ErrorType.None. It's illegal case.");
                    erroErr = () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.Delay(1, endEvent);
                    };
                    break;

                // その他のエラー
                case NetworkError.ErrorType.Others:
                    LHDebug.LogError($"ErrorType.Others: {error.ErrorId}");
                    erroErr = () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.Delay(1, endEvent);
                    };
                    break;

                // ワーニング
                case NetworkError.ErrorType.Warning:
                    erroErr = () =>
                    {
                        PopupWindowManager.Open(
                            errorMessage,
                            endEvent,
                            null,
                            null,
                            PopupWindow.ButtonSpriteType.Close,
                            PopupWindow.SizeType.Small);
                    };
                    break;

                // メンテナンス中
                case NetworkError.ErrorType.Maintenance:
                    // Drops the code and the local notice so only the server's message shows;
                    // closing the popup returns to the top screen.
                    errorMessage = error.ErrorMessage;
                    erroErr = () =>
                    {
                        PopupWindowManager.Open(
                            errorMessage,
                            () => { SingletonMonoBehaviour<LoginController>.Instance.ReturnTop(); },
                            null,
                            null,
                            PopupWindow.ButtonSpriteType.Close,
                            PopupWindow.SizeType.Normal);
                    };
                    break;

                // クライアントバージョン違い
                case NetworkError.ErrorType.ClientVersion:
                    errorMessage = error.ErrorMessage;
                    erroErr = () =>
                    {
                        var popup = PopupWindowManager.Open(
                            errorMessage,
                            () =>
                            {
                                // Without DefaultAsset loaded, a fixed store address is opened
                                // instead of the one from the string data.
                                if (SingletonClass<GameData>.Instance.DefaultAsset != null)
                                {
                                    Application.OpenURL(SingletonClass<GameData>.Instance.DefaultAsset.GetData<StringBundleData>().StoreUrlAndroid);
                                }
                                else
                                {
                                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gameapp");
                                }
                            },
                            null,
                            null,
                            PopupWindow.ButtonSpriteType.Close,
                            PopupWindow.SizeType.Normal);
                        popup.SetCloseButton(0, false);
                    };
                    break;

                // 致命的なエラー
                case NetworkError.ErrorType.Critical:
                    erroErr = () =>
                    {
                        PopupWindowManager.Open(
                            errorMessage,
                            () => { SingletonMonoBehaviour<LoginController>.Instance.ReturnTop(); },
                            null,
                            null,
                            PopupWindow.ButtonSpriteType.Close,
                            PopupWindow.SizeType.Small);
                    };
                    break;

                // アカウント無効化
                case NetworkError.ErrorType.InvalidAccount:
                    // Closing opens the mailer with no arguments, unlike Inquiry, which passes the
                    // error time and a code.
                    erroErr = () =>
                    {
                        PopupWindow popup = PopupWindowManager.Open(
                            errorMessage,
                            () => { SingletonMonoBehaviour<GameController>.Instance.OpenMailer(); },
                            null,
                            null,
                            PopupWindow.ButtonSpriteType.Close,
                            PopupWindow.SizeType.Normal);
                        popup.SetCloseButton(0, false);
                    };
                    break;

                // 問い合わせ（①）系のエラー
                case NetworkError.ErrorType.Inquiry:
                    erroErr = () =>
                    {
                        // The code passed to the mailer joins type, ID and API number: type 3, ID
                        // 12 and API 1601 give "3-12-1601".
                        PopupWindow popup = PopupWindowManager.Open(
                            errorMessage,
                            () => { SingletonMonoBehaviour<GameController>.Instance.OpenMailer(
                                error.ErrorTime, 
                                string.Format(errorCodeFormat, ((int)error.Type), error.ErrorId, error.ApiNumber)); },
                            null,
                            null,
                            PopupWindow.ButtonSpriteType.Close,
                            PopupWindow.SizeType.Normal);
                        popup.SetCloseButton(0, false);
                    };
                    break;

                // 未想定のエラー
                case NetworkError.ErrorType.Unexpected:
                    erroErr = () =>
                    {
                        // Closing first sends the error report, and the return to the top screen
                        // runs only from that request's callback.
                        PopupWindowManager.Open(
                            errorMessage,
                            () => { ExecErrorNotificationApi(error.ErrorTime, ((int)error.Type), error.ErrorId, error.ApiNumber,  () => { SingletonMonoBehaviour<LoginController>.Instance.ReturnTop(); }); },
                            null,
                            null,
                            PopupWindow.ButtonSpriteType.Close,
                            PopupWindow.SizeType.Normal);
                    };
                    break;
            }

            // The closures capture errorMessage, so the values assigned in the switch are what
            // they display.
            erroErr?.Invoke();
        }

        /// <summary>
        /// Builds the report from the error fields converted to strings, plus the device name and
        /// OS version from the stored auth data, then runs it through NetworkManager.
        /// </summary>
        private static void ExecErrorNotificationApi(string errorTime, int errorType, int errorId, int apiNumber, Action completedEvent)
        {
            var deviceName = SingletonClass<NetworkSetting>.Instance.Auth.DeviceName;
            var osVersion = SingletonClass<NetworkSetting>.Instance.Auth.OSVersion;
            var cmd = new NwCmdUserErrorNotification(errorTime, errorType.ToString(), errorId.ToString(), apiNumber.ToString(), deviceName, osVersion);
            NetworkManager.ExecCmd(cmd, (NetworkError err) =>
            {
                // Runs whatever err holds, so a failed report still moves on; completedEvent is
                // invoked directly and must not be null.
                completedEvent();
            });
        }
    }

}
