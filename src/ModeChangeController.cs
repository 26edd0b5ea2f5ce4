/*
 * Shows the current music play mode on a button and, for the two selectable modes, opens a quality
 * popup whose close refreshes the button. Set stores the mode id from outside; ChangeUI maps ids 2
 * and 3 straight to their sprite and resolves ids 0 and 1 from the saved 2D setting.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ModeChangeController : MonoBehaviour
{
    [SerializeField]
    Button modeButton;
    [SerializeField]
    Sprite[] modeSprites;
    [SerializeField]
    OptionQualityPopup qualityPopup;
    [SerializeField]
    Sprite qulityTitleSprite;

    int currentPlayModeID = 0;

    enum PlayMode
    {
        //1=両方有効、2＝ムービーモード、3＝2D モード
        ThreeDBoth = 0,
        TwoDBoth = 1,
        Movie = 2,
        TwoD = 3,
    }

    private void Start()
    {
        // Clicks pass only while the stored id is 0 or 1.
        modeButton.OnClickAsObservable().Where(_ => (int)PlayMode.TwoDBoth >= currentPlayModeID).Subscribe(_ =>
        {
            OptionQualityPopup qualitQPopup = Instantiate(qualityPopup);
            var titleSprite = qulityTitleSprite;

            PopupWindowManager.OpenCustom(qualitQPopup.gameObject, 
                () => {
                    ChangeUI();
                    Destroy(qualitQPopup);
                 },
                  null, titleSprite, PopupWindow.ButtonSpriteType.Close);
        }).AddTo(this);
    }

    //1=両方有効、2＝ムービーモード、3＝2D モード
    public void Set(int musicPlayModeId = 1)
    {
        currentPlayModeID = musicPlayModeId;
        ChangeUI();
    }

    void ChangeUI()
    {
        // Ids above 1 are fixed modes; otherwise the saved flag picks index 0 or 1, so modeSprites
        // needs an entry for each of the four values.
        var current = currentPlayModeID > (int)PlayMode.TwoDBoth
            ? (PlayMode)currentPlayModeID
            : (UserDataLoader.SaveData.PlayLiveTwoD ? PlayMode.TwoDBoth : PlayMode.ThreeDBoth);
        modeButton.interactable = (int)PlayMode.TwoDBoth >= (int)current;
        modeButton.image.sprite = modeSprites[(int)current];
    }
}
