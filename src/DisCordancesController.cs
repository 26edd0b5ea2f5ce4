/*
 * Shows a mismatch marker and a limited appeal number for one deck part. The marker is refreshed
 * whenever the selected deck changes or `Refresh` is called. A card counts as mismatched when its
 * genre differs from the live's genre, or when it has no genre and no-genre limits apply. The
 * marker shows when its appeal is above the limit for its rarity, scaled for a combined
 * tops-and-bottoms card.
 */
using UnityEngine;
using UniLinq;
using UniRx;
using UniRx.Triggers;

public class DisCordancesController : MonoBehaviour
{
	// cardの不一致(ユニットと属性)

	[SerializeField]
	private PartsType partsType;
	[SerializeField]
	private GameObject disCordanceObject;
	[SerializeField]
	private NumberSpriteController limitedAp;


	private SelectDeckController.LimitedApData limitedApData;

	/// <summary>
	/// Must be called before `OnChange` can show anything, since null data hides the marker.
	/// </summary>
	public void SetLimitedApData(SelectDeckController.LimitedApData limitedApData)
	{
		this.limitedApData = limitedApData;

		this.ObserveEveryValueChanged(_ => SingletonClass<DeckDataManager>.Instance.SelectIdx)
			.Subscribe(_ =>
			{
				OnChange();
			})
			.AddTo(gameObject);
	}

	public void Refresh()
	{
		OnChange();
	}

	private void OnChange()
	{
		// ダイアログ出力用
		int limitedAppeal = 0;

		float rate = 1.0f;

		if (limitedApData == null)
		{
			disCordanceObject.SetActive(false);
			return;
		}

		// When the deck has a tops-and-bottoms card, the tops limit is scaled by its rate, for
		// example 1000 × 1.5 gives 1500, and the bottoms marker is hidden.
		if (SingletonClass<DeckDataManager>.Instance.HasTopsAndBottoms())
		{
			if (partsType == PartsType.Tops)
			{
				rate = limitedApData.TopsbottomsRate;
			}
			else if (partsType == PartsType.Bottoms)
			{
				disCordanceObject.SetActive(false);
				return;
			}
		}

		CardOverAllData card = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards()[(int)partsType];
		if (limitedApData != null && limitedApData.LimitedApList.Length > 0 && card != null)
		{
			// ジャンル不一致
			if ((card.Values.Genre != Card.Genre.None.GetHashCode() && LivePlayData.SaveData.Genre != card.Values.Genre) ||
				(limitedApData.HasNongenreLimited && card.Values.Genre == Card.Genre.None.GetHashCode()))
			{
				// Picks the first limit whose rarity value equals the card's rarity; with none,
				// the limit stays 0 and no marker is shown.
				SelectDeckController.LimitedApData.LimitedAp limit = limitedApData.LimitedApList.FirstOrDefault(limit2 => limit2.Rarity.GetHashCode() == card.Values.Rare);
				if (limit != null)
				{
					limitedAppeal = (int)(limit.LimitedAppealPoint * rate);
				}
			}
		}
	
		disCordanceObject.SetActive(limitedAppeal != 0 && (card != null && card.Values.AppealPoint > limitedAppeal));
		// The number sprite is updated even when the limit is 0.
		limitedAp.SetSprite(limitedAppeal, false, false);
	}

}
