/*
 * Shows the detail image for one icon. InitDetailData hides the card, texture and sprite images,
 * keeps the card data and dispatches on the icon type. Cards load through CardDataManager and add
 * a stamp image. Badges, posters, dolls and music jackets load a texture from a formatted asset
 * path. Every other type gets a sprite from IconBoard. Each loader shows its image only from its
 * success callback, so a failed load leaves the board blank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Icon
{
public class IconDetailBoard : MonoBehaviour
{
	//Texture
	[SerializeField]
	private RawImage image;

	//Texture
	[SerializeField]
	private RawImage cardImage;

	[SerializeField]
	private Image iconImage;
	[SerializeField]
	private Image messageImage;

    private CardOverAllData cardData = null;
    private Sprite messageSpr = null;

    /// <summary>
    /// Hiding the images first means only the branch whose load succeeds becomes visible.
    /// messageImage is not reset here.
    /// </summary>
    public void InitDetailData(int typeId, string indexStr, CardOverAllData cardData = null)
    {
        image.gameObject.SetActive(false);
        cardImage.gameObject.SetActive(false);
		iconImage.gameObject.SetActive(false);

        this.cardData = cardData;

        InitDetailTexture(typeId, indexStr);
    }

	private void InitDetailTexture(int type, string indexStr)
	{
		IconType iconType = (IconType)type;

		switch (iconType)
		{
            case IconType.Card:
                {
                    SetCardDetailTexture();
                }
                break;
			case IconType.Badge:
				{
					SetBadgeDetailTexture(indexStr);
				}
				break;
			case IconType.Poster:
				{
					SetPosterDetailTexture(indexStr);
				}
				break;

			case IconType.Bgm:
                {
                    SetMusicDetailTexture(indexStr);
                }
                break;
			case IconType.Doll:
				{
					SetDollDetailTexture(indexStr);
				}
				break;
			default:
				{
					SetSpriteData(type, indexStr);
				}
				break;
		}
	}

    private void SetCardDetailTexture()
	{
        SingletonClass<CardDataManager>.Instance.LoadNormalSprites(this.cardData, (bool isSucceeded) =>
        {
            if (isSucceeded)
            {
                Texture2D tex = cardData.Resource.NormalTexs.FrontTex;
                cardImage.texture = tex;
                // The front texture is shown at two thirds of its width and full height, then
                // scaled to 0.9; e.g. 1536 by 1024 becomes 1024 by 1024.
                cardImage.rectTransform.sizeDelta = new Vector2(tex.width / 3f * 2f, (float)tex.height);
                cardImage.transform.localScale = Vector3.one * 0.9f;
                cardImage.gameObject.SetActive(true);
                // The stamp is set only after the card texture is in place, because the UltraRare
                // case copies the card image's size.
                SetMessageImage();
            }
        });

	}

	/// <summary>
	/// 文字画像の設定
	/// </summary>
	private void SetMessageImage()
	{
		if (this.cardData == null) 
		{
			this.messageImage.gameObject.SetActive (false);
			return;
		}

		this.messageSpr = SingletonClass<CardDataManager>.Instance.GetFrontStamp(this.cardData, Card.CardDataType.CardB);

		if (messageSpr != null) 
		{
			this.messageImage.gameObject.SetActive (true);
			this.messageImage.sprite = messageSpr;

            // For UltraRare cards the stamp is centered on the card and stretched to its size.
            // Other rarities keep their layout position and size.
            if (cardData.BaseRarity == Card.Rarity.UltraRare)
            {
                messageImage.transform.localPosition = Vector3.zero;
                messageImage.gameObject.GetComponent<RectTransform>().sizeDelta = cardImage.gameObject.GetComponent<RectTransform>().sizeDelta;
            }
		}
		else 
		{
			this.messageImage.gameObject.SetActive (false);
			this.messageImage.sprite = null;
		}
	}

	private void SetPosterDetailTexture(string indexStr)
	{
		int idx = 0;
		// TryParse leaves idx at 0 for text that is not an integer, so a bad index still formats a
		// path, using 0.
		int.TryParse(indexStr, out idx);
		string path = string.Format(GameMaster.GetData<AssetName>().PosterListFormat, idx);

		LoadDetailTexture(path, (tex) =>
		{
			image.texture = tex;
			// Detail textures are shown at half their width and full height; e.g. 1024 by 512
			// becomes 512 by 512.
			image.rectTransform.sizeDelta = new Vector2(tex.width / 4f * 2f, (float)tex.height);
			image.gameObject.SetActive(true);
		});
	}

	private void SetBadgeDetailTexture(string indexStr)
	{
		int idx = 0;
		int.TryParse(indexStr, out idx);
		string path = string.Format(GameMaster.GetData<AssetName>().BadgeDetailFormat, idx);

		LoadDetailTexture(path, (tex) =>
		{
			image.texture = tex;
			image.rectTransform.sizeDelta = new Vector2(tex.width / 4f * 2f, (float)tex.height);
			image.gameObject.SetActive(true);
		});
	}

	private void SetDollDetailTexture(string indexStr)
	{
		int idx = 0;
		int.TryParse(indexStr, out idx);
		string path = string.Format(GameMaster.GetData<AssetName>().DollDetailFormat, idx);

		LoadDetailTexture(path, (tex) =>
		{
			image.texture = tex;
			image.rectTransform.sizeDelta = new Vector2(tex.width / 4f * 2f, (float)tex.height);
			image.gameObject.SetActive(true);
		});
	}


	//-------------------------------------------
	//
	//  詳細画像取得
	//
	//-------------------------------------------
	private void LoadDetailTexture(string path, System.Action<Texture2D> completeEvent, System.Action errorEvent = null)
	{
		// The completion callback runs only for a non-null asset. None of the callers here pass
		// errorEvent, so a missing asset simply leaves the image hidden.
		LoaderManager.LoadData<Texture2D>(path, (assetName, asset) =>
		{
			if (asset != null)
			{
				completeEvent.Invoke(asset);
			}
			else if (errorEvent != null)
			{
				errorEvent.Invoke();
			}
		});
	}


	private void SetMusicDetailTexture(string indexStr)
	{
		int idx = 0;
		int.TryParse(indexStr, out idx);
		// Music uses the jacket path format, with the same half-width sizing as the other
		// textures.
		string path = string.Format(GameMaster.GetData<AssetName>().JacketPathFormat, idx);

        LoadMusicDetailTexture(path, (tex) =>
        {
            image.texture = tex;
            image.rectTransform.sizeDelta = new Vector2(tex.width / 4f * 2f, (float)tex.height);
            image.gameObject.SetActive(true);
        });
	}



	//-------------------------------------------
	//
	//  詳細画像取得
	//
	//-------------------------------------------
	private void LoadMusicDetailTexture(string path, System.Action<Texture2D> completeEvent, System.Action errorEvent = null)
	{
		LoaderManager.LoadData<Texture2D>(path, (assetName, asset) =>
		{
			if (asset != null && asset != null)
			{
				completeEvent.Invoke(asset);
			}
			else if (errorEvent != null)
			{
				errorEvent.Invoke();
			}
		});
	}


	private void SetSpriteData(int typeId, string indexStr)
	{
		int idx = 0;
		int.TryParse(indexStr, out idx);

		// Fallback for types with no special case. The type id and parsed index go to IconBoard,
		// only the returned Sprite is used, and the error argument is null.
		IconBoard.LoadImage((IconType)typeId, idx, (img) =>
		{
			iconImage.sprite = img.Sprite;
			iconImage.gameObject.SetActive(true);

		},null);
	}
}
}
