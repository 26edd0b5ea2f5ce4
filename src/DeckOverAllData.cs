/*
 * Holds one outfit deck in two parts: the card slots (DeckCardData) and the AP breakdown
 * (DeckAPData). It also derives bonus figures from the cards in those slots. Slot cards are read
 * through BaseDeckData.GetDeckCards(), an array indexed by casting PartsType, or the private
 * SeriesEffective, to int. When the Tops card has the TopsBottoms category it stands for both
 * upper and lower wear, so most helpers skip or null the Bottoms slot before counting.
 * GetComboValue dispatches to series, oshimen or brand/genre helpers, and each of them returns a
 * dictionary whose key 0 holds the value used for bonus AP. The Set methods overwrite the held
 * data from another instance or from network responses.
 */
using System.Collections.Generic;
using System.Linq;

public class DeckOverAllData
{
    /// <summary>
    /// シリーズ違いの変動APを扱うための定数
    /// チェック簡易化のためトップスボトムス値を除外している
    /// </summary>
    private enum SeriesEffective
    {
        /// <summary>
        /// Members are cast to int and used directly as indices into GetDeckCards(), so each value
        /// has to be the array index of the matching slot. Accessory has no member, so IsSeriesComp
        /// never compares the accessory's series.
        /// </summary>
        Tops = 1,
        Bottoms = 2,
        Shoes = 3,
    }

    #region メンバ変数

    /// <summary>
    /// 基本編成データ
    /// </summary>
    private DeckCardData baseDeckData;

    /// <summary>
    /// AP表示データ
    /// </summary>
    private DeckAPData deckAPData;

    #endregion

    #region 初期化

    /// <summary>
    /// Both fields are assigned only in the constructors and exposed through get-only properties,
    /// so every later change goes through the holders' own Set methods.
    /// </summary>
    public DeckOverAllData()
    {
        // 初期化
        baseDeckData = new DeckCardData();
        deckAPData = new DeckAPData();
    }

    /// <summary>
    /// Builds fresh DeckCardData and DeckAPData holders and fills them field by field through Set,
    /// instead of reusing the source's holder instances.
    /// </summary>
    public DeckOverAllData(DeckOverAllData deckData)
    {
        // 初期化
        baseDeckData = new DeckCardData();
        deckAPData = new DeckAPData();

        // ディープコピー
        this.BaseDeckData.Set(deckData.BaseDeckData.DeckId, deckData.BaseDeckData.AccessoryCardId, deckData.BaseDeckData.TopsCardId,
                              deckData.BaseDeckData.BottomsCardId, deckData.BaseDeckData.ShoesCardId);

        // Set takes its values by position, so this argument order must match the parameter order
        // of DeckAPData.Set; SetDeckOverAllData passes them in the same order.
        this.DeckAPData.Set(deckData.DeckAPData.TotalAp, deckData.DeckAPData.DeckAp, deckData.DeckAPData.TotalAPBonus, deckData.DeckAPData.SeriesBonusAp,
                            deckData.DeckAPData.BrandBonusAp, deckData.DeckAPData.GenreBonusAp, deckData.DeckAPData.EventCostumeBonusAp, deckData.DeckAPData.OshimenBonusAp,
                            deckData.DeckAPData.WeeklyBonusType, deckData.DeckAPData.WeeklyBonusAp, deckData.DeckAPData.MyRoomBonusAp, deckData.DeckAPData.BirthDayBonusAp,
                            deckData.DeckAPData.DiscordanceAp, deckData.DeckAPData.LimitedApAttention);
    }

    /// <summary>
    /// 基本編成データ
    /// </summary>
    public DeckCardData BaseDeckData
    {
        get { return baseDeckData; }
    }

    /// <summary>
    /// AP表示データ
    /// </summary>
    public DeckAPData DeckAPData
    {
        get { return deckAPData; }
    }

    #endregion

    #region 編成ステータス計算用ヘルパ

