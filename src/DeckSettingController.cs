/*
 * Drives one deck's card display in a carousel of decks. `Setting` copies any pending new cards
 * into the deck data, hides icons whose card is not yet in the deck and requests loading. It then
 * waits for the first frame with no load running before it fills the four part slots through
 * `SetDeckCards` and places the deck with `SetDeckPosition`. After that, each change of the
 * manager's selected index runs `MoveDeck`, which either slides the deck through `OnMoveDeck` or
 * snaps it into place. `IsSettingComplete` tells callers when this setup has finished, and
 * `IsMove` blocks opening card details while a slide runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
using UniRx;
using UniRx.Triggers;

using PartType = PartsType;

public class DeckSettingController : MonoBehaviour
{
	public bool IsSettingComplete { get; private set; }

	[SerializeField] private GameObject[] deckRes;
	[SerializeField] private Animator cardChangeEffect;
	[SerializeField] private Image topsBottomsBoard;

	private CardIconController[] deckCards;
	/// <summary>
	/// Creates one base card icon per `deckRes` slot on first access and parents it under that slot
	/// without keeping world position, so icon indexes match the `PartsType` values used everywhere
	/// below.
	/// </summary>
	public CardIconController[] DeckCards
	{
		get
		{
			if (deckCards == null)
			{
				this.deckCards = new CardIconController[deckRes.Length];
				for (int i = 0; i < deckRes.Length; i++)
				{
					deckCards[i] = (CardIconController)Instantiate(SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon());
					deckCards[i].transform.SetParent(deckRes[i].transform, false);
				}
			}
			return deckCards;
		}
	}

	private Vector3 defaultPosition;
	private Vector3 waitPosition;
	private Vector3 leftPosition;
	private Vector3 rightPosition;

	[SerializeField] private float marginX = 700f;
	[SerializeField] private int frameValue = 20;

	[SerializeField] private Vector3 editlocalScale = new Vector3(1, 1, 1);
	[SerializeField] private Vector3 selectlocalScale = new Vector3(1, 1, 1);

	private int deckId = -1;
	private int prevSelectId = -1;


	private DeckOverAllData deckData;

	public DeckOverAllData DeckData
	{
		get { return this.deckData; }
	}

	/// <summary>
	/// Counts the non-null deck cards whose CardA resource is still empty, and is true only when
	/// that count is zero.
	/// </summary>
	public bool IsSucceedLoadedAllData
	{
		get
		{
			var cards = deckData.BaseDeckData.GetDeckCards();
			int emptyCount = cards.Where(x => x != null && x.Resource.IsEmpty(Card.CardDataType.CardA, false)).Count();
			return (emptyCount == 0);
		}
	}

	public bool IsMove { get; set; }

	public void SetActiveDeckCards(bool isActive)
	{
		CardOverAllData topsCard = deckData.BaseDeckData.GetDeckCards()[(int)PartsType.Tops];
		SetActiveDeckCards(topsCard, isActive);
	}

	/// <summary>
	/// When the tops card is of the TopsBottoms category, the bottoms slot is hidden and skipped
	/// and the combined board is shown instead; every other slot gets a detail check that refuses
	/// while the deck is sliding.
	/// </summary>
	public void SetActiveDeckCards(CardOverAllData topsCard, bool isActive)
	{
		var isTopsBottoms = topsCard.Values.Category == (int)CategoryType.TopsBottoms;
		for (int partsIdx = 0; partsIdx < deckRes.Length; partsIdx++)
		{
			if (partsIdx == (int)PartType.Bottoms)
			{
				deckRes[partsIdx].gameObject.SetActive(!isTopsBottoms);
				if (isTopsBottoms)
				{
					// ようは、コーディネート持ってたらボトムを表示しない。
					// これも処理ごちゃごちゃなんじゃよ。
					continue;
				}
			}

			DeckCards[partsIdx].CheckOpenDetail = (cardId, pileIndex) => !IsMove;
			DeckCards[partsIdx].AllShow(true);
		}

		topsBottomsBoard.gameObject.SetActive(isTopsBottoms);
	}

	/// <summary>
	/// The positions are derived from the current local position, so this must run while the deck
	/// sits at its home spot; with marginX 700 the left and right spots are at -700 and +700, and
	/// the wait spot at +1280.
	/// </summary>
	public void Setting(int deckId)
	{
		IsSettingComplete = false;
		this.prevSelectId = SingletonClass<DeckDataManager>.Instance.SelectIdx;
		this.deckId = deckId;
		defaultPosition = this.transform.localPosition;
		waitPosition = defaultPosition + new Vector3(1280, 0, 0);
		leftPosition = defaultPosition + new Vector3(-marginX, 0, 0);
		rightPosition = defaultPosition + new Vector3(marginX, 0, 0);

		// The edit scale is used on the CardDeck and DressDeckEdit menus, and the select scale on
		// any other menu.
		this.gameObject.transform.localScale = Menu.SelectMenu != MenuType.CardDeck && Menu.SelectMenu != MenuType.DressDeckEdit ? selectlocalScale : editlocalScale;

		// Existing data is kept, so data set earlier by `CreateDeckOverAllData` or a previous call
		// is not replaced from the manager.
		deckData = deckData ?? new DeckOverAllData(SingletonClass<DeckDataManager>.Instance.DeckDatas[this.deckId]);

		// 新カード
		foreach (var item in SingletonClass<DeckDataManager>.Instance.CandidateCardList)
		{
			if (item.Item1 == deckId)
			{
				if (item.Item2 == PartsType.Accessory)
				{
					if (deckData.BaseDeckData.AccessoryCardId != item.Item3)
					{
						deckData.BaseDeckData.AccessoryCardId = item.Item3;
					}
				}
				else if (item.Item2 == PartsType.Tops)
				{
					if (deckData.BaseDeckData.TopsCardId != item.Item3)
					{
						deckData.BaseDeckData.TopsCardId = item.Item3;
					}
				}
				else if (item.Item2 == PartsType.Bottoms)
				{
					if (deckData.BaseDeckData.BottomsCardId != item.Item3)
					{
						deckData.BaseDeckData.BottomsCardId = item.Item3;
					}
				}
				else if (item.Item2 == PartsType.Shoes)
				{
					if (deckData.BaseDeckData.ShoesCardId != item.Item3)
					{
						deckData.BaseDeckData.ShoesCardId = item.Item3;
					}
				}
			}
		}

		// こちらはDownloadCardに存在しないカード（まだダウンロードされていないカード）
		int count = 0;
		// An icon stays visible only when its card id belongs to one of the deck's cards; any
		// other icon is hidden and counted, and one or more hidden icons trigger a load of the
		// deck's cards.
		foreach (var item in DeckCards)
		{
			var card = item;
			if (card != null && deckData.BaseDeckData.GetDeckCards().Count(data => data != null && data.Values.CardId == card.CardId) > 0)
			{
				card.AllShow(true);
			}
			else
			{
				card.AllShow(false);
				count++;

			}
		}

		if (count > 0)
		{
			SingletonClass<DeckDataManager>.Instance.LoadDeckCards(deckData.BaseDeckData);
		}

		// Runs once, on the first frame with no loader running; if a card resource is still empty,
		// setup is only marked complete, and the cards and position stay unset.
		this.UpdateAsObservable()
			.Where(_ => !LoaderManager.IsLoading)
			.Take(1)
			.Subscribe(_ =>
			{
				if (IsSucceedLoadedAllData)
				{
					SetDeckCards();
					SetDeckPosition();
				}
				else
				{
					IsSettingComplete = true;
				}
			})
			.AddTo(gameObject);
	}

	/// <summary>
	/// Unlike the other overload, this always requests a load, takes the given data as is and
	/// neither positions the deck nor follows selection changes.
	/// </summary>
	public void Setting(int deckId, DeckOverAllData deckData)
	{
		IsSettingComplete = false;
		this.deckId = deckId;
		this.deckData = deckData;

		SingletonClass<DeckDataManager>.Instance.LoadDeckCards(deckData.BaseDeckData);

		this.UpdateAsObservable()
			.Where(_ => !LoaderManager.IsLoading)
			.Take(1)
			.Subscribe(_ =>
			{
				if (IsSucceedLoadedAllData)
				{
					SetDeckCards();
				}
				else
				{
					IsSettingComplete = true;
				}
			})
			.AddTo(gameObject);
	}

	public void CreateDeckOverAllData(DeckOverAllData deckData = null)
	{
		this.deckData = deckData == null ? new DeckOverAllData() : new DeckOverAllData(deckData);
	}


	/// <summary>
	/// Reads each part's card from the card manager by the deck's ids, then marks setup complete.
	/// </summary>
	public void SetDeckCards()
	{
		string accessoryId = deckData.BaseDeckData.AccessoryCardId;
		var CardData = SingletonClass<CardDataManager>.Instance.GetCardData(accessoryId);
		DeckCards[(int)PartsType.Accessory].SetCardData(CardData, false);
		string topsId = deckData.BaseDeckData.TopsCardId;
		var topsData = SingletonClass<CardDataManager>.Instance.GetCardData(topsId);
		DeckCards[(int)PartsType.Tops].SetCardData(topsData, false);
		if (topsData.Values.Category != (int)CategoryType.TopsBottoms)
		{
			string bottomsId = deckData.BaseDeckData.BottomsCardId;
			// An empty bottoms id falls back to the manager's default bottoms card.
			if (string.IsNullOrEmpty(bottomsId))
			{
				bottomsId = SingletonClass<DeckDataManager>.Instance.DefaultBottomsCardId;
			}
			CardOverAllData bottomsData = SingletonClass<CardDataManager>.Instance.GetCardData(bottomsId);
			DeckCards[(int)PartsType.Bottoms].SetCardData(bottomsData, false);
		}
		else
		{
			// A TopsBottoms tops card also covers the bottoms part, so the bottoms id is cleared
			// and its icon emptied.
			deckData.BaseDeckData.BottomsCardId = string.Empty;
			DeckCards[(int)PartsType.Bottoms].SetCardData(null, false);
		}

		string shoesId = deckData.BaseDeckData.ShoesCardId;
		var shoesData = SingletonClass<CardDataManager>.Instance.GetCardData(shoesId);
		DeckCards[(int)PartsType.Shoes].SetCardData(shoesData, false);

		// 新カード
		var latest = SingletonClass<DeckDataManager>.Instance.LatestCandidateCard;
		// The change effect is played only when a latest candidate exists and belongs to this
		// deck, and waits until a deck menu is showing.
		if (!latest.Equals(null))
		{
			if (latest.Value.Item1 == deckId)
			{
				this.UpdateAsObservable()
					.Where(_ => Menu.CurMenuType == MenuType.CardDeck || Menu.CurMenuType == MenuType.DressDeckEdit)
					.Take(1)
					.Subscribe(_ =>
					{
						var card = DeckCards.Where(x => x.CardId == latest.Value.Item2).First();
						Animator effect = Instantiate(cardChangeEffect);
						effect.transform.SetParent(card.transform, false);
						// Clearing the candidate stops another deck or a later call from playing
						// the same effect again.
						SingletonClass<DeckDataManager>.Instance.LatestCandidateCard = null;

						// The effect is destroyed once its first animator layer has gone past one
						// full loop.
						this.UpdateAsObservable().Where(__ => effect.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f).Take(1)
							.Subscribe(__ =>
							{
								Destroy(effect.gameObject);
							})
							.AddTo(card.gameObject);
					})
					.AddTo(gameObject);


			}
		}

		IsSettingComplete = true;
	}

	/// <summary>
	/// Looks cards up in the given array rather than the manager, so every id used must be present
	/// there or `First` throws; it also turns the bottoms icon on or off, and it does not touch
	/// `IsSettingComplete`.
	/// </summary>
	public void SetDeckCards(DeckOverAllData deckData, CardOverAllData[] cards)
	{
		string accessoryId = deckData.BaseDeckData.AccessoryCardId;
		var CardData = cards.First(card => card != null && card.Values.CardId == accessoryId);
		DeckCards[(int)PartsType.Accessory].SetCardData(CardData, false);
		string topsId = deckData.BaseDeckData.TopsCardId;
		var topsData = cards.First(card => card != null && card.Values.CardId == topsId);
		DeckCards[(int)PartsType.Tops].SetCardData(topsData, false);
		if (topsData.Values.Category != (int)CategoryType.TopsBottoms)
		{
			string bottomsId = deckData.BaseDeckData.BottomsCardId;
			if (string.IsNullOrEmpty(bottomsId))
			{
				bottomsId = SingletonClass<DeckDataManager>.Instance.DefaultBottomsCardId;
			}
			CardOverAllData bottomsData = cards.First(card => card != null && card.Values.CardId == bottomsId);
			DeckCards[(int)PartsType.Bottoms].SetCardData(bottomsData, false);
			DeckCards[(int)PartsType.Bottoms].gameObject.SetActive(true);
		}
		else
		{
			deckData.BaseDeckData.BottomsCardId = string.Empty;
			DeckCards[(int)PartsType.Bottoms].SetCardData(null, false);
			DeckCards[(int)PartsType.Bottoms].gameObject.SetActive(false);
		}

		string shoesId = deckData.BaseDeckData.ShoesCardId;
		var shoesData = cards.First(card => card != null && card.Values.CardId == shoesId);
		DeckCards[(int)PartsType.Shoes].SetCardData(shoesData, false);
	}

	/// <summary>
	/// Places the deck with wrap-around: the last deck is left of deck 0, and deck 0 is right of
	/// the last deck.
	/// </summary>
	private void SetDeckPosition()
	{
		var selectId = SingletonClass<DeckDataManager>.Instance.SelectIdx;

		if (deckId == selectId)
		{
			this.transform.localPosition = defaultPosition;
		}
		else if (deckId == selectId - 1 || (selectId == 0 && deckId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1))
		{
			this.transform.localPosition = leftPosition;
		}
		else if (deckId == selectId + 1 || (selectId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1 && deckId == 0))
		{
			this.transform.localPosition = rightPosition;
		}
		else
		{
			this.transform.localPosition = waitPosition;
		}

		this.ObserveEveryValueChanged(_ => SingletonClass<DeckDataManager>.Instance.SelectIdx)
		.Subscribe(newSelectId =>
		{
			MoveDeck(newSelectId);
		})
		.AddTo(gameObject);
	}

	/// <summary>
	/// Branches are checked in order, and `prevSelectId` is updated at the end so the next call can
	/// tell which way the selection moved.
	/// </summary>
	private void MoveDeck(int selectId)
	{
		if (deckId == selectId)
		{
			OnMoveDeck(defaultPosition);
		}
		else if (deckId == selectId + 1 && (selectId == 0) && prevSelectId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1)
		{
			this.transform.localPosition = rightPosition;
		}
		else if (deckId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 2 && (selectId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1) && prevSelectId == 0)
		{
			this.transform.localPosition = leftPosition;
		}
		else if (deckId == 0 && selectId == 1 && prevSelectId == selectId + 1)
		{
			this.transform.localPosition = leftPosition;
		}
		else if (deckId == selectId - 1 || (deckId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1 && selectId == 0))
		{
			var dest = leftPosition;
			// With five decks, going from 4 to 0 slides deck 4 left, but going to 0 from any other
			// index snaps it there, because it was waiting off to the right.
			if (deckId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1 && prevSelectId != SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1 && selectId == 0)
			{
				// 一周した
				this.transform.localPosition = dest;
			}
			else
			{
				OnMoveDeck(dest);
			}
		}
		else if (deckId == selectId + 1 || (deckId == 0 && selectId == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1))
		{
			var dest = rightPosition;
			OnMoveDeck(dest);
		}
		else
		{
			this.transform.localPosition = waitPosition;
		}

		prevSelectId = selectId;
	}

	/// <summary>
	/// Slides linearly over `frame` updates; with diff 700 and frameValue 20 each frame adds 35,
	/// and the last frame sets the exact target to remove rounding drift.
	/// </summary>
	private void OnMoveDeck(Vector3 aimPosition)
	{
		IsMove = true;
		var diff = aimPosition - this.transform.localPosition;
		var count = 0;
		// Clamping to at least 1 keeps the division below from dividing by zero.
		var frame = frameValue <= 1 ? 1 : frameValue;
		var startPosition = this.transform.localPosition;
		this.UpdateAsObservable()
			.Take(frame)
			.Subscribe(_ =>
			{
				count++;
				this.transform.localPosition = diff * count / frame + startPosition;
				if (count == frame)
				{
					this.transform.localPosition = aimPosition;
					IsMove = false;
				}
			})
			.AddTo(gameObject);
	}
}
