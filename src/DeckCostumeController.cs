/*
 * Keeps the character model dressed in a deck's cards and refreshes the deck's bonus display.
 * ChangeCostume records one costume id per part slot and applies every slot to the character. It
 * decides whether a change effect should play by comparing against the previous ids and against
 * the manager's candidate deck. Once the character has finished loading, it shows the AP bonuses;
 * on the card deck menu it also recomputes edit AP and the brand-complete logo. isEffectPlaying
 * stays set while the change animation runs, so overlapping changes do not start a second effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UniRx;
using UniRx.Triggers;
using UniLinq;
using AnimatorExtension;

public class DeckCostumeController : MonoBehaviour
{
	public CharaModel Character { private get; set; }

	[SerializeField]
	private Animator costumeChangeAnim;
	private const string loopAnimeName = "color_loop";
	private const string outAnimeName = "Logo_out";
	[SerializeField]
	private GameObject costumeChangeInParticle;
	[SerializeField]
	private GameObject costumeChangeOutParticle;
	[SerializeField]
	private APBonusBoardController apBonusController;
	[SerializeField]
	private DeckAPController[] apControllers;

	/// <summary>
	/// Costume id per PartsType slot, indexed by the enum value; -1 means nothing has been applied
	/// yet, so the first dressing does not count as a change.
	/// </summary>
	int[] currentCostumeIds = new int[4];
	[SerializeField]
	DeckCardGenreController genreController;
	[SerializeField]
	Image brandCompleteLogo;

	public bool IsEffectPlaying { get { return isEffectPlaying; } }
	bool isEffectPlaying = false;

	public bool IsInit { get; set; }

	//カード装着変更（初期化）
	public void InitCostumeChange(DeckOverAllData deckData)
	{
		foreach (PartsType category in Enum.GetValues(typeof(PartsType)).Cast<PartsType>())
		{
			// Resetting every slot to -1 lets the following ChangeCostume dress the model without
			// these slots triggering the change effect.
			currentCostumeIds[(int)category] = -1;
		}
		ChangeCostume(deckData);
	}
	//カード装着変更
	public void ChangeCostume(DeckOverAllData deckData)
	{
		var deckCards = deckData.BaseDeckData.GetDeckCards();
		bool effectFlag = false;
		foreach (PartsType category in Enum.GetValues(typeof(PartsType)).Cast<PartsType>())
		{
			// A combined tops-and-bottoms card sits in the Tops slot and also covers Bottoms, so
			// the Bottoms slot takes the Tops card's costume id.
			if (deckCards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms &&
				category == PartsType.Bottoms)
			{
				if (currentCostumeIds[(int)category] != deckCards[(int)PartsType.Tops].Values.CostumeId)
				{
					if (currentCostumeIds[(int)category] != -1)
					{
						effectFlag = true;
					}
					currentCostumeIds[(int)category] = deckCards[(int)PartsType.Tops].Values.CostumeId;
				}
			}
			else if (currentCostumeIds[(int)category] != deckCards[(int)category].Values.CostumeId)
			{
				if (currentCostumeIds[(int)category] != -1)
				{
					effectFlag = true;
				}
				currentCostumeIds[(int)category] = deckCards[(int)category].Values.CostumeId;
			}

			// Runs for every slot, changed or not, so the model is re-dressed in full on each
			// call.
			ChangeCostume(category);
		}

		// 変えた部品が見た目に変わるかチェック
		DeckCardData prevCandidateDeckData = SingletonClass<DeckDataManager>.Instance.CandidateDeck;
		if (prevCandidateDeckData != null)
		{
			var cards = prevCandidateDeckData.GetDeckCards();
			// An empty candidate slot takes the Tops costume id when the candidate has a combined
			// card, mirroring the Bottoms rule above, and -1 otherwise; any slot that differs from
			// the current ids triggers the effect.
			int[] prevCostumeIds = cards
				.Select(card => card != null ? card.Values.CostumeId : prevCandidateDeckData.HasTopsAndBottomsCard() ? cards[(int)PartsType.Tops].Values.CostumeId : -1).ToArray();

			foreach (PartsType category in Enum.GetValues(typeof(PartsType)).Cast<PartsType>())
			{
				if (!currentCostumeIds[(int)category].Equals(prevCostumeIds[(int)category]))
				{
					effectFlag = true;
				}
			}
		}

		if (!isEffectPlaying)
		{
			if (effectFlag)
			{
				CreateEffect();
			}
		}

		// The bonus display waits for the first frame on which the character has finished loading;
		// AddTo ties the subscription to this object's lifetime.
		this.UpdateAsObservable()
			.Where(_ => Character.IsLoadingFinished)
			.First()
			.Subscribe(_ =>
			{
				if (!IsInit)
				{
					IsInit = true;
				}
				//ボーナス表示
				BonusShow(deckData);
				if (genreController != null)
				{
					genreController.Set(deckData);
				}
			})
			.AddTo(gameObject);
	}

	/// <summary>
	/// ボーナス表示周り
	/// </summary>
	void BonusShow(DeckOverAllData deckData)
	{
		if (Menu.SelectMenu == MenuType.CardDeck)
		{
			CalcBonusForEdit(deckData);
		}

		SetBonusValue(deckData);
	}

	DeckBonusList bonusList;

	/// <summary>
	/// Example: card bonuses of 10 and 5 on a base deck AP of 100 give an edit AP of 115, with 15
	/// recorded as the bonus.
	/// </summary>
	void CalcBonusForEdit(DeckOverAllData deckData)
	{
		// AP計算
		int deckBonusAp = 0;
		// コスチュームのボーナスを加算
		bonusList = SingletonClass<GameData>.Instance.DefaultAsset.GetData<DeckBonusList>();
		foreach (DeckCardBonus bonus in bonusList.DeckCardBonusList)
		{
			deckBonusAp += bonus.GetValue(deckData);
		}

		// 編集用ボーナスチェック
		var seriesComputedValue = bonusList.DeckCardBonusList.First(bonus => bonus.BonusType == DeckBonus.Series).ComputedValue;
		var brandComputedValue = bonusList.DeckCardBonusList.First(bonus => bonus.BonusType == DeckBonus.Brand).ComputedValue;
		var genreComputedValue = bonusList.DeckCardBonusList.First(bonus => bonus.BonusType == DeckBonus.Genre).ComputedValue;
		var oshimenComputedValue = bonusList.DeckCardBonusList.First(bonus => bonus.BonusType == DeckBonus.Oshimen).ComputedValue;

		deckData.DeckAPData.SetEditAP(deckBonusAp + deckData.GetBaseDeckAP(), deckBonusAp, seriesComputedValue
			, brandComputedValue, genreComputedValue, oshimenComputedValue
		);

		// ブランドコンプ確認
		List<PartsType> brandList = deckData.GetEditBonusPartsTypes(DeckBonus.Brand);
		// ブランドコンプ
		if (brandList.Count == 4 && deckData.IsBrandComp)
		{
			// ブランドのメッセージ表示
			int brandID = deckData.BaseDeckData.GetDeckCards().First(card => card != null).Values.Brand;
			// The logo uses the brand of the first non-null deck card.
			BrandData brandData = SingletonClass<BrandDataManager>.Instance.GetBrandData(brandID);
			brandCompleteLogo.sprite = brandData.BigLogoSprite;
			brandCompleteLogo.gameObject.SetActive(true);
		}
		else
		{
			brandCompleteLogo.gameObject.SetActive(false);
		}
	}

	void SetBonusValue(DeckOverAllData deckData)
	{
		if (apControllers != null)
		{
			foreach (DeckAPController apController in apControllers)
			{
				apController.SetBonusValue(deckData);
			}
		}
		// Called after every AP controller has its value.
		apBonusController.FixPosition();
	}
	//各パーツの装着変更
	void ChangeCostume(PartsType deckCategory)
	{
		// Maps the slot to its mesh type and applies the stored costume id, which may be -1 for a
		// slot never set.
		Character.SetCostume(currentCostumeIds[(int)deckCategory], DeckCardData.GetMeshType(deckCategory));
	}
	//演出生成
	void CreateEffect()
	{
		// Set first, so ChangeCostume starts no new effect until the out animation's callback
		// clears the flag.
		isEffectPlaying = true;

		costumeChangeAnim.gameObject.SetActive(true);
		// Take(1) handles only the first observed value of the loading flag, then starts a
		// per-frame check.
		this.ObserveEveryValueChanged(_ => Character.IsLoadingFinished)
			.Take(1)
			.Subscribe(_ =>
			{
				// TakeUntilDisable ends the per-frame check once the out animation's callback
				// deactivates the animation object.
				this.UpdateAsObservable()
					.TakeUntilDisable(costumeChangeAnim.gameObject)
					.Subscribe(unit =>
					{
						// The out animation starts only after the animator's base layer reaches
						// the loop state; its completion callback hides the object and allows the
						// next effect.
						if (costumeChangeAnim.GetCurrentAnimatorStateInfo(0).IsName(loopAnimeName))
						{
							StartCoroutine(costumeChangeAnim.Play(outAnimeName, () =>
							{
								costumeChangeAnim.gameObject.SetActive(false);
								isEffectPlaying = false;
							}
							));
						}
					}).AddTo(gameObject);
			}).AddTo(gameObject);

	}
}
