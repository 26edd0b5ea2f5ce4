/*
 * Applies the configured sorting layer and order to the Renderer on this object once in Awake,
 * skipping objects without one.
 */
using UnityEngine;
/// <summary>
/// レンダラー設定クラス
/// </summary>
public class RendererManager : MonoBehaviour
{
    public int order = 0;

    public string sortingLayerName = "Default";

    /// <summary>
    /// レンダラー設定
    /// </summary>
    void Awake()
    {
        var renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.sortingLayerName = sortingLayerName;
            renderer.sortingOrder = order;
        }
    }
}
