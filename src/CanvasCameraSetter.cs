/*
 * Sets the camera and render mode of the Canvas on the same GameObject each time it is enabled. In
 * the scene named Menu, the camera comes from MenuCameraManager by type, or from settingCamera for
 * None and Origin. In other scenes, BgCamera and UICamera come from their static instances and
 * Origin uses settingCamera. Setting is public so it can be run again by other code.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Canvas))]
public class CanvasCameraSetter : MonoBehaviour
{
    // 設定するレンダーモード
    [SerializeField]
    private RenderMode renderMode;
    // セットするカメラ
    [SerializeField]
    private CameraType cameraType;
    [SerializeField]
    private Camera settingCamera;

    public Camera SettingCamera { get { return this.settingCamera; } }

    private void OnEnable()
    {
        this.Setting();
    }

    public void Setting()
    {
        var canvas = GetComponent<Canvas>();

        //メニュー画面の場合はシーンカメラを取得
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            // Here None falls back to settingCamera, unlike the other branch, where None leaves
            // the camera untouched.
            if (this.cameraType != CameraType.None && this.cameraType != CameraType.Origin)
            {
                canvas.worldCamera = MenuCameraManager.Instance.GetCamera(this.cameraType);
            }
            else
            {
                canvas.worldCamera = this.settingCamera;
            }
        }
        else
        {
            //それ以外はシーン共通とする
            switch (this.cameraType)
            {
                case CameraType.BgCamera:
                    if (BgCamera.Instance != null)
                    {
                        canvas.worldCamera = BgCamera.Instance.gameObject.GetComponent<Camera>();
                    }
                    break;
                case CameraType.UICamera:
                    if (UICamera.Instance != null)
                    {
                        canvas.worldCamera = UICamera.Instance.gameObject.GetComponent<Camera>();
                    }
                    break;
                case CameraType.Origin:
                    canvas.worldCamera = this.settingCamera;
                    break;
            }
        }
        // The render mode is applied on every path. The error is logged whenever no camera ends up
        // assigned, whatever the render mode.
        canvas.renderMode = this.renderMode;
        if (canvas.worldCamera == null)
        {
            Debug.LogError("Camera is None.");
        }
    }
}
