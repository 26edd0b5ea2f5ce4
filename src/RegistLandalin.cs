/*
 * Leads the user through two explanatory popups into a custom registration window, then starts an
 * external login in the browser and finishes it when a deep link returns. Each popup's decision
 * button opens the next step, and cancelling at any step calls cancelEvent. Jump fetches the login
 * URL from the server and registers the link handler. The handler then sends the returned code to
 * the server and reports success or failure.
 */
using System;
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

public class RegistLandalin : MonoBehaviour
{
    [SerializeField]
    private Sprite registTitle1 = null;

    [SerializeField]
    private Sprite registTitle2 = null;

    [SerializeField]
    private Sprite settingSprite = null;

    [SerializeField]
    private Sprite laterSprite = null;

    [SerializeField]
    private Sprite nextSprite = null;

    [SerializeField]
    private Sprite closeSprite = null;

    [SerializeField]
    private GameObject registWindow = null;

    [SerializeField]
    private string backupEventIdForiOS = null;

    [SerializeField]
    private string backupEventIdForAndroid = null;

    [SerializeField]
    private string hostKey = "?code=";

    //ポップアップ表示
    public void Open(Action cancelEvent)
    {
        var window = PopupWindowManager.Open(TextManager.Get(TextType.Top.TransferMessage1), () =>
        {
            var window2 = PopupWindowManager.Open(TextManager.Get(TextType.Top.TransferMessage2), () =>
            {
                // This is the third step: choosing the decision button in the custom window calls
                // Jump.
                PopupWindowManager.OpenCustom(this.registWindow, this.Jump, cancelEvent, null, PopupWindow.ButtonSpriteType.Selection);
            }, cancelEvent, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);

            //タイトルのスプライトを更新
            window2.SetTitleSprite(registTitle2);

            // Button 0 gets the decision sprite and button 1 gets the cancel sprite, matching the
            // ButtonType passed with each.
            window2.SetButtonSprite(0, nextSprite, PopupWindow.ButtonType.Decision);
            window2.SetButtonSprite(1, closeSprite, PopupWindow.ButtonType.Cancel);

        }, cancelEvent, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);

        //タイトルのスプライトを更新
        window.SetTitleSprite(registTitle1);

        window.SetButtonSprite(0, settingSprite, PopupWindow.ButtonType.Decision);
        window.SetButtonSprite(1, laterSprite, PopupWindow.ButtonType.Cancel);
    }

    private void Jump()
    {
        // The response data of this command supplies the URL that is opened below.
        var cmd = new NwCmdTitleBnloginInfo();

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                // The flag is set only when a Top instance is found.
                if (SingletonMonoBehaviour<Top>.Instance != null)
                {
                    SingletonMonoBehaviour<Top>.Instance.IsAbsoluteStep = true;
                }

                // サーバーからのレスポンスがあった時に呼ばれるメソッドを登録する
                UrlSchemeReceiver.BnServerResponseEvent = OnBnServerResponse;

                //ブラウザーを開く
                Application.OpenURL(cmd.Data.OutParam.landalin_url);

            }
            else
            {
                NwErrorProcess.Analyze(error, null);
            }
        });


    }

    // DeepLinkで起動するとLaunchアプリのログをここで受け取れる
    private void OnBnServerResponse(string schemeKey)
    {
        if (!schemeKey.Contains(this.hostKey))
        {
            return;
        }

        // Strips the key prefix, so "?code=abc" becomes "abc".
        var code = schemeKey.Remove(0, this.hostKey.Length);
        // Stays false unless SucceededEvent reports success, so a reply that never runs that
        // callback shows the failure popup.
        var isSucceeded = false;

        var cmd = new NwCmdTitleLoginLandalin(code);
        cmd.SucceededEvent = data =>
        {
            isSucceeded = data.is_succeeded;
        };

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                if (isSucceeded == true)
                {
                    PopupWindowManager.Open(TextManager.Get(TextType.Top.LandalinLoginSucceeded));
                }
                else
                {
                    PopupWindowManager.Open(TextManager.Get(TextType.Top.LandalinLoginFailed));
                }
            }
            else
            {
                NwErrorProcess.Analyze(error, () =>
                {
                    // A retry from the error handler resends the same link through this handler.
                    this.OnBnServerResponse(schemeKey);
                });
            }
        });
    }
}
