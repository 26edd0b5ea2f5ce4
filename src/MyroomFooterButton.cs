/*
 * Drives a footer button with two sprite pairs. Init stores the on and off sprites for the base
 * and position images and forwards clicks to the given action, and ChangeImage swaps both images
 * together between the pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MyroomFooterButton : MonoBehaviour
{
    [SerializeField]
    Button button;

    [SerializeField]
    Image BaseImage;
    [SerializeField]
    Image positionImage;

    Sprite onBaseImage;
    Sprite offBaseImage;

    Sprite onPositionImage;
    Sprite offPositionImage;

    public void Init(
        Sprite onBaseImg,
        Sprite offBaseImg,
        Sprite onPositionImg,
        Sprite offPositionImg,
        System.Action ClickEvent
   )
    {
        onBaseImage = onBaseImg;
        offBaseImage = offBaseImg;

        onPositionImage = onPositionImg;
        offPositionImage = offPositionImg;

        button.OnClickAsObservable()
       .Subscribe(_ =>
       {
           ClickEvent();
       }).AddTo(this.gameObject);
    }

    /// <summary>
    /// Call only after Init, because before it the stored sprites are null and both images would be
    /// cleared.
    /// </summary>
    public void ChangeImage(bool isOnButton)
    {
        if (isOnButton)
        {
            BaseImage.sprite = onBaseImage;
            positionImage.sprite = onPositionImage;
        }
        else
        {
            BaseImage.sprite = offBaseImage;
            positionImage.sprite = offPositionImage;
        }
    }
}
