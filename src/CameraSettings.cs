/*
 * Fits a camera to a fixed design size on any screen. Awake computes cameraRect, the largest
 * centred viewport with the design aspect, leaving bands on the other axis. SetLocalRect places a
 * normalised sub-rectangle of that area as the viewport and scales the orthographic size or field
 * of view to match, and SetLocalSize converts a centre and size in design units into that
 * sub-rectangle. It also runs in the editor.
 */
using UnityEngine;
/// <summary>
/// カメラの移植版を実現するクラス
/// </summary>
[ExecuteInEditMode]
public class CameraSettings : MonoBehaviour
{

    /// <summary>
    /// カメラの幅と高さ
    /// </summary>
    public Vector2 size;

    /// <summary>
    /// カメラのローカルサイズ
    /// </summary>
    public Rect localRect = new Rect(0f, 0f, 1f, 1f);

    private Rect cameraRect = new Rect(0f, 0f, 0f, 0f);

    private float baseFieldOfView;

    private bool hasBaseFieldOfView;

    private void Awake()
    {

        // Example: size 640x960 on a 1080x1920 screen gives ratio 0.5625 / 0.667 ≈ 0.844, so the
        // viewport keeps full width, height 0.844 and y ≈ 0.078.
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
            var reciprocal = 1f / ratio;
            cameraRect.x = (1f - reciprocal) * 0.5f;
            cameraRect.y = 0f;
            cameraRect.width = reciprocal;
            cameraRect.height = 1f;
        }

        SetLocalRect(localRect);
    }

    /// <summary>
    /// 表示サイズを指定する
    /// </summary>
    /// <param name="centerPos">中心位置</param>
    /// <param name="viewableSize">表示サイズ</param>
    public void SetLocalSize(Vector2 centerPos, Vector2 viewableSize)
    {

        // Example: size 640x960, centre (320, 0) and viewable (640, 960) give (0, 0, 1, 1), the
        // whole design area.
        var localRect = new Rect(
            (centerPos.x - viewableSize.x * 0.5f) / size.x,
            (480f + centerPos.y - viewableSize.y * 0.5f) / size.y,
            viewableSize.x / size.x,
            viewableSize.y / size.y
        );

        SetLocalRect(localRect);
    }

    /// <summary>
    /// 表示位置を指定する
    /// </summary>
    /// <param name="localRect">位置</param>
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
            GetComponent<Camera>().orthographicSize = size.y * localRect.height * 0.5f;
        }
        else
        {
            // The base field of view is taken on the first call only, so repeated calls scale from
            // it instead of compounding.
            if (!hasBaseFieldOfView)
            {
                baseFieldOfView = GetComponent<Camera>().fieldOfView;
                hasBaseFieldOfView = true;
            }
            GetComponent<Camera>().fieldOfView = baseFieldOfView * localRect.height;
        }
    }
}
