/*
 * Lets the player pick high or low quality, or the 2D item, and keeps the three buttons' sprites
 * in step with the saved settings. Each button writes its flags into UserDataLoader.SaveData,
 * saves, and then redraws the sprites from the saved values.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画質オプションポップアップ
/// </summary>
public class OptionQualityPopup : MonoBehaviour
{
    /// <summary>
    /// ハイボタン
    /// </summary>
    [SerializeField]
    private Button highBtn;

    /// <summary>
    /// ロータンボタン
    /// </summary>
    [SerializeField]
    private Button lowBtn;

    /// <summary>
    /// 2Dボタン
    /// </summary>
    [SerializeField]
    private Button twoDBtn;

    /// <summary>
    /// ボタンON画像
    /// </summary>
    [SerializeField]
    private Sprite onTex;

    /// <summary>
    /// ボタンOFF画像
    /// </summary>
    [SerializeField]
    private Sprite offTex;

    /// <summary>
    /// 起動時処理
    /// </summary>
    private void Start()
    {
        // Draws the initial state from the saved settings before any button is pressed.
        this.UpdateButtonTexture();

        this.highBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                // 2D機能を削除した為、2Dはfalseでよし.
                UserDataLoader.SaveData.IsHighQuality = true;
                // Clearing the 2D flag matters for the display: UpdateButtonTexture checks it
                // before IsHighQuality, so leaving it set would keep the 2D button lit.
                UserDataLoader.SaveData.PlayLiveTwoD = false;
                UserDataLoader.Save();
                this.UpdateButtonTexture();
                // SetFixedTime is called after the quality flag changes; the 2D button below does
                // not call it because it leaves IsHighQuality untouched.
                GameController.Instance.SetFixedTime();
            })
            .AddTo(this.gameObject);

        this.lowBtn.OnClickAsObservable()
           .Subscribe(_ =>
           {
               // 2D機能を削除した為、2Dはfalseでよし.
               UserDataLoader.SaveData.IsHighQuality = false;
               UserDataLoader.SaveData.PlayLiveTwoD = false;
               UserDataLoader.Save();
               this.UpdateButtonTexture();
               GameController.Instance.SetFixedTime();
           })
           .AddTo(this.gameObject);

        this.twoDBtn.OnClickAsObservable()
           .Subscribe(_ =>
           {
               // 2D機能を削除した為、ダミーの項目になったので保存しておく程度の扱い.
               UserDataLoader.SaveData.PlayLiveTwoD = true;
               // IsHighQuality keeps its value, so choosing high or low later clears this flag and
               // lights that button again.
               UserDataLoader.Save();
               this.UpdateButtonTexture();
           })
           .AddTo(this.gameObject);
    }

    /// <summary>
    /// ボタンの表示を更新する
    /// </summary>
    private void UpdateButtonTexture()
    {
        // 2D機能を削除した為、ダミーの項目になったので保存しておく程度の扱い.
        if (UserDataLoader.SaveData.PlayLiveTwoD == true)
        {
            // Exactly one button gets onTex: the 2D flag takes priority, and then IsHighQuality
            // decides between high and low. Example: PlayLiveTwoD false and IsHighQuality false
            // light only the low button.
            this.highBtn.gameObject.GetComponent<Image>().sprite = this.offTex;
            this.lowBtn.gameObject.GetComponent<Image>().sprite = this.offTex;
            this.twoDBtn.gameObject.GetComponent<Image>().sprite = this.onTex;
        }
        else if (UserDataLoader.SaveData.IsHighQuality == true)
        {
            this.highBtn.gameObject.GetComponent<Image>().sprite = this.onTex;
            this.lowBtn.gameObject.GetComponent<Image>().sprite = this.offTex;
            this.twoDBtn.gameObject.GetComponent<Image>().sprite = this.offTex;
        }
        else
        {
            this.highBtn.gameObject.GetComponent<Image>().sprite = this.offTex;
            this.lowBtn.gameObject.GetComponent<Image>().sprite = this.onTex;
            this.twoDBtn.gameObject.GetComponent<Image>().sprite = this.offTex;
        }
    }
}
