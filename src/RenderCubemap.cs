/*
 * Renders the attached camera's view into the cubemap once, then destroys the object.
 */
using UnityEngine;

/// <summary>
/// 反射設定用スクリプト
/// </summary>
public class RenderCubemap : MonoBehaviour
{
    public Cubemap cubemap;

    void Awake()
    {
        // Cubemap生成
        GetComponent<Camera>().RenderToCubemap(cubemap);
        Destroy(gameObject);
    }
}
