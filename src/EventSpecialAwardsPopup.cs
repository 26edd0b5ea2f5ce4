/*
 * Shows one special-award texture in a RawImage sized to half the texture's width.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// イベント特別賞表示画面
/// </summary>
public class EventSpecialAwardsPopup : MonoBehaviour
{
    [SerializeField]
    private RawImage specialAwardImage;

    public void Init(Texture2D tex)
    {
        specialAwardImage.texture = tex;
        // The width is width / 4 * 2, so a 400 by 300 texture gives a 200 by 300 box.
        specialAwardImage.rectTransform.sizeDelta = new Vector2((((float)tex.width) / 4) * 2, tex.height);
    }
}