    /// <summary>
    /// 編成に含まれるカードのシリーズID
    /// </summary>
    public int SeriesCompId
    {
        get
        {
            // A series ID of 0 on Tops already makes IsSeriesComp false, so 0 here means no
            // complete series whichever way it arises.
            if (IsSeriesComp == false)
                return 0;
            return this.BaseDeckData.GetDeckCards()[(int)PartsType.Tops].Values.SeriesId;
        }
    }
    /// <summary>
    /// シリーズコンプしているかどうか
    /// </summary>
    public bool IsSeriesComp
    {
        get
        {
            var seriesComp = true;
            var comboSeriesId = -1;
            var tops = this.BaseDeckData.GetDeckCards()[(int)PartsType.Tops];
            var category = tops.Values.Category;
            // A TopsBottoms Tops or a Tops with series 0 ends the check at once, so a one-piece
            // outfit never counts as a series set.
            if (category == (int)CategoryType.TopsBottoms || tops.Values.SeriesId == 0)
            {
                // トップスの情報をもとに、トップスとボトムスが一体の服なら除外
                return false;
            }
            comboSeriesId = tops.Values.SeriesId;
            // Tops is skipped because it is the reference value, and Bottoms then Shoes must each
            // carry the same series ID. For example, Tops 12, Bottoms 12 and Shoes 30 stops at
            // Shoes and returns false.
            foreach (SeriesEffective seriesEffective in System.Enum.GetValues(typeof(SeriesEffective)))
            {
                if (seriesEffective == SeriesEffective.Tops)
                {
                    continue;
                }
                else if (comboSeriesId != this.BaseDeckData.GetDeckCards()[(int)seriesEffective].Values.SeriesId)
                {
                    seriesComp = false;
                    break;
                }
            }
            return seriesComp;
        }
    }

    /// <summary>
    /// ブランドでコンプしているかどうか
    /// </summary>
    public bool IsBrandComp
    {
        get
        {
            var tops = this.BaseDeckData.GetDeckCards()[(int)PartsType.Tops];
            var brandId = tops.Values.Brand;
            if (brandId == 0)
            {
                return false;
            }
            // Counts non-null cards that share the Tops brand and requires that count to equal the
            // number of PartsType members. Every slot, accessory included, must therefore be
            // filled with that brand, and any empty slot makes the result false.
            return (this.BaseDeckData.GetDeckCards().Count(card => card != null && card.Values.Brand == brandId) == System.Enum.GetValues(typeof(PartsType)).Length);
        }
    }

    /// <summary>
    /// ボーナスを除いた編成の合計APを求める
    /// </summary>
    public int GetBaseDeckAP()
    {
        var deckAP = 0;
        var cards = this.baseDeckData.GetDeckCards();
        for (var i = 0; i < cards.Length; i++)
        {
            // With a TopsBottoms Tops, the Bottoms card's AP is left out. For example, Tops 100
            // (TopsBottoms), Bottoms 50, Shoes 30 and Accessory 20 give 150 instead of 200.
            if (cards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms && i == (int)PartsType.Bottoms)
            {
                continue;
            }
            deckAP += cards[i].Values.AppealPoint;
        }
        return deckAP;
    }

    /// <summary>
    /// ボーナスカテゴリーごとのボーナスAPの計算に使用する値をボーナス情報に応じて、キーと値のセットで返す
    /// </summary>
    public Dictionary<int, int> GetComboValue (DeckBonus bonusType)
	{
        // Any bonus type other than Series or Oshimen goes to the brand/genre helper, which reads
        // Genre only for DeckBonus.Genre and Brand for every other value.
        if (bonusType == DeckBonus.Series)
        {
            return GetSeriesComboValue();
        }
        else if (bonusType == DeckBonus.Oshimen)
        {
            return GetIdolBonus();
        }
        else
        {
            return GetBrandOrGenreBonus(bonusType);
        }
	}

    /// <summary>
    /// 現在のデッキ情報から、パーソナル一致している枚数を返す
    /// </summary>
    public int PersonalMatchCount()
    {
        var cards = this.baseDeckData.GetDeckCards();
        // The Bottoms entry is set to null in the array returned by GetDeckCards, so the Count
        // below skips it for a one-piece Tops.
        if (cards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms)
        {
            cards[(int)PartsType.Bottoms] = null;
        }
        return cards.Count(card => card != null && card.IsMatchPersonal);
    }

