/*
 * Renders one row of the item list. Init writes the count text and wires the row's button to open
 * a popup built from that row's values. The popup window is held in a static field, so every row
 * shares it.
 */
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
	public class MyRoomItemListBoard : MonoBehaviour
	{
		public Button button;

		public Text nameText;

		public Transform iconParent;

		[SerializeField]
		private Text numText;

		[SerializeField]
		private MyRoomItemPopup popupPrefab;

		private static PopupWindow window;

		private static PopupWindow Window
		{
			get
			{
				// The first access fetches the original window from PopupWindowManager and caches
				// it, and later accesses reuse the cached window.
				PopupWindow popupWindow = window = (window ?? PopupWindowManager.GetOriginalWindow());
				return popupWindow;
			}
		}

		/// <summary>
		/// MyRoomItem passes the icon type as id and the item or material id as index, and these
		/// are forwarded unchanged to the popup.
		/// </summary>
		public void Init(int id, int index, int count, string name, string description)
		{
			numText.text = string.Format(TextManager.Get(TextType.MyRoom.ItemNum), count);
			button.OnClickAsObservable().Subscribe(delegate
			{
				MyRoomItemPopup popup = Object.Instantiate(popupPrefab);
				popup.Init(id, index, count, name, description);
				GameObject gameObject = popup.gameObject;
				// A new popup is instantiated on each click and destroyed when the window closes.
				Window.OpenCustom(gameObject, delegate
				{
					Object.Destroy(popup.gameObject);
				});
			}).AddTo(base.gameObject);
		}
	}
}
