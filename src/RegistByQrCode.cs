/*
 * Registers cards from scanned QR codes. While enabled, scanner results go to RegistCard, which
 * ignores codes lacking the configured prefix or the bc= marker, takes the text after the marker
 * as the serial code and hands it to Register. If the code is accepted and the register is not
 * full, a confirmation popup either sends the card or clears the scan result.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;

/// <summary>
/// QRコード読み取り登録スクリプト
/// </summary>
public class RegistByQRCode : BaseRegist
{
    const string codeFormat = "bc=";

    /// <summary>
    /// Enum GetHashCode returns the underlying value, so Transmission and Read serve as popup
    /// button indexes 0 and 1.
    /// </summary>
    enum ButtonType
    {
        Transmission,
        Read
    }

    [SerializeField]
    QrUtil qrUtility = null;

    [SerializeField]
    string httpFormat = null;

    [SerializeField]
    Sprite readButton = default;

    [SerializeField]
    Sprite transmissionButton = default;

    [SerializeField]
    Image frameImage = default;

    Vector2 defaultAspect = new Vector2(16, 9);

    void Awake()
    {
        // Scales the frame by screen aspect relative to 16:9: 1920x1080 gives 0.5625 x 1.778 =
        // 1.0, while a 2436x1125 screen gives about 1.22.
        float aspect = defaultAspect.y / defaultAspect.x;
        float windowAspect = (float)Screen.width / Screen.height;
        this.frameImage.transform.localScale *= aspect * windowAspect;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The scanner is not initialised when no more codes can be entered, but the result handler
        // is still attached.
        if (!Register.IsMaxInput) qrUtility.Init();
        qrUtility.SetResultEvent(RegistCard);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Detaches the handler so scans no longer reach this component while it is disabled.
        qrUtility.SetResultEvent(null);
    }

    /// <summary>
    /// カード登録
    /// </summary>
    /// <param name="serialCodeFull">シリアルコード</param>
    protected override void RegistCard(string serialCodeFull)
    {
        if (serialCodeFull.Contains(this.httpFormat) == false || serialCodeFull.Contains(codeFormat) == false) 
        {
            qrUtility.ResetResultString();
            return;
        }

        string serialCode = ParseQRCode(serialCodeFull);

        // The callback clears the scan result; only a true return leads on to the popup.
        if (Register.SetSerialCode(serialCode, () => {
            qrUtility.ResetResultString();
        }))
        {
            if (Register.IsMaxInput) return;

            var window = PopupWindowManager.Open(VELBEVEX.TextManager.Get(VELBEVEX.TextType.CardRegist.QrRegistConfirm),
                                                () => {
                                                    Register.RegistCard();
                                                },
                                                () => {
                                                    qrUtility.ResetResultString();
                                                },
                                                null,
                                                PopupWindow.ButtonSpriteType.Selection,
                                                PopupWindow.SizeType.Normal);

            window.SetButtonSprite(ButtonType.Transmission.GetHashCode(), transmissionButton, PopupWindow.ButtonType.Decision);
            window.SetButtonSprite(ButtonType.Read.GetHashCode(), readButton, PopupWindow.ButtonType.Cancel);
        }
    }

    protected override void FinishRegist()
    {
        qrUtility.ResetResultString();
    }

    /// <summary>
    /// 取得データを解析する
    /// </summary>
    /// <param name="codeFull">取得したデータ</param>
    /// <returns>カードパスワード</returns>
    string ParseQRCode(string codeFull)
    {
        string str = codeFull;
        int codeIndex = str.IndexOf(codeFormat);
        // Returns everything after the first bc=, including any later parameters: "x bc=AB12&y=1"
        // gives "AB12&y=1".
        return str.Substring(codeIndex + codeFormat.Length);
    }
}