    /// <summary>
    /// 編集に使用する、編集中のデッキ情報から現在揃えて有効になっているボーナスが効いている対象のみのPartsTypeを取得する
    /// </summary>
    public List<PartsType> GetEditBonusPartsTypes(DeckBonus bonusType)
    {
        var resultList = new List<PartsType> { };
        var cards = this.baseDeckData.GetDeckCards();
        // Unlike GetIdolBonus, this branch does not drop Bottoms for a TopsBottoms Tops, so a
        // matching Bottoms card is still listed.
        if (bonusType == DeckBonus.Oshimen)
        {
            foreach (var card in cards)
            {
                if (card != null && card.IsMatchOshimen)
                {
                    resultList.Add(card.GetPartsType());
                }
            }
            return resultList;
        }
        //ここから下はシリーズ・ブランド・ジャンルのみ
        var ids = GetIds(bonusType, cards);
        // GetIds returns an empty list for any bonus type besides Series, Brand and Genre, and
        // also when no card has a non-zero ID. Either way no part is returned.
        if (ids.Count == 0)
        {
            return resultList;
        }
        // Tallies how many cards carry each ID; duplicates in ids are what make a bonus active.
        var idCountDictionary = new Dictionary<int, int>();
        foreach (var id in ids)
        {
            if (idCountDictionary.ContainsKey(id))
            {
                idCountDictionary[id]++;
            }
            else
            {
                idCountDictionary.Add(id, 1);
            }
        }
        var max = idCountDictionary.Values.Max();
        // Keeps every ID tied for the highest count, but only if that count is above 1. For
        // example, series 5,5,7,7 keeps both 5 and 7, while 5,7,9 gives max 1 and keeps none.
        var aimIds = idCountDictionary.Keys.Where(key => idCountDictionary[key] == max && max > 1).ToArray();
        foreach (var aimId in aimIds)
        {
            var selectCards = new List<CardOverAllData> { };
            if (bonusType == DeckBonus.Series)
            {
                selectCards = cards.Where(card => card != null && card.Values.SeriesId == aimId).ToList();
            }
            else if (bonusType == DeckBonus.Brand)
            {
                selectCards = cards.Where(card => card != null && card.Values.Brand == aimId).ToList();
            }
            else if (bonusType == DeckBonus.Genre)
            {
                selectCards = cards.Where(card => card != null && card.Values.Genre == aimId).ToList();
            }
            // Parts are appended grouped by ID. A card matches only one ID per bonus type, so no
            // part is listed twice.
            foreach (var targetCard in selectCards)
            {
                var partsType = targetCard.GetPartsType();
                resultList.Add(partsType);
            }
        }
        return resultList;
    }

    /// <summary>
    /// 身に着けたときのデッキ情報から選ばれたボーナスが対象になっているPartsTypeを取得する
    /// </summary>
    public List<PartsType> GetSelectBonusPartsTypes(DeckBonus bonusType, params int[] aimIds)
    {
        var resultList = new List<PartsType> { };
        var cards = this.baseDeckData.GetDeckCards();
        if (bonusType == DeckBonus.Oshimen)
        {
            foreach (var card in cards)
            {
                // Like the edit version, empty slots are skipped.
                if (card != null && card.IsMatchOshimen == true)
                {
                    resultList.Add(card.GetPartsType());
                }
            }
            return resultList;
        }
        //ここから下はシリーズ・ブランド・ジャンルのみ
        var ids = GetIds(bonusType, cards);
        if (ids.Count == 0)
        {
            return resultList;
        }
        // Here the IDs come from the caller and are not tallied, so a single matching card is
        // enough to list its part. Passing the same ID twice lists its parts twice. The earlier
        // ids check only requires that some card has a non-zero value.
        foreach (var aimId in aimIds)
        {
            var selectCards = new List<CardOverAllData> { };
            if (bonusType == DeckBonus.Series)
            {
                selectCards = cards.Where(card => card != null && card.Values.SeriesId == aimId).ToList();
            }
            else if (bonusType == DeckBonus.Brand)
            {
                selectCards = cards.Where(card => card != null && card.Values.Brand == aimId).ToList();
            }
            else if (bonusType == DeckBonus.Genre)
            {
                selectCards = cards.Where(card => card != null && card.Values.Genre == aimId).ToList();
            }
            foreach (var targetCard in selectCards)
            {
                var partsType = targetCard.GetPartsType();
                resultList.Add(partsType);
            }
        }
        return resultList;
    }

