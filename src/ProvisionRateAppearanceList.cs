/*
 * Fills one card row in the lineup list: category and genre icons, a pickup marker, the card name
 * and its appearance rate.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;

public class ProvisionRateAppearanceList : MonoBehaviour
{
	[SerializeField] private Image categoryImage;
	[SerializeField] private Image genreImage;
	[SerializeField] private Image rateupImage;
	[SerializeField] private Text nameText;
	[SerializeField] private Text appearanceText;
	[SerializeField] private Sprite[] categorySpriteList;
	[SerializeField] private Sprite[] genreSpriteList;

	public void Init(string name, int category, int genre, string rate, bool isPickup)
	{
		// Category is 1-based, and values outside 1 through the sprite count throw.
		categoryImage.sprite = categorySpriteList[category - 1];
		SetGenreImage(genre);
		rateupImage.gameObject.SetActive(isPickup);
		nameText.text = name;
		appearanceText.text = string.Format(TextManager.Get(TextType.DricaShop.ProvisionRateSufix), rate);
	}

	private void SetGenreImage(int genre)
	{
		// Only genres 1 to 4 have icons; any other value hides the genre image.
		if (genre >= 1 && genre <= 4)
		{
			genreImage.sprite = genreSpriteList[genre - 1];
		}
		else
		{
			genreImage.gameObject.SetActive(false);
		}
	}
}
