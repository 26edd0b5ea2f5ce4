namespace Card
{
    /// <summary>
    /// Each base value is the first member of a block of four in Rarity, so Normal 1, Rare 3,
    /// HighRare 7, SuperRare 11, UltraRare 15. Max 19 is the first value past UltraRare's block.
    /// </summary>
    public enum BaseRarity
    {
        /// <summary>
        /// 不明
        /// </summary>
        None = 0,

        /// <summary>
        /// ノーマル
        /// </summary>
        Normal = 1,

        /// <summary>
        /// レア
        /// </summary>
        Rare = 3,

        /// <summary>
        /// ハイレア
        /// </summary>
        HighRare = 7,

        /// <summary>
        /// スーパーレア
        /// </summary>
        SuperRare = 11,

        /// <summary>
        /// ウルトラレア
        /// </summary>
        UltraRare = 15,

        /// <summary>
        /// 最大
        /// </summary>
        Max = 19
    }

    /// <summary>
    /// カードデータのタイプ
    /// </summary>
    public enum CardDataType
    {
        /// <summary>
        /// All is the last member and stands for every type rather than a single one, so it must
        /// stay after the concrete types.
        /// </summary>
        CardA,
        CardB,
        CardC,
        All
    }

    /// <summary>
    /// Field names are lower snake case and look like they mirror serialized keys. Renaming a field
    /// can break that mapping.
    /// </summary>
    public struct CardOption
    {
        public int rare;
        public int evolution_type;
        public int brand;
        /// <summary>
        /// Held as a string, unlike the int fields, so values are not checked against the
        /// Compatibility enum.
        /// </summary>
        public string compatibility;
    }

    /// <summary>
    /// Values 1 to 7 match GameUnit.Name and Scenario.CharaType. Values 8 to 10 extend the list
    /// past the single characters.
    /// </summary>
    public enum Compatibility
    {
        Kanade = 1,
        Shin = 2,
        Junya = 3,
        Itsuki = 4,
        Chizuru = 5,
        Keigo = 6,
        Yuto = 7,
        DearDream = 8,
        Kurofune = 9,
        TriangleSignal = 10
    }

    /// <summary>
    /// 進化のタイプ
    /// </summary>
    public enum Evolution
    {
        /// <summary>
        /// 無印
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 改二
        /// </summary>
        Dash,

        /// <summary>
        /// 進化
        /// </summary>
        Evolution,

        /// <summary>
        /// パーソナル
        /// </summary>
        Personal,

        /// <summary>
        /// 進化改二
        /// </summary>
        EvolutionDash,

        /// <summary>
        /// パーソナル改二
        /// </summary>
        PersonalDash
    }

    /// <summary>
    /// ジャンル
    /// </summary>
    public enum Genre
    {
        /// <summary>
        /// 未設定
        /// </summary>
        None = 0,

        /// <summary>
        /// ポップス
        /// </summary>
        Pops,

        /// <summary>
        /// ダンス
        /// </summary>
        Dance,

        /// <summary>
        /// メロディー
        /// </summary>
        Melody,

        /// <summary>
        /// ロック
        /// </summary>
        Rock
    }

    public enum MenuPopUp
    {
        /// <summary>
        /// None is -1 so that 0 remains the first real popup, Regist.
        /// </summary>
        None = -1,
        Regist,
        Sort,
        EditSort,
        CollectionSort,
        DeckConfirm,
        DeckRecommend,
        DeckSelectRecommend,
        BonusEditDetail,
        BonusSelectDetail,
        SeriesList,
        Detail,
        SkillEnhanceCard,
        DressDetail,
        DressEditSort,
        PrevDeck,
        DressBattleMatchTable,
        UserCardFullAttention
    }

    /// <summary>
    /// Values run in blocks of four from each base rarity: base, Dash, Evolution, EvolutionDash.
    /// For example, HighRare 7 gives 8, 9 and 10. Normal has only 1 and 2 because 3 is already
    /// Rare.
    /// </summary>
    public enum Rarity
    {
        /// <summary>
        /// 不明
        /// </summary>
        None = 0,

        /// <summary>
        /// ノーマル
        /// </summary>
        Normal = 1,

        /// <summary>
        /// ノーマル改二
        /// </summary>
        NormalDash,

        /// <summary>
        /// レア
        /// </summary>
        Rare = 3,

        /// <summary>
        /// レア改二
        /// </summary>
        RareDash,

        /// <summary>
        /// レア進化
        /// </summary>
        RareEvolution,

        /// <summary>
        /// レア進化改二
        /// </summary>
        RareEvolutionDash,

        /// <summary>
        /// ハイレア
        /// </summary>
        HighRare = 7,

        /// <summary>
        /// ハイレア改二
        /// </summary>
        HighRareDash,

        /// <summary>
        /// ハイレア進化
        /// </summary>
        HighRareEvolution,

        /// <summary>
        /// ハイレア進化改二
        /// </summary>
        HighRareEvolutionDash,

        /// <summary>
        /// スーパーレア
        /// </summary>
        SuperRare = 11,

        /// <summary>
        /// スーパーレア改二
        /// </summary>
        SuperRareDash,

        /// <summary>
        /// スーパーレア進化
        /// </summary>
        SuperRareEvolution,

        /// <summary>
        /// スーパーレア進化改二
        /// </summary>
        SuperRareEvolutionDash,

        /// <summary>
        /// ウルトラレア
        /// </summary>
        UltraRare = 15,

        /// <summary>
        /// ウルトラレア改二
        /// </summary>
        UltraRareDash,

        /// <summary>
        /// ウルトラレア進化
        /// </summary>
        UltraRareEvolution,

        /// <summary>
        /// ウルトラレア進化改二
        /// </summary>
        UltraRareEvolutionDash,

        /// <summary>
        /// Personal rare: the block after ultra rare (details compare against it).
        /// </summary>
        PersonalRare = 19
    }
}