    /// <summary>
    /// 編成情報から現在のコーデ情報をbonusTypeに応じて取得する
    /// </summary>
    private List<int> GetIds(DeckBonus bonusType, CardOverAllData[] cards )
    {
        // Returns one entry per non-null card with a non-zero value, duplicates kept, in slot
        // order. Other bonus types get an empty list.
        var ids = new List<int> { };
        if (bonusType == DeckBonus.Series)
        {
            ids = cards.Where(card => card != null && card.Values.SeriesId != 0).Select(card => card.Values.SeriesId).ToList();
        }
        else if (bonusType == DeckBonus.Brand)
        {
            ids = cards.Where(card => card != null && card.Values.Brand != 0).Select(card => card.Values.Brand).ToList();
        }
        else if (bonusType == DeckBonus.Genre)
        {
            ids = cards.Where(card => card != null && card.Values.Genre != 0).Select(card => card.Values.Genre).ToList();
        }
        return ids;
    }

    /// <summary>
    /// シリーズボーナスの計算に使用するデータを取得し、アクセサリー以外でシリーズが重なっている数をキー「0」にセットして返す
    /// トップスがトップスボトムスの場合は「0:0」をセットする
    /// </summary>
    private Dictionary<int, int> GetSeriesComboValue()
    {
        var resultData = new Dictionary<int, int>();
        var isTopsBottoms = false;

        // トップスがトップスボトムスだったらボトムスは無視する
        var cards = this.baseDeckData.GetDeckCards();
        // A TopsBottoms Tops makes the series result {0:0} no matter what the other cards are.
        if (cards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms)
        {
            isTopsBottoms = true;
            cards[(int)PartsType.Bottoms] = null;
        }

        // トップスとボトムス値がトップスボトムスだった場合は現在のボーナスを持たない
        if (isTopsBottoms)
        {
            resultData.Add(0, 0);
            return resultData;
        }

        // シリーズIDでまとめる
        var series = new HashSet<int>();
        // Cards are filtered by Accessory category, not by slot position, and cards with series 0
        // are dropped next.
        var validParts = cards.Where(card => card != null && card.Values.Category != (int)CategoryType.Accessory).ToArray();
        var comboSeriesParts = validParts.Where(part => part.Values.SeriesId != 0).Select(part => part.Values.SeriesId).ToArray();
        // Starts at 1 when any series ID exists, then adds 1 each time HashSet.Add meets a
        // repeated ID. The value is therefore the number of IDs minus the distinct IDs, plus 1.
        // For example, 5,5,7 gives 2, 5,5,5 gives 3 and 5,7,9 gives 1.
        var countIds = comboSeriesParts.Count() > 0 ? 1 : 0;
        resultData.Add(0, countIds);
        foreach (var seriesId in comboSeriesParts)
        {
            if (!series.Add(seriesId))
            {
                resultData[0]++;
            }
        }

        return resultData;
    }

    /// <summary>
    /// 推しメンボーナスの枚数をキー「0」にセットして返す
    /// </summary>
    private Dictionary<int, int> GetIdolBonus()
    {
        var dictionaryData = new Dictionary<int, int>();
        var cards = this.baseDeckData.GetDeckCards();
        // Bottoms is nulled for a one-piece Tops so it cannot add to the oshimen count stored
        // under key 0.
        if (cards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms)
        {
            cards[(int)PartsType.Bottoms] = null;
        }
        var bonusCount = cards.Count(card => card != null && card.IsMatchOshimen);
        dictionaryData.Add(0, bonusCount);
        return dictionaryData;
    }

