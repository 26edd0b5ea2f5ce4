/// <summary>
/// Holds the AP breakdown of one deck: totals, each bonus component, the weekly bonus, discordance
/// and an attention message, all writable only through its Set methods. A full Set replaces every
/// figure, and SetEditAP replaces only the edit-time subset. GetAP reads one figure by DeckAPType,
/// and GetNwAPData packs the figures into the deck select network record.
/// </summary>
public class DeckAPData
{
    public int TotalAp
    {
        get;
        private set;
    }

    public int DeckAp
    {
        get;
        private set;
    }

    /// <summary>
    /// The stage bonus: it is filled from the stageBonus argument and written out as
    /// stage_bonus_ap.
    /// </summary>
    public int TotalAPBonus
    {
        get;
        private set;
    }

    public int SeriesBonusAp
    {
        get;
        private set;
    }

    public int BrandBonusAp
    {
        get;
        private set;
    }

    public int GenreBonusAp
    {
        get;
        private set;
    }

    public int OshimenBonusAp
    {
        get;
        private set;
    }

    public int EventCostumeBonusAp
    {
        get;
        private set;
    }

    /// <summary>
    /// The weekly bonus kind; it pairs with WeeklyBonusAp, which is a float and goes out as
    /// weekly_bonus_count.
    /// </summary>
    public int WeeklyBonusType
    {
        get;
        private set;
    }

    public float WeeklyBonusAp
    {
        get;
        private set;
    }

    public int BirthDayBonusAp
    {
        get;
        private set;
    }
    
    public int MyRoomBonusAp
    {
        get;
        private set;
    }

    public int DiscordanceAp
    {
        get;
        private set;
    }

    public string LimitedApAttention
    {
        get;
        private set;
    }

    /// <summary>
    /// Copies every figure from another instance through the full overload; a null source throws.
    /// </summary>
    public void Set(DeckAPData deckApData)
    {
        // The arguments follow the overload's order, where event costume comes before oshimen and
        // my room comes before birthday, unlike the property order.
        Set(deckApData.TotalAp
            , deckApData.DeckAp
            , deckApData.TotalAPBonus
            , deckApData.SeriesBonusAp
            , deckApData.BrandBonusAp
            , deckApData.GenreBonusAp
            , deckApData.EventCostumeBonusAp
            , deckApData.OshimenBonusAp
            , deckApData.WeeklyBonusType
            , deckApData.WeeklyBonusAp
            , deckApData.MyRoomBonusAp
            , deckApData.BirthDayBonusAp
            , deckApData.DiscordanceAp
            , deckApData.LimitedApAttention
        );
    }

    public void Set(int totalAp, int deckAp, int stageBonus, int seriesBonusAp, int brandBonusAp, int genreBonusAp
                        , int eventCostumeBonusAp, int oshimenBonusAp, int weeklyBonusType, float weeklyBonusAp
                            , int myRoomBonusAp, int birthDayBonusAp, int discordanceAp, string attention)
    {
        TotalAp = totalAp;
        DeckAp = deckAp;
        SeriesBonusAp = seriesBonusAp;
        BrandBonusAp = brandBonusAp;
        GenreBonusAp = genreBonusAp;
        EventCostumeBonusAp = eventCostumeBonusAp;
        OshimenBonusAp = oshimenBonusAp;
        WeeklyBonusType = weeklyBonusType;
        WeeklyBonusAp = weeklyBonusAp;
        MyRoomBonusAp = myRoomBonusAp;
        BirthDayBonusAp = birthDayBonusAp;
        DiscordanceAp = discordanceAp;
        TotalAPBonus = stageBonus;
        LimitedApAttention = attention;
    }

    /// <summary>
    /// The edit-time update leaves TotalAp, the weekly figures, birthday, my room, discordance and
    /// attention as they were, and resets the event costume bonus to 0.
    /// </summary>
    public void SetEditAP(int deckAp, int totalApBonus, int seriesBonusAp, int brandBonusAp, int genreBonusAp, int oshimenBonusAp)
    {
        DeckAp = deckAp;
        TotalAPBonus = totalApBonus;
        SeriesBonusAp = seriesBonusAp;
        BrandBonusAp = brandBonusAp;
        GenreBonusAp = genreBonusAp;
        OshimenBonusAp = oshimenBonusAp;
        EventCostumeBonusAp = 0;
    }

    /// <summary>
    /// Any DeckAPType value without a case here returns 0.
    /// </summary>
    public int GetAP(DeckAPType apType)
    {
        var bonusAP = 0;

        switch (apType) {
            case DeckAPType.Total:
                bonusAP = TotalAp;
                break;
            case DeckAPType.TotalBonus:
                bonusAP = TotalAPBonus;
                break;
            case DeckAPType.Deck:
                bonusAP = DeckAp;
                break;
            case DeckAPType.Series:
                bonusAP = SeriesBonusAp;
                break;
            case DeckAPType.Brand:
                bonusAP = BrandBonusAp;
                break;
            case DeckAPType.Genre:
                bonusAP = GenreBonusAp;
                break;
            case DeckAPType.Oshimen:
                bonusAP = OshimenBonusAp;
                break;
            case DeckAPType.Event:
                bonusAP = EventCostumeBonusAp;
                break;
            case DeckAPType.BirthDay:
                bonusAP = BirthDayBonusAp;
                break;
            case DeckAPType.MyRoom:
                bonusAP = MyRoomBonusAp;
                break;
            case DeckAPType.Discordance:
                bonusAP = DiscordanceAp;
                break;
        }

        return bonusAP;
    }

    /// <summary>
    /// Returns the weekly bonus as a float, kept apart from the int figures that GetAP returns.
    /// </summary>
    public float GetWeeklyBonus()
    {	
        return WeeklyBonusAp;
    }

    /// <summary>
    /// The record gets no birthday or my room figure, and discordance goes out as
    /// discordance_total_ap.
    /// </summary>
    public NwDataLiveDeckSelect.OutParameter.Deck GetNwAPData()
    {
        var deck = new NwDataLiveDeckSelect.OutParameter.Deck();
        deck.total_ap = TotalAp;
        deck.deck_ap = DeckAp;
        deck.stage_bonus_ap = TotalAPBonus;
        deck.series_bonus_ap = SeriesBonusAp;
        deck.brand_bonus_ap = BrandBonusAp;
        deck.genre_bonus_ap = GenreBonusAp;
        deck.event_costume_bonus_ap = EventCostumeBonusAp;
        deck.oshimen_bonus_ap = OshimenBonusAp;
        deck.weekly_bonus_type = WeeklyBonusType;
        deck.weekly_bonus_count = WeeklyBonusAp;
        deck.discordance_total_ap = DiscordanceAp;
        deck.limited_ap_attention = LimitedApAttention;

        return deck;
    }
}
