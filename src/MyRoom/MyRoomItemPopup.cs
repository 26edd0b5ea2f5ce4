/*
 * Fills a room item popup with a name, a description and a count line from the ItemNum text
 * template, and creates an icon under iconParent. The icon receives the id, index and count, but
 * its own count display is hidden, so the count appears only in numText.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
	public class MyRoomItemPopup : MonoBehaviour
	{
		public Transform iconParent;
		public Text nameText;
		public Text numText;
		public Text descriptionText;
		public Icon.IconBoard iconPrefab;

		public void Init(int id, int index, int count, string name, string description)
		{
			nameText.text = name;
			descriptionText.text = description;
			numText.text = string.Format(TextManager.Get(TextType.MyRoom.ItemNum), count);

			var icon = Instantiate(iconPrefab);
			icon.transform.SetParent(iconParent);
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = Vector3.zero;
			icon.SetData(id, index, count);
			icon.HideCount();
		}
	}
}
