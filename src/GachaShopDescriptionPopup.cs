/*
 * Fills the popup's text with the gacha shop considerations string from the default asset's string
 * bundle.
 */
using UnityEngine;
using VELBEVEX;
using UnityEngine.UI;

public class GachaShopDescriptionPopup : MonoBehaviour
{
	[SerializeField] private Text considerationText;

	public void Init(string description)
	{
		considerationText.text = SingletonClass<GameData>.Instance.DefaultAsset.GetData<StringBundleData>().GachaShopConsiderations;
	}
}
