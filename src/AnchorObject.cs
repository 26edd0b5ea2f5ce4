/*
 * Keeps the object's local y on the top or bottom edge of the visible area, measured in units
 * where the screen width equals the configured window width. The position is set in Start and
 * again whenever ScreenManager.ChangeEvent fires, which it listens to only while enabled.
 */
using UnityEngine;
/// <summary>
/// 上下位置を座標で固定するクラス
/// </summary>
public class AnchorObject : MonoBehaviour
{
    public enum AnchorType
    {
        /// <summary>
        /// アンカー無し
        /// </summary>
        None = -1,
        /// <summary>
        /// 上側
        /// </summary>
        Top,
        /// <summary>
        /// 下側
        /// </summary>
        Bottom,
    }
    /// <summary>
    /// 固定場所
    /// </summary>
    [SerializeField]
    private AnchorType anchorType = AnchorType.None;

    private void Start()
    {
        OnChangeEvent();
    }
    private void OnEnable()
    {
        ScreenManager.ChangeEvent += OnChangeEvent;
    }

    private void OnDisable()
    {
        ScreenManager.ChangeEvent -= OnChangeEvent;
    }

    /// <summary>
    /// スクリーンのサイズが更新された時に呼び出されるイベント
    /// 座標修正を行う
    /// </summary>
    public void OnChangeEvent()
    {
        // y starts at 0, so AnchorType.None centres the object vertically.
        var pos = new Vector3(
            transform.localPosition.x,
            0,
            transform.localPosition.z
        );
        // Example: window width 640 on a 1080x1920 screen gives 640 / 1080 * 1920 ≈ 1137.8, so Top
        // sets y ≈ 568.9.
        var heightSize = GameMaster.Config.windowSize.x / Screen.width * Screen.height;
        switch (anchorType)
        {
            case AnchorType.Top:
                pos.y = heightSize * 0.5f;
                break;
            case AnchorType.Bottom:
                pos.y = -heightSize * 0.5f;
                break;
        }
        transform.localPosition = pos;
        transform.localScale = Vector3.one;
    }
}
