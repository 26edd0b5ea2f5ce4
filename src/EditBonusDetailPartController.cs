/*
 * Extends the base bonus detail part with an idol icon and an idol bonus frame. `GetIdolId` maps
 * the card's compatibility string to a sprite index. Three exact strings map to group values, and
 * any other string uses its first number. A negative index shows the sub icon in place of the main
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditBonusDetailPartController : BonusDetailPartController
{
	private const string compatiylityDearDream = "1,2,3,4,5";
	private const string compatiylityKurofune  = "6,7";
	private const string compatiylityTriangleSignal = "1,2,3";

	[SerializeField] private Image[] idolIcon;
	[SerializeField] private Sprite[] idolIconSprites;
	[SerializeField] private Image idolBonusFrame;

	/// <summary>
	/// Base bonus details are set first; a null card, or a mapped index below zero, shows the sub
	/// icon.
	/// </summary>
	public void Set(CardOverAllData cardData, NwDataCardDeckDetail.OutParameter.DeckCard deckCardInfo, bool isSeriesComp,
					int seriesCount, bool isSeriesBonus, int genreCount, bool isGenreBonus, int brandCount, bool isBrandBonus, bool isIdolBonus)
	{
		base.Set(cardData, deckCardInfo, isSeriesComp, seriesCount, isSeriesBonus, genreCount, isGenreBonus, brandCount, isBrandBonus);
		if (cardData != null) {
			int idolId = GetIdolId(cardData);
			if (idolId >= 0) 
			{
				idolIcon[(int)Roll.Main].sprite = idolIconSprites[idolId];
				idolIcon[(int)Roll.Main].gameObject.SetActive(true);
				idolIcon[(int)Roll.Sub].gameObject.SetActive(false);
			} else 
			{
				idolIcon[(int)Roll.Main].gameObject.SetActive(false);
				idolIcon[(int)Roll.Sub].gameObject.SetActive(true);
			}
		}
		else
		{
			idolIcon[(int)Roll.Main].gameObject.SetActive(false);
			idolIcon[(int)Roll.Sub].gameObject.SetActive(true);
		}

		idolBonusFrame.gameObject.SetActive(isIdolBonus);
		if (isIdolBonus)
		{
			// Reuses the base class's bonus frame sprite.
			idolBonusFrame.sprite = BonusFrame;
		}
	}
	/// <summary>
	/// Compatibility ids are 1-based, so one is subtracted for the sprite index, for example "6"
	/// gives 6 and index 5.
	/// </summary>
	private int GetIdolId(CardOverAllData cardData)
	{
		int idolId = -1;
		if (cardData.Values.Compatibility == compatiylityDearDream) {
			idolId = (int)Card.Compatibility.DearDream;
		} else if (cardData.Values.Compatibility == compatiylityKurofune) {
			idolId = (int)Card.Compatibility.Kurofune;
		} else if (cardData.Values.Compatibility == compatiylityTriangleSignal) {
			idolId = (int)Card.Compatibility.TriangleSignal;
		} else {
			idolId = cardData.Values.Compatibility.ToIntArray()[0];
		}

		return idolId - 1;
	}
}
