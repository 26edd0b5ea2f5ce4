/*
 * Letterboxes a camera to a fixed design size. Awake computes the centred viewport with the design
 * aspect, reads the camera's starting field of view, and applies localRect. SetLocalRect maps a
 * normalised rectangle inside that viewport and rescales the orthographic size or field of view;
 * SetLocalSize builds that rectangle from a centre and size in design units.
 */
using UnityEngine;
/// <summary>
/// カメラの移植版を実現するクラス
/// </summary>
[ExecuteInEditMode]
public class LetterBoxSettings : MonoBehaviour
{

    /// <summary>
    /// 表示サイズ
    /// </summary>
    public Vector2 size;

    /// <summary>
    /// 表示位置(UIの位置)
    /// </summary>
    public Rect localRect = new Rect(0f, 0f, 1f, 1f);

    private Rect cameraRect = new Rect(0f, 0f, 0f, 0f);

    private float baseFieldOfView;

    private void Awake()
    {
        var orgAspect = size.x / size.y;
        var aspect = (float)Screen.width / (float)Screen.height;
        var ratio = aspect / orgAspect;

        if (ratio < 1f)
        {
            cameraRect.x = 0;
            cameraRect.y = (1f - ratio) * 0.5f;
            cameraRect.width = 1f;
            cameraRect.height = ratio;
        }
        else
        {
            // Example: a screen 1.5 times wider than the design aspect gives reciprocal 0.667, so
            // width 0.667 and x ≈ 0.167, with bands left and right.
            var reciprocal = 1f / ratio;
            cameraRect.x = (1f - reciprocal) * 0.5f;
            cameraRect.y = 0f;
            cameraRect.width = reciprocal;
            cameraRect.height = 1f;
        }

        // Read once here, before SetLocalRect uses it; a call made before Awake still finds it at
        // 0.
        baseFieldOfView = GetComponent<Camera>().fieldOfView;
        SetLocalRect(localRect);
    }

    /// <summary>
    /// 指定の矩形でサイズを設定する
    /// </summary>
    /// <param name="centerPos">中心位置</param>
    /// <param name="viewableSize">表示サイズ</param>
    public void SetLocalSize(Vector2 centerPos, Vector2 viewableSize)
    {

        var localRect = new Rect(
            (centerPos.x - viewableSize.x * 0.5f) / size.x,
            (480f + centerPos.y - viewableSize.y * 0.5f) / size.y,
            viewableSize.x / size.x,
            viewableSize.y / size.y
        );

        SetLocalRect(localRect);
    }

    /// <summary>
    /// 指定の位置で表示を行う
    /// </summary>
    /// <param name="localRect">UI位置</param>
    public void SetLocalRect(Rect localRect)
    {

        GetComponent<Camera>().rect = new Rect(
            cameraRect.x + cameraRect.width * localRect.x,
            cameraRect.y + cameraRect.height * localRect.y,
            cameraRect.width * localRect.width,
            cameraRect.height * localRect.height
        );

        if (GetComponent<Camera>().orthographic)
        {
            // Example: size.y 960 with localRect height 0.5 gives orthographicSize 240.
            GetComponent<Camera>().orthographicSize = size.y * localRect.height * 0.5f;
        }
        else
        {
            GetComponent<Camera>().fieldOfView = baseFieldOfView * localRect.height;
        }
    }
}
