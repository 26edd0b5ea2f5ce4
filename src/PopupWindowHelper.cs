/*
 * Carries the window size that PopupWindow.OpenCustom applies when the parts it is given carry
 * this component.
 */
using UnityEngine;

/// <summary>
/// ポップウィンドウに送る部品に、付ける特殊な情報.
/// </summary>
public class PopupWindowHelper : MonoBehaviour {
	/// <summary>
	/// サイズ設定などをするデータ.
	/// </summary>
	[System.Serializable]
	public class PopupWindowData
	{
		public Vector2 sizeWindow;
	};
	[SerializeField]
	private PopupWindowData setting;
	public PopupWindowData Setting
	{
		get { return setting; }
	}
}
