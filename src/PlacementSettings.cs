using UnityEngine;

/// <summary>
/// 配置設定
/// </summary>
[System.Serializable]
public class PlacementSettings : ScriptableObject
{
    /// <summary>
    /// Width and height of one placed object, in UI units; the x value sets the column pitch
    /// together with MarginX.
    /// </summary>
    [SerializeField]
    private Vector2 objectSize;

    [SerializeField]
    private int maxRowNum;

    /// <summary>
    /// Zero turns off column-based row counting in PlacementController.Place, and then no objects
    /// get placed.
    /// </summary>
    [SerializeField]
    private int maxColumnNum;

    [SerializeField]
    private float pageWidth;

    [SerializeField]
    private float leftMargin;

    /// <summary>
    /// Subtracted from the starting x so the first column shifts left by this width.
    /// </summary>
    [SerializeField]
    private float scrollBarWidth;

    [SerializeField]
    private float marginX;

    /// <summary>
    /// オブジェクトのサイズ
    /// </summary>
    public Vector2 ObjectSize { get { return this.objectSize; } }

    /// <summary>
    /// 配置行最大数
    /// </summary>
    public int MaxRowNum { get { return this.maxRowNum; } }

    /// <summary>
    /// 配置列最大数
    /// </summary>
    public int MaxColumnNum { get { return this.maxColumnNum; } }

    /// <summary>
    /// ページ幅
    /// </summary>
    public float PageWidth { get { return this.pageWidth; } }

    /// <summary>
    /// マージンの左側
    /// </summary>
    public float LeftMargin { get { return this.leftMargin; } }

    /// <summary>
    /// スクロールバーの幅
    /// </summary>
    public float ScrollBarWidth { get { return this.scrollBarWidth; } }

    /// <summary>
    /// 横方向の間隔
    /// </summary>
    public float MarginX { get { return this.marginX; } }
}
