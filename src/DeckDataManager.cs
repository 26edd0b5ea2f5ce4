/*
 * Keeps the player's normal decks and dress decks in memory, records pending card swaps, and sends
 * deck changes to the server. The IsDress flag decides which of two parallel sets of state (main
 * deck ID, selected index and deck list) the public properties read and write, so it must be set
 * before those are used. Swaps are collected as candidates keyed by deck index and part slot, from
 * manual picks or genre recommendations, and CheckHasChangeCard compares them with the stored
 * decks. Pushes build one comma-joined string per deck by list position, send the normal or dress
 * update command, apply the returned decks by deck ID and clear the candidates on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VELBEVEX.Network;
using UniRx;

/// <summary>
/// デッキシステム全体の管理を行う
/// </summary>
public class DeckDataManager : SingletonClass<DeckDataManager>
{
	/// <summary>
	/// Four slots joined by commas in the order accessory, tops, bottoms, shoes; the push methods
	/// build every deck string with it.
	/// </summary>
	private const string deckUpdateFormat = "{0},{1},{2},{3}";

	/// <summary>
	/// Normal-mode deck ID, starting at 1; reached through MainDeckId when IsDress is false.
	/// </summary>
	private int mainDeckId = 1;
	private int selectIdx;
	private int mainDressDeckId = 1;
	private int selectDressIdx;
	/// <summary>
	/// Static, so it is shared across instances; it is sent with the deck list request and set to
	/// false after the first successful response, which is what IsGetMasterFinished reports.
	/// </summary>
	private static bool isGetSeriesMaster = true;
	private List<SeriesMasterData> seriesMaster;
	private List<DeckOverAllData> deckDatas;
	private List<DeckOverAllData> dressDeckDatas;
	/// <summary>
	/// Each entry is (deck index in DeckDatas, part slot, card ID); AddCandidateCard drops an
	/// earlier entry with the same deck index and slot before adding.
	/// </summary>
	private List<UniRx.Tuple<int, PartsType, string>> candidateCardList = new List<UniRx.Tuple<int, PartsType, string>>();
	/// <summary>
	/// Nullable, so "no latest pick" can be told apart from a real (index, card ID) pair; it is set
	/// only when AddCandidateCard is called with isLatest true.
	/// </summary>
	private UniRx.Tuple<int, string>? latestCandidateCard;
	private PartsType deckCardCategory;
	private string defaultBottomsCardId = "DFF01-002";

	/// <summary>マスターデータ確認用</summary>
	public static bool IsGetMasterFinished { get { return !isGetSeriesMaster; } }
	/// <summary>デッキID</summary>
	public int MainDeckId
	{
		// Reads the dress or normal field depending on IsDress at the moment of the call, so
		// switching IsDress changes which ID is seen without copying anything.
		get { return IsDress ? mainDressDeckId : mainDeckId; }
		set
		{
			if (IsDress)
				mainDressDeckId = value;
			else
				mainDeckId = value;
		}
	}
	/// <summary>選択デッキインデックス</summary>
	public int SelectIdx
	{
		// Same switch as MainDeckId; SelectDeck and AddCandidateCard index the current mode's list
		// with this value.
		get { return IsDress ? selectDressIdx : selectIdx; }
		set
		{
			if (IsDress)
				selectDressIdx = value;
			else
				selectIdx = value;
		}
	}
	/// <summary>シリーズマスターデータリスト</summary>
	public List<SeriesMasterData> SeriesMasterDatas
	{
		// Creates the list on first access and keeps it, so callers never get null; SetSeriesDatas
		// appends to it.
		get { return seriesMaster = seriesMaster ?? new List<SeriesMasterData>(); }
	}
	/// <summary>デッキデータリスト</summary>
	public List<DeckOverAllData> DeckDatas
	{
		// Lazily creates whichever list the current mode needs; after ReleaseDressData sets the
		// dress list to null, the next dress-mode access starts an empty list.
		get { return IsDress ? (dressDeckDatas = dressDeckDatas ?? new List<DeckOverAllData>()) : (deckDatas = deckDatas ?? new List<DeckOverAllData>()); }
	}
	/// <summary>デッキ編成後変更カード</summary>
	public string ChangedCard { get; set; }
	/// <summary>デッキ編成前の表示用デッキ</summary>
	public DeckCardData CandidateDeck { get; set; }
	/// <summary>最新候補カード</summary>
	public UniRx.Tuple<int, string>? LatestCandidateCard { get { return latestCandidateCard; } set { latestCandidateCard = value; } }
	/// <summary>候補カードリスト</summary>
	public List<UniRx.Tuple<int, PartsType, string>> CandidateCardList { get { return candidateCardList; } }
	/// <summary>デッキカードカテゴリ</summary>
	public PartsType DeckCardCategory { get { return deckCardCategory; } set { deckCardCategory = value; } }
	/// <summary>デフォルトのボトムスカードID</summary>
	public string DefaultBottomsCardId { get { return defaultBottomsCardId; } }
	/// <summary>現在選択しているデッキがドレスデッキか</summary>
	public bool IsDress { get; set; }
	/// <summary>現在選択しているデッキ情報</summary>
	public DeckOverAllData SelectDeck { get { return DeckDatas[SelectIdx]; } }

	/// <summary>選択デッキのカード情報を返す</summary>
	public CardOverAllData[] GetSelectDeckCards()
	{
		// SelectDeck indexes DeckDatas with SelectIdx, so both must refer to the same mode.
		return SelectDeck.BaseDeckData.GetDeckCards();
	}

	/// <summary>
	/// 選択デッキの着せ替えIDを返す
	/// </summary>
	/// <returns>選択デッキの着せ替えID</returns>
	public int[] GetSelectDeckCostumeIds()
	{
		// The returned array is indexed by casting PartsType to int, one entry per part slot.
		CardOverAllData[] deckCards = GetSelectDeckCards();

		// When a single card covers tops and bottoms, the bottoms slot is given the tops card, so
		// both slots yield that card's costume ID.
		if (HasTopsAndBottoms())
			deckCards[(int)PartsType.Bottoms] = deckCards[(int)PartsType.Tops];

		return deckCards.Select(card => card.Values.CostumeId).ToArray();
	}

	/// <summary> 現在選択しているデッキにトップス&ボトムスのカードがあるか判定する </summary>
	public bool HasTopsAndBottoms()
	{
		return SelectDeck.BaseDeckData.HasTopsAndBottomsCard();
	}

	/// <summary>
	/// 選択された候補カードを追加する
	/// </summary>
	/// <param name="selectCardId">選択されたカードID</param>
	/// <param name="isLatest">最新の候補カードか</param>
	/// <param name="isRecommend">推奨カードの候補化か</param>
	public void AddCandidateCard(string selectCardId, bool isLatest = true, bool isRecommend = false)
	{
		// The deck index and part come from the current SelectIdx and DeckCardCategory, so callers
		// set DeckCardCategory first, as GenreRecommend and PrevDressDeck do before each call.
		UniRx.Tuple<int, PartsType, string> candidate = UniRx.Tuple.Create(SelectIdx, DeckCardCategory, selectCardId);

		if (isLatest)
			latestCandidateCard = UniRx.Tuple.Create(SelectIdx, selectCardId);

		// Finds any earlier pick for the same deck and slot so the new pick replaces it.
		var oldCardData = CandidateCardList.FirstOrDefault(card => card.Item1 == candidate.Item1 && card.Item2 == candidate.Item2);
		if (!oldCardData.Equals(null) || oldCardData.Equals(default(UniRx.Tuple<int, PartsType, string>)))
			CandidateCardList.Remove(oldCardData);

		//置き換えカードと編成中のカードが同じであれば追加しない
		CardOverAllData selectDeckCard = GetSelectDeckCards()[(int)candidate.Item2];
		// Picking the card already in that slot leaves no candidate, which cancels an earlier swap
		// for it; recommendation passes skip this so every recommended part is recorded.
		if (selectDeckCard != null && selectDeckCard.Values.CardId == candidate.Item3 && !isRecommend)
			return;

		CandidateCardList.Add(candidate);
	}

	/// <summary>
	/// デッキの入れ替えがあるか判定
	/// </summary>
	/// <returns>デッキカード入れ替え確認結果</returns>
	public bool CheckHasChangeCard()
	{
		// Returns true at the first candidate whose card differs from the one in its deck slot;
		// slots that hold no card are skipped, and an empty candidate list gives false.
		bool hasChange = false;
		foreach (var card in CandidateCardList)
		{
			var deckCards = DeckDatas[card.Item1].BaseDeckData.GetDeckCards();
			CardOverAllData deckCard = deckCards[(int)card.Item2];

			if (deckCard == null)
				continue;

			if (card.Item3 != deckCard.Values.CardId)
			{
				hasChange = true;
				break;
			}
		}

		return hasChange;
	}

	/// <summary> 候補カードリストをリセットする</summary>
	public void CandidateCardListReset()
	{
		CandidateDeck = null;
		CandidateCardList.Clear();
	}
	
	/// <summary>デッキマスターデータを更新する</summary>
	public void GetCardDeckMaster(Action finished, Action<NetworkError> errFinished)
	{
		// The constructor receives the static flag, so the series master is requested until one
		// response has succeeded.
		var command = new NwCmdCardDeckList(isGetSeriesMaster);

		// Stores the main deck ID and appends the series entries, then clears the flag that
		// IsGetMasterFinished reads.
		command.SucceededEvent = data =>
		{
			SetDeckData(data);

			isGetSeriesMaster = false;
		};
		NetworkManager.ExecCmd(command, error =>
		{
			// A null error means success and only finished runs; otherwise only errFinished runs
			// with the error.
			if (error == null)
			{
				finished.Invoke();
				return;
			}
			errFinished.Invoke(error);

		});
	}

	/// <summary>
	/// デッキの中にカードが含まれているのか調べる
	/// </summary>
	/// <param name="cardId">調べるカードID</param>
	/// <returns>デッキの中にカードが含まれているか(true：含まれている,false：含まれていない）</returns>
	public bool IncludeCard(string cardId)
	{
		// Checks each deck in the current mode's list only, stopping at the first deck that
		// contains the card.
		bool includeCard = false;

		foreach (var deck in DeckDatas)
		{
			if (deck.BaseDeckData.CheckInclude(cardId))
			{
				includeCard = true;
				break;
			}
		}

		return includeCard;
	}

	/// <summary>
	/// 推奨ブランド選択時の編成中デッキ入れ替え処理
	/// </summary>
	/// <param name="selectGenreId">選択ブランドのジャンルID</param>
	public void GenreRecommend(int selectGenreId)
	{
		// Accessory and shoes are always recommended as the best card for their category; the tops
		// area is decided afterwards.
		CardOverAllData accessory = GetRecommend(selectGenreId, CategoryType.Accessory);
		DeckCardCategory = PartsType.Accessory;
		AddCandidateCard(accessory.Values.CardId, false, true);

		CardOverAllData shoes = GetRecommend(selectGenreId, CategoryType.Shoes);
		DeckCardCategory = PartsType.Shoes;
		AddCandidateCard(shoes.Values.CardId, false, true);

		CardOverAllData TopsBottoms = GetRecommend(selectGenreId, CategoryType.TopsBottoms);
		CardOverAllData Tops = GetRecommend(selectGenreId, CategoryType.Tops);
		CardOverAllData Bottoms = GetRecommend(selectGenreId, CategoryType.Bottoms);
		
		// With no one-piece card at all, tops and bottoms are recommended separately.
		if (TopsBottoms == null)
		{
			//ワンピースがない場合はトップス、ボトムスのAP推奨で編成
			DeckCardCategory = PartsType.Tops;
			AddCandidateCard(Tops.Values.CardId, false, true);
			DeckCardCategory = PartsType.Bottoms;
			AddCandidateCard(Bottoms.Values.CardId, false, true);
		}
		else if (TopsBottoms.Values.Genre == selectGenreId && Tops.Values.AppealPoint + Bottoms.Values.AppealPoint < TopsBottoms.Values.AppealPoint)
		{
			//ワンピースのジャンルIDが選択したジャンルIDと一致し、トップスとボトムスのアピールポイント合計より高ければワンピース編成
			DeckCardCategory = PartsType.Tops;
			AddCandidateCard(TopsBottoms.Values.CardId, false, true);
		}
		else
		{
			// Example: a one-piece of another genre with AP 600 against tops 300 and bottoms 250
			// of the selected genre takes this branch, so the matching separate parts win despite
			// the lower 550 total.
			if (Tops.Values.Genre == selectGenreId || Bottoms.Values.Genre == selectGenreId)
			{
				//トップステーブルもしくはボトムステーブルのジャンルIDと一致していたら、ドレスのパーツ個別のAP推奨で編成
				DeckCardCategory = PartsType.Tops;
				AddCandidateCard(Tops.Values.CardId, false, true);
				DeckCardCategory = PartsType.Bottoms;
				AddCandidateCard(Bottoms.Values.CardId, false, true);
			}
			else if (Tops.Values.AppealPoint + Bottoms.Values.AppealPoint >= TopsBottoms.Values.AppealPoint)
			{
				//トップス単体とボトムス単体のアピールポイント合計は推奨ワンピースより高い場合はドレスのパーツ個別のAP推奨で編成
				DeckCardCategory = PartsType.Tops;
				AddCandidateCard(Tops.Values.CardId, false, true);
				DeckCardCategory = PartsType.Bottoms;
				AddCandidateCard(Bottoms.Values.CardId, false, true);
			}
			else
			{
				//推奨ワンピースのアピールポイントがトップスとボトムスの合計より高い場合は推奨ワンピース編成
				DeckCardCategory = PartsType.Tops;
				AddCandidateCard(TopsBottoms.Values.CardId, false, true);
			}
		}
	}

	/// <summary>
	/// 推奨カード選択時、ひとつ前のドレスのパーツを編成する
	/// </summary>
	/// <param name="prevDeck">ひとつ前のデッキ</param>
	public void PrevDressDeck(DeckOverAllData prevDeck)
	{
		// Each part is given the previous deck's card; the slot is set before each call because
		// AddCandidateCard reads DeckCardCategory.
		DeckCardCategory = PartsType.Accessory;
		AddCandidateCard(prevDeck.BaseDeckData.AccessoryCardId, false, true);
		DeckCardCategory = PartsType.Tops;
		AddCandidateCard(prevDeck.BaseDeckData.TopsCardId, false, true);

		CardOverAllData topsCard = SingletonClass<CardDataManager>.Instance.GetCardData(prevDeck.BaseDeckData.TopsCardId);
		// A one-piece in the tops slot also covers bottoms, so the previous bottoms card is added
		// only when the tops card is a separate top.
		if (topsCard.Values.Category != (int)CategoryType.TopsBottoms)
		{
			DeckCardCategory = PartsType.Bottoms;
			AddCandidateCard(prevDeck.BaseDeckData.BottomsCardId, false, true);
		}

		DeckCardCategory = PartsType.Shoes;
		AddCandidateCard(prevDeck.BaseDeckData.ShoesCardId, false, true);
	}
	/// <summary>
	/// 推奨カードを返す
	/// </summary>
	/// <param name="selectGenreId">選択ブランドのジャンルID</param>
	/// <param name="category">推奨カテゴリー</param>
	/// <returns>推奨カード（該当カテゴリーのカードがなければnull）</returns>
	public CardOverAllData GetRecommend(int selectGenreId, CategoryType category)
	{
		// Keeps only cards of the requested category; if there are none the caller gets null.
		IEnumerable<CardOverAllData> cards = SingletonClass<CardDataManager>.Instance.CardList.Where(card => card.Values.Category == (int)category);
		if (cards.Count() == 0)
			return null;

		IEnumerable<CardOverAllData> selectGenreCards = cards.Where(card => card.Values.Genre == selectGenreId);
		// With no card of the selected genre, the highest-AP card of the category is used instead.
		if (selectGenreCards.Count() == 0)
			return cards.FirstMax(card => card.Values.AppealPoint);

		// Example: genre matches with AP 200, 350, 350 give maxValue 350, and the first of the two
		// 350 cards in CardList order is returned.
		int maxValue = selectGenreCards.Select(card => card.Values.AppealPoint).Max();
		return selectGenreCards.First(selectCard => selectCard.Values.AppealPoint.Equals(maxValue));
	}

	/// <summary>
	/// デッキのカード情報をロード
	/// </summary>
	/// <param name="deckData">デッキ情報</param>
	public void LoadDeckCards(DeckCardData deckData)
	{
		// Loads base data for all four part slots of the given deck.
		SingletonClass<CardDataManager>.Instance.LoadBaseData(deckData.AccessoryCardId);
		SingletonClass<CardDataManager>.Instance.LoadBaseData(deckData.TopsCardId);
		SingletonClass<CardDataManager>.Instance.LoadBaseData(deckData.BottomsCardId);
		SingletonClass<CardDataManager>.Instance.LoadBaseData(deckData.ShoesCardId);
	}

	/// <summary> バトルに付けるデッキ情報を設定 </summary>
	public void InitSettingsDatas(NwDataTitleGetUser.OutParameter.Deck[] baseDeckDatas)
	{
		// Writes the normal deck list directly, whatever IsDress is; an existing list is emptied
		// rather than replaced.
		if (deckDatas == null)
			deckDatas = new List<DeckOverAllData>();
		else if (deckDatas.Count > 0)
			deckDatas.Clear();

		// Pending candidates point at deck indices of the old list, so they are discarded with it.
		CandidateCardListReset();

		int len = baseDeckDatas.Length;
		for (int i = 0; i < len; i++)
		{
			DeckOverAllData overAll = new DeckOverAllData();
			overAll.SetBaseDeckData(baseDeckDatas[i]);
			deckDatas.Add(overAll);
		}
	}

	/// <summary> 編成中のデッキを更新する </summary>
	public void UpdateAllBaseDeckData(NwDataCardDeckUpdate.OutParameter.UpdateDeck[] baseDeckDatas)
	{
		foreach (var updateData in baseDeckDatas)
		{
			// Matches server decks to stored decks by deck ID, not by position, within the current
			// mode's list.
			var updateDeck = DeckDatas.Where(x => x.BaseDeckData.DeckId == updateData.deck_id).FirstOrDefault();
			updateDeck.SetBaseDeckData(updateData);
		}
	}
	/// <summary> ドレスデッキを更新する </summary>
	public void UpdateAllBaseDeckData(NwDataDressDeckUpdate.OutParameter.UpdateDeck[] updateDeckDatas)
	{
		foreach (var updateData in updateDeckDatas)
		{
			var updateDeck = DeckDatas.Where(x => x.BaseDeckData.DeckId == updateData.deck_id).FirstOrDefault();
			updateDeck.SetBaseDeckData(updateData);
		}
	}

	/// <summary> 進化したカードでデッキ情報を更新 </summary>
	public void UpdateDeckEvolutionCard(NwDataCardEvolutionPlay.OutParameter.EvolutionCardData evolutionCard)
	{
		var category = (CategoryType)evolutionCard.category;
		var cardId = evolutionCard.card_id;

		// Uses the normal list and assumes the deck at index i has deck ID i + 1; each deck named
		// in the response gets the evolved card in that category's slot.
		for (int i = 0; i < deckDatas.Count; i++)
		{
			if (evolutionCard.deck_id_list.FirstOrDefault(deck => deck.deck_id == (i + 1)) != null)
				deckDatas[i].BaseDeckData.Set(category, cardId);
		}
	}

	/// <summary> デッキのAP情報を設定 </summary>
	public void SetDeckAPBonus(NwDataLiveDeckSelect.OutParameter nwData)
	{
		// Goes through the property, so the ID is stored for whichever mode IsDress selects.
		MainDeckId = nwData.main_deck_id;

		int len = nwData.deck_list.Length;
		for (int i = 0; i < len; i++)
		{
			// AP data is matched to decks by position, and every deck gets the same my-room and
			// birthday bonus values.
			DeckDatas[i].SetDeckApData(nwData.deck_list[i], nwData.myroom_bonus_ap, nwData.birthday_bonus_ap);
		}
	}

	/// <summary> デッキのデータを設定 </summary>
	public void SetDeckData(NwDataCardDeckList.OutParameter nwData)
	{
		SetMainDeckId(nwData.user_data);
		SetSeriesDatas(nwData.series_master_list);
	}

	/// <summary> ドレスデッキ情報を格納する </summary>
	public void SetDressDeckData(NwDataDressDeckInfo.OutParameter.Deck[] deckList)
	{
		// ReleaseDressData sets IsDress to false and drops the old dress list, so IsDress has to
		// be set afterwards; the DeckDatas getter then creates a fresh dress list to fill.
		ReleaseDressData();

		if (!IsDress)
			IsDress = true;
		
		for (int i = 0; i < deckList.Length; i++)
		{
			DeckOverAllData overAll = new DeckOverAllData();
			overAll.SetBaseDeckData(deckList[i]);
			DeckDatas.Add(overAll);
		}
	}

	/// <summary> デッキ情報の追加処理 </summary>
	public void AddDeckData(int deckId, string newDeckCardList)
	{
		// The comma-separated card IDs are split and stored for the new deck, which is appended to
		// the current mode's list.
		string[] newDeckList = newDeckCardList.CSVSplit();
		DeckOverAllData addDeck = new DeckOverAllData();
		addDeck.BaseDeckData.Set(deckId, newDeckList);
		DeckDatas.Add(addDeck);
	}

	/// <summary> デッキIDを設定する </summary>
	void SetMainDeckId(NwDataCardDeckList.OutParameter.UserData nwData)
	{
		MainDeckId = nwData.main_deck_id;
	}
	/// <summary> シリーズデータを設定する </summary>
	void SetSeriesDatas(NwDataCardDeckList.OutParameter.SeriesMaster[] nwSeriesDatas)
	{
		foreach (var nwData in nwSeriesDatas)
		{
			SeriesMasterData seriesData = new SeriesMasterData();
			seriesData.SetSeriesData(nwData.series_id, nwData.bonus_ap);
			SeriesMasterDatas.Add(seriesData);
		}
	}

	/// <summary> デッキを更新する</summary>
	public void PushAllDecksUpdate(List<DeckOverAllData> deckDataList, Action finished)
	{
		List<string> updateDeckList = new List<string>();

		// Loops over the stored deck count but reads deckDataList at the same index, so the passed
		// list is expected to have at least that many decks in the same order.
		for (int i = 0; i < DeckDatas.Count; i++)
		{
			string updateDeckText = string.Empty;
			updateDeckText = string.Format(deckUpdateFormat,
										deckDataList[i].BaseDeckData.AccessoryCardId,
										deckDataList[i].BaseDeckData.TopsCardId,
										deckDataList[i].BaseDeckData.BottomsCardId,
										deckDataList[i].BaseDeckData.ShoesCardId);

			updateDeckList.Add(updateDeckText);
		}

		// The same string list goes to the normal or the dress update command depending on
		// IsDress.
		if (!IsDress)
		{
			//デッキ編成を更新
			PushDeckUpdate(updateDeckList, finished);
		}
		else
		{
			PushDressDeckUpdate(updateDeckList, finished);
		}
	}

	/// <summary> デッキを更新する</summary>
	public void PushDeckUpdate(DeckOverAllData deckData, Action finished)
	{
		PushDeckUpdate(deckData.BaseDeckData.AccessoryCardId,
					deckData.BaseDeckData.TopsCardId,
					deckData.BaseDeckData.BottomsCardId,
					deckData.BaseDeckData.ShoesCardId, finished);
	}

	/// <summary> デッキを更新する</summary>
	public void PushDeckUpdate(string accessory, string tops, string bottoms, string shoes, Action finished)
	{
		List<string> updateDeckList = new List<string>();

		for (int i = 0; i < DeckDatas.Count; i++)
		{
			string updateDeckText = string.Empty;
			// Only the selected deck gets a card string; every other position is sent as an empty
			// string, so the list length still equals the deck count.
			if (SelectIdx == i)
				updateDeckText = string.Format(deckUpdateFormat, accessory, tops, bottoms, shoes);

			updateDeckList.Add(updateDeckText);
		}

		if (!IsDress)
		{
			//デッキ編成を更新
			PushDeckUpdate(updateDeckList, finished);
		}
		else
		{
			PushDressDeckUpdate(updateDeckList, finished);
		}
	}

	/// <summary> デッキ編成の更新情報を送る</summary>
	void PushDeckUpdate(List<string> updateDeckList, Action finished)
	{
		var command = new NwCmdCardDeckUpdate(updateDeckList);

		// The server's updated decks are applied by deck ID when a response body is present.
		command.SucceededEvent = data =>
		{
			if (data != null)
			{
				UpdateAllBaseDeckData(data.update_deck_list);
			}
		};

		NetworkManager.ExecCmd(command, err =>
		{
			// On success the callback runs before the candidate list is cleared; on error the
			// error goes to NwErrorProcess.Analyze and finished is not called.
			if (err == null)
			{
				finished.Invoke();
				CandidateCardListReset();
			}
			else
			{
				NwErrorProcess.Analyze(err, null);
			}
		});
	}


	/// <summary> ドレスデッキに付けているドレスの情報を更新する </summary>
	void PushDressDeckUpdate(List<string> updateDeckList, Action finished)
	{
		// Same flow as the normal deck push, but with the dress update command and dress update
		// payload.
		var command = new NwCmdDressDeckUpdate(updateDeckList);

		command.SucceededEvent = data =>
		{
			if (data != null)
			{
				UpdateAllBaseDeckData(data.update_deck_list);
			}
		};

		NetworkManager.ExecCmd(command, err =>
		{
			if (err == null)
			{
				finished.Invoke();
				CandidateCardListReset();
			}
			else
			{
				NwErrorProcess.Analyze(err, null);
			}
		});
	}

	/// <summary> ドレスデッキ情報を開放する </summary>
	public void ReleaseDressData()
	{
		// Always leaves the manager in normal mode, even when there is no dress list to release.
		IsDress = false;

		// Each entry is nulled, the list cleared and then set to null, so the next dress-mode
		// access to DeckDatas starts an empty list.
		if (dressDeckDatas != null && dressDeckDatas.Count > 0)
		{
			for (int i = 0; i < dressDeckDatas.Count; i++)
			{
				dressDeckDatas[i] = null;
			}
			dressDeckDatas.Clear();
			dressDeckDatas = null;
		}
	}
}
