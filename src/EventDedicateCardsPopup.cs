/*
 * Sets up a popup that shows a dedicate texture above a button. The caller supplies the button's
 * sprite and its click action.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class EventDedicateCardsPopup : MonoBehaviour 
{
	#region SerializeFields
    [SerializeField]
    RawImage dedicateImage;
    [SerializeField]
    Button gachaButton;
    [SerializeField]
    Image gachaImage;
	#endregion

	#region PublicMethods
    public void Init(Texture2D tex, Sprite gachaButtonSpr, System.Action buttonPushEvent)
    {
        dedicateImage.texture = tex;
        // The width becomes half the texture width while the height stays full. For example, a
        // 4096x1244 texture gives a 2048x1244 rect.
        dedicateImage.rectTransform.sizeDelta = new Vector2(tex.width / 4f * 2f, tex.height);
        gachaImage.sprite = gachaButtonSpr;
        gachaImage.SetNativeSize();

        // The subscription ends when this GameObject is destroyed.
        gachaButton.OnClickAsObservable().Subscribe(_ => {
            buttonPushEvent();
        }).AddTo(gameObject);

    }
	#endregion
}
