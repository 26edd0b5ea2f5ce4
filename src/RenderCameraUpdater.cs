/*
 * Renders the camera on this object manually every frame, using the reference cached in Awake.
 */
using UnityEngine;

/// <summary>
/// コマんとでレンダーカメラを更新する
/// </summary>
[RequireComponent(typeof(Camera))]
public class RenderCameraUpdater : MonoBehaviour
{
    private Camera myCamera;

    void Awake()
    {
        myCamera = GetComponent<Camera>();
    }

    void Update()
    {
        myCamera.Render();
    }
}
