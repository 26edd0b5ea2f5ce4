/*
 * Returns a menu camera by type, indexing the serialized menuCameras array by the type's hash
 * code.
 */
using UnityEngine;

/// <summary>
/// メニューシーン内のカメラマネージャー
/// </summary>
public class MenuCameraManager : SingletonMonoBehaviour<MenuCameraManager> {

	[SerializeField] private Camera[] menuCameras;

	public Camera GetCamera(CameraType type)
	{
		return menuCameras[(type).GetHashCode()];
	}
}