    /// <summary>
    /// ブランド、ジャンルのAP計算に使用するデータを取得し、
    /// ボーナスの値をキー「0」(同数の2種類が揃っている場合は「1」にも)にセットしたDictionaryを返す
    /// </summary>
    /// <returns>ボーナス値</returns>
    private Dictionary<int, int> GetBrandOrGenreBonus(DeckBonus bonusType)
    {
        var isTopsBottoms = false;

        // トップスがトップスボトムスだったらボトムスは無視する
        var cards = this.baseDeckData.GetDeckCards();
        if (cards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms)
        {
            isTopsBottoms = true;
            cards[(int)PartsType.Bottoms] = null;
        }
        // ブランドジャンルで種類別でまとめる
        var idSet = new Dictionary<int, int>();
        for (var i = 0; i < cards.Length; i++)
        {
            if (cards[i] == null || (isTopsBottoms && i == (int)PartsType.Bottoms))
            {
                continue;
            }
            // Brand is read for every bonus type except Genre, and a value of 0 means the card has
            // no brand or genre and is not tallied.
            var id = (bonusType != DeckBonus.Genre) ? cards[i].Values.Brand : cards[i].Values.Genre;
            if (id == 0)
            {
                continue;
            }
            if (!idSet.ContainsKey(id))
            {
                idSet.Add(id, 1);
            }
            else
            {
                idSet[id]++;
            }
        }

        var resultData = new Dictionary<int, int>();
        // No card with a non-zero ID yields {0:0}.
        if (idSet.Count == 0)
        {
            // 種類別のカードがなければボーナスなし
            resultData.Add(0, 0);
            return resultData;
        }
        var kindsCount = idSet.Keys.Count;
        var maxBrandJenreCount = idSet.Values.Max();
        // Counts non-null cards, including those whose ID is 0, so a card without a brand or genre
        // still adds to the worn count.
        var wearingCardsCount = cards.Count(card => card != null);
        // Kinds can only equal worn cards when every worn card has a distinct non-zero ID, so
        // nothing repeats and the bonus is 0.
        if (kindsCount == wearingCardsCount)
        {
            // 種類ごとに一枚づつ
            resultData.Add(0, 0);
        }
        else if (kindsCount == 1 && maxBrandJenreCount >= 2)
        {
            // 同種類ですべてブランドが同じ
            resultData.Add(0, maxBrandJenreCount);
        }
        else if (maxBrandJenreCount == 1)
        {
            resultData.Add(0, 0);
        }
        else if (wearingCardsCount == System.Enum.GetValues(typeof(PartsType)).Length && kindsCount > 1)
        {
            // Reached only with every slot filled and at least two kinds. With exactly two kinds
            // of equal count, such as 2 and 2, both are reported under keys 0 and 1. A split like
            // 3 and 1 reports only the 3.
            if (kindsCount == 2)
            {
                if (idSet.Values.Min() == maxBrandJenreCount)
                {
                    resultData.Add(0, maxBrandJenreCount);
                    resultData.Add(1, maxBrandJenreCount);
                }
                else
                {
                    resultData.Add(0, maxBrandJenreCount);
                }
            }
            else
            {
                resultData.Add(0, maxBrandJenreCount);
            }
        }
        else if (wearingCardsCount == System.Enum.GetValues(typeof(PartsType)).Length - 1)
        {
            // With one card fewer than the PartsType count and no one-piece, the result is worn
            // cards minus 1. For a one-piece Tops, whose Bottoms was nulled, the highest count is
            // used. For example, A,A,B gives 2 either way.
            if (!isTopsBottoms)
            {
                resultData.Add(0, wearingCardsCount - 1);
            }
            else
            {
                resultData.Add(0, maxBrandJenreCount);
            }
        }
        else
        {
            resultData.Add(0, 0);
        }
        return resultData;
    }
    #endregion

    #region 編成ステータス情報上書き

