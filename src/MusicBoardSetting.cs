/*
 * On start, fills the music board with the saved live's genre image, indexed by genre value minus
 * one, its brand sprite at native size, and its stage name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicBoardSetting : MonoBehaviour
{
	[SerializeField]
	private Image genreImage;
	[SerializeField]
	private Sprite[] genreImages;
	[SerializeField]
	private Image brandImage;
	[SerializeField]
	private Text musicName;

	private void Start()
	{
		genreImage.sprite = genreImages[LivePlayData.SaveData.Genre.GetHashCode() - 1];
		Sprite brandSprite = SingletonClass<BrandDataManager>.Instance.GetBrandData(LivePlayData.SaveData.Brand).MusicBrandSprite;
		brandImage.sprite = brandSprite;
		brandImage.SetNativeSize();
		musicName.text = LivePlayData.SaveData.StageName;
	}
}
