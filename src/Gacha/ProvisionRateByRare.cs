/*
 * Fills one rarity section of the lineup: a rarity badge, a digit display of how many cards that
 * rarity holds, and one list row per card under listContentTarget.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gacha
{
	public class ProvisionRateByRare : MonoBehaviour
	{
		[SerializeField] private NumberSprites cardCountTextSprites;
		[SerializeField] private Sprite[] rarityImageSprites;
		[SerializeField] private Image rarityImage;
		[SerializeField] private Transform listContentTarget;
		[SerializeField] private ProvisionRateAppearanceList cardListItemPrefab;

		public void Init(RareRate rateData)
		{
			var rarityId = SingletonClass<CardDataManager>.Instance.GetRarityId((Card.Rarity)rateData.Rare);
			// Rarity ids are 1-based while the sprite array is 0-based, so id 1 uses the first
			// sprite.
			rarityImage.sprite = rarityImageSprites[rarityId -1];
			cardCountTextSprites.SetScore(rateData.CardList.Length, -1);
			foreach(var cardData in rateData.CardList)
			{
				var listItemObj = Instantiate(cardListItemPrefab);
				listItemObj.transform.SetParent(listContentTarget, false);
				listItemObj.Init(cardData.CardName, cardData.Category, cardData.Genre, cardData.Rate, cardData.IsPickup);
			}
		}
	}
}