    /// <summary>
    /// 引数で渡されたデータで上書きする
    /// </summary>
    public void SetDeckOverAllData(DeckOverAllData deckData)
    {
        // カード情報を上書き
        this.BaseDeckData.Set(deckData.BaseDeckData.AccessoryCardId, deckData.BaseDeckData.TopsCardId,
                              deckData.BaseDeckData.BottomsCardId, deckData.BaseDeckData.ShoesCardId);

        // The card IDs above are passed without a deck ID, unlike the copy constructor. The AP
        // values follow in the same positional order as the copy constructor.
        this.DeckAPData.Set(deckData.DeckAPData.TotalAp, deckData.DeckAPData.DeckAp, deckData.DeckAPData.TotalAPBonus, deckData.DeckAPData.SeriesBonusAp,
                            deckData.DeckAPData.BrandBonusAp, deckData.DeckAPData.GenreBonusAp,deckData.DeckAPData.EventCostumeBonusAp, deckData.DeckAPData.OshimenBonusAp,
                            deckData.DeckAPData.WeeklyBonusType, deckData.DeckAPData.WeeklyBonusAp, deckData.DeckAPData.MyRoomBonusAp, deckData.DeckAPData.BirthDayBonusAp,
                            deckData.DeckAPData.DiscordanceAp, deckData.DeckAPData.LimitedApAttention);
    }

    /// <summary>
    /// Titleのレスポンス値から 基本編成データを上書きする
    /// </summary>
    /// <param name="nwData">基準のデッキ情報</param>
    public void SetBaseDeckData(NwDataTitleGetUser.OutParameter.Deck nwData)
    {
        // カンマ区切りの文字列を分割
        string[] cardIds = CSVExtentions.CSVSplit(nwData.card_id_list);

        // 値設定
        this.BaseDeckData.Set(nwData.deck_id, cardIds);
    }

    /// <summary>
    /// CardDeckUpdateのレスポンス値から 基本編成データを上書きする
    /// </summary>
    public void SetBaseDeckData(NwDataCardDeckUpdate.OutParameter.UpdateDeck nwData)
    {
        // カンマ区切りの文字列を分割
        string[] cardIds = CSVExtentions.CSVSplit(nwData.card_id_list);

        // 値設定
        this.BaseDeckData.Set(nwData.deck_id, cardIds[(int)PartsType.Accessory],cardIds[(int)PartsType.Tops]
            ,cardIds[(int)PartsType.Bottoms],cardIds[(int)PartsType.Shoes]);
    }

	/// <summary>
	/// DressApp通信結果を反映
	/// </summary>
	/// <param name="nwData">Nw data.</param>
	public void SetBaseDeckData(NwDataDressDeckInfo.OutParameter.Deck nwData)
	{
		// カンマ区切りの文字列を分割
		string[] cardIds = CSVExtentions.CSVSplit(nwData.card_id_list);

		// 値設定
		this.BaseDeckData.Set(nwData.deck_id, cardIds);
	}

    /// <summary>
    /// DressApp通信結果を反映
    /// DressAppで編成変更を行ったときのレスポンスを反映するためのSetメソッド
    /// </summary>
    /// <param name="nwData">Nw data.</param>
    public void SetBaseDeckData(NwDataDressDeckUpdate.OutParameter.UpdateDeck nwData)
    {
        // カンマ区切りの文字列を分割
        string[] cardIds = CSVExtentions.CSVSplit(nwData.card_id_list);

        // 値設定
        this.BaseDeckData.Set(nwData.deck_id, cardIds);
    }

    /// <summary>
    /// 選択デッキ情報を上書きする
    /// </summary>
    public void SetDeckApData(NwDataLiveDeckSelect.OutParameter.Deck nwData, int myRoomBonusAp, int birthDayBonusAp )
    {
        // Response fields map by position: stage_bonus_ap fills the TotalAPBonus slot and
        // weekly_bonus_count fills the WeeklyBonusAp slot. The my-room and birthday bonuses come
        // from the caller, not from the response.
        this.DeckAPData.Set(nwData.total_ap, nwData.deck_ap, nwData.stage_bonus_ap, nwData.series_bonus_ap, 
                            nwData.brand_bonus_ap, nwData.genre_bonus_ap, nwData.event_costume_bonus_ap, nwData.oshimen_bonus_ap, 
                            nwData.weekly_bonus_type, nwData.weekly_bonus_count, myRoomBonusAp, birthDayBonusAp, nwData.discordance_total_ap,
                            nwData.limited_ap_attention);
    }
    #endregion
}
