/*
 * Runs an account migration through an external page. Open fetches a URL from the server,
 * registers the deep-link handler and opens the browser. The code in the returning link is then
 * sent to the server, and on success a popup is shown that invokes the stored callback.
 */
using System;
using UnityEngine;
using VELBEVEX.Network;
using VELBEVEX;

public class MigrationLandalin : MonoBehaviour
{
    [SerializeField]
    private string hostKey = "?code=";

    private Action CompletedEvent;

    public void Open(Action completedEvent)
    {
        CompletedEvent = completedEvent;

        NetworkManager.GetMigrationUrl(url =>
        {
            // サーバーからのレスポンスがあった時に呼ばれるメソッドを登録する
            UrlSchemeReceiver.BnServerResponseEvent = new Action<string>(this.OnBnServerResponse);

            Application.OpenURL(url);
        }, error =>
        {
            NwErrorProcess.Analyze(error, null);
        });
    }

    // DeepLinkで起動するとLaunchアプリのログをここで受け取れる
    private void OnBnServerResponse(string schemeKey)
    {
        if (!schemeKey.Contains(this.hostKey))
        {
            return;
        }

        // Drops as many leading characters as the key has, so "?code=abc" yields "abc".
        var code = schemeKey.Remove(0, this.hostKey.Length);
        NetworkManager.ExecMigration(code, error =>
        {
            if (error == null)
            {
                PopupWindowManager.Open(TextManager.Get(TextType.Top.LandalinMigrationSucceeded), CompletedEvent);
            }
            else
            {
                NwErrorProcess.Analyze(error, () =>
                {
                    // A retry from the error handler resends the same link to this handler.
                    this.OnBnServerResponse(schemeKey);
                });
            }
        });
    }
}
