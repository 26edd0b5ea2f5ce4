/*
 * Lays out a flat array of objects as a grid of row objects inside a scroll content. Each row is
 * tracked by its row index so that it can be destroyed later. Start stretches the scroll view's
 * height to the screen's aspect ratio, and OnDestroy releases the rows. All layout sizes come from
 * a PlacementSettings asset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配置コントローラー
/// </summary>
public class PlacementController : MonoBehaviour
{
    [SerializeField]
    private GameObject listObjPrefab;

    [SerializeField]
    private RectTransform scrollView;

    [SerializeField]
    private GameObject content;

    [SerializeField]
    private PlacementSettings settings;

    private Dictionary<int, GameObject> objListDictionary = new Dictionary<int, GameObject>();

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Start()
    {
        Expand();
    }

    /// <summary>
    /// 開放処理時
    /// </summary>
    private void OnDestroy()
    {
        Release();
    }

    /// <summary>
    /// 配置
    /// </summary>
    /// <param name="objects">オブジェクト</param>
    public void Place(GameObject[] objects)
    {
        // 配置オブジェクトの数を決める
        var objNum = 0;

        if (objects != null) {
            objNum = objects.Length;
        }

        // 列数の指定がある場合は、オブジェクトの数を列数で割って行数を求める
        // 列数の指定がない場合はMaxRowNumを行数とする
        var isUsedColumn = settings.MaxColumnNum != 0;
        // For example, 7 objects with MaxColumnNum 3 give CeilToInt(7/3) = 3 rows. With
        // MaxColumnNum 0 the row count is MaxRowNum and the inner loop does not run, so the rows
        // stay empty.
        var useRow = isUsedColumn ? Mathf.CeilToInt((float)objNum / (float)settings.MaxColumnNum) : settings.MaxRowNum;

        // 1ページの幅の半分
        var centerY = settings.PageWidth * 0.5f;

        Vector2 size = settings.ObjectSize;
        float offsetX = size.x * 0.5f;
        // startY serves as the x position of column 0: minus half the page width plus half an
        // object width, then shifted by MarginX and half of LeftMargin, minus ScrollBarWidth.
        float startY = -centerY + offsetX;
        startY += settings.MarginX + (settings.LeftMargin * 0.5f) - settings.ScrollBarWidth;

        var num = 0;
        for (var row = 0; row < useRow; row++)
        {
            // コンテンツの親オブジェクトを生成
            var listObj = Object.Instantiate(listObjPrefab);

            for (var column = 0; column < settings.MaxColumnNum; column++)
            {
                num = row * settings.MaxColumnNum + column;

                // 行オブジェクトの子にする
                objects[num].transform.SetParent(listObj.transform, false);

                // Each column steps right by one object width plus MarginX.
                var pos = new Vector3(startY + column * (settings.ObjectSize.x + settings.MarginX), 0.0f, 0.0f);
                // Translate adds this offset to the object's current position rather than setting
                // the position.
                objects[num].transform.Translate(pos);

                // Stops filling the last row once the final object is placed; in the 7-object
                // example row 2 holds only index 6.
                if (num + 1 == objNum) {
                    break;
                }
            }

            listObj.transform.SetParent(content.transform, false);
            // Rows are keyed 0, 1, 2 and so on, and Release relies on this when it destroys keys 0
            // to Count-1.
            objListDictionary[row] = listObj;
        }
    }

    /// <summary>
    /// 解放処理
    /// </summary>
    public void Release()
    {
        var listNum = objListDictionary.Count;

        for (var i = 0; i < listNum; i++) {
            Destroy(objListDictionary[i].gameObject);
        }

        objListDictionary.Clear();
    }

    /// <summary>
    /// 画面の縦横比に合わせてスクロールビューの高さを広げる
    /// </summary>
    private void Expand()
    {
        // 1137.77778が縦幅の大きさ640はscrollViwの大きさ
        var height = (1137.77778f * ((float)Screen.height / (float)Screen.width)) - 640.0f;
        // The difference is added to the current sizeDelta, so each call grows the view again;
        // only Start calls it here.
        this.scrollView.sizeDelta += new Vector2(0.0f, height);
    }
}
