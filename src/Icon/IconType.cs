namespace Icon
{
    /// <summary>
    /// 表示するカウントの形
    /// </summary>
    public enum CountType
    {
        /// <summary>
        /// None is 0, the default value of a field.
        /// </summary>
        None,
        Number,
        Point,
        Sheet
    }

    public enum DataType
    {
        None,
        LocalOne,
        LocalMulti,
        AssetBundle
    }

    /// <summary>
    /// アイコンの種類
    /// </summary>
    public enum IconType
    {
        /// <summary>
        /// Values are explicit and leave gaps: 15 to 20, 44 to 50, and 52 to 60 are unused. New
        /// members need a number that is still free.
        /// </summary>
        None = 0,

        /// <summary>
        /// アイテム(一般)
        /// </summary>
        Item = 1,

        /// <summary>
        /// 素材アイテム
        /// </summary>
        Material = 2,

        /// <summary>
        /// イベント参加券
        /// </summary>
        EventTicket = 3,

        /// <summary>
        /// FcPoint is the only member between 1 and 14 without a doc comment.
        /// </summary>
        FcPoint = 4,

        /// <summary>
        /// カード
        /// </summary>
        Card = 5,

        /// <summary>
        /// バッジ
        /// </summary>
        Badge = 6,

        /// <summary>
        /// ポスター
        /// </summary>
        Poster = 7,

        /// <summary>
        /// BGM
        /// </summary>
        Bgm = 8,

        /// <summary>
        /// Fanser
        /// </summary>
        Fanser = 9,

        /// <summary>
        /// ドール
        /// </summary>
        Doll = 10,

        /// <summary>
        /// ショップポスター
        /// </summary>
        ShopPoster = 11,

        /// <summary>
        /// ガチャ券
        /// </summary>
        GachaTicket = 12,

        /// <summary>
        /// ルーム内アイテム
        /// </summary>
        RoomItem = 13,

        /// <summary>
        /// 強化素材
        /// </summary>
        EnhanceItem = 14,

        /// <summary>
        /// カードプレゼント1
        /// </summary>
        CardGift1 = 21,

        /// <summary>
        /// カードプレゼント2
        /// </summary>
        CardGift2 = 22,

        /// <summary>
        /// カードプレゼント3
        /// </summary>
        CardGift3 = 23,

        /// <summary>
        /// カードプレゼント4
        /// </summary>
        CardGift4 = 24,

        /// <summary>
        /// カードプレゼント5
        /// </summary>
        CardGift5 = 25,

        /// <summary>
        /// カードプレゼント6
        /// </summary>
        CardGift6 = 26,

        /// <summary>
        /// カードプレゼント7
        /// </summary>
        CardGift7 = 27,

        /// <summary>
        /// カードプレゼント8
        /// </summary>
        CardGift8 = 28,

        /// <summary>
        /// カードプレゼント9
        /// </summary>
        CardGift9 = 29,

        /// <summary>
        /// カードプレゼント10
        /// </summary>
        CardGift10 = 30,

        /// <summary>
        /// カードプレゼント11
        /// </summary>
        CardGift11 = 31,

        /// <summary>
        /// カードプレゼント12
        /// </summary>
        CardGift12 = 32,

        /// <summary>
        /// カードプレゼント13
        /// </summary>
        CardGift13 = 33,

        /// <summary>
        /// カードプレゼント14
        /// </summary>
        CardGift14 = 34,

        /// <summary>
        /// カードプレゼント15
        /// </summary>
        CardGift15 = 35,

        /// <summary>
        /// カードプレゼント16
        /// </summary>
        CardGift16 = 36,

        /// <summary>
        /// カードプレゼント17
        /// </summary>
        CardGift17 = 37,

        /// <summary>
        /// カードプレゼント18
        /// </summary>
        CardGift18 = 38,

        /// <summary>
        /// カードプレゼント19
        /// </summary>
        CardGift19 = 39,

        /// <summary>
        /// カードプレゼント20
        /// </summary>
        CardGift20 = 40,

        /// <summary>
        /// カードプレゼント21
        /// </summary>
        CardGift21 = 41,

        /// <summary>
        /// カードプレゼント22
        /// </summary>
        CardGift22 = 42,

        /// <summary>
        /// カードプレゼント23
        /// </summary>
        CardGift23 = 43,

        /// <summary>
        /// 未受け取り
        /// </summary>
        NotReceive = 51,

        /// <summary>
        /// イベントポイント
        /// </summary>
        EventPoint = 61,

        /// <summary>
        /// 交換ポイント
        /// </summary>
        ExchangePoint = 62,

        /// <summary>
        /// Dress battle points.
        /// </summary>
        DressPoint = 63,

        /// <summary>
        /// 楽曲解禁
        /// </summary>
        ReleaseMusic = 71,

        /// <summary>
        /// メインシナリオ解禁
        /// </summary>
        ReleaseMainScenario = 81,

        /// <summary>
        /// キャラシナリオ解禁
        /// </summary>
        ReleaseCharaScenario = 82,

        /// <summary>
        /// イベントシナリオ解禁
        /// </summary>
        ReleaseEventScenario = 83,

        /// <summary>
        /// 製造物カウント
        /// </summary>
        ProductCount = 99,
    }

    public enum ImageType
    {
        Sprite,
        ChromaPack,
        ChromaPackTransparent
    }
}
