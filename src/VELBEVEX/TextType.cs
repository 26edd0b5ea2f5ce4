/*
 * Groups numbered identifiers into 52 nested enums and keeps a registry that maps each enum's
 * name, as a string, to its System.Type. Taken together, the enum values cover every integer from
 * 0 to 457 exactly once, with no gaps and no overlaps between enums. Initialize must run before
 * TypeKey is read, because the property stays null until then. A string key can then be turned
 * into an enum type, and parsing a member name against that type (for example with Enum.Parse)
 * yields its number: "Card" plus "LevelFormat" gives 145.
 */
namespace VELBEVEX
{
    /// <summary>
    /// The class is static, so there is one shared registry. The nested enums are reached as
    /// TextType.Name, for example TextType.Shop.Value.
    /// </summary>
    public static class TextType
    {
        /// <summary>
        /// Null until Initialize assigns it, and the public setter lets any code swap in another
        /// dictionary. Keys use the default case-sensitive string comparer, so "card" does not find
        /// Card. The indexer throws KeyNotFoundException for an unknown key, while TryGetValue
        /// returns false.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, System.Type> TypeKey { get; set; }

        /// <summary>
        /// Each call first replaces TypeKey with a new empty dictionary and then fills it. Calling
        /// it a second time therefore discards entries that other code added, instead of failing on
        /// duplicate keys.
        /// </summary>
        public static void Initialize()
        {
            // The dictionary is assigned before it is filled, so anything reading TypeKey during
            // the Add calls below sees only the entries added so far.
            TypeKey = new System.Collections.Generic.Dictionary<string, System.Type>();
            // Registrations run in ascending id order, starting with NetworkError at 0 to 17, not
            // in the alphabetical order of the declarations below. Add throws ArgumentException on
            // a repeated key; each of the 52 keys here is distinct and equals the name of the enum
            // it maps to.
            TypeKey.Add("NetworkError", typeof(VELBEVEX.TextType.NetworkError));
            TypeKey.Add("SystemError", typeof(VELBEVEX.TextType.SystemError));
            TypeKey.Add("Common", typeof(VELBEVEX.TextType.Common));
            TypeKey.Add("Top", typeof(VELBEVEX.TextType.Top));
            TypeKey.Add("TopIllustChange", typeof(VELBEVEX.TextType.TopIllustChange));
            TypeKey.Add("Live", typeof(VELBEVEX.TextType.Live));
            TypeKey.Add("LiveResult", typeof(VELBEVEX.TextType.LiveResult));
            TypeKey.Add("Option", typeof(VELBEVEX.TextType.Option));
            TypeKey.Add("Result", typeof(VELBEVEX.TextType.Result));
            TypeKey.Add("MenuResult", typeof(VELBEVEX.TextType.MenuResult));
            TypeKey.Add("ScenarioList", typeof(VELBEVEX.TextType.ScenarioList));
            TypeKey.Add("Scenario", typeof(VELBEVEX.TextType.Scenario));
            TypeKey.Add("SoundSetting", typeof(VELBEVEX.TextType.SoundSetting));
            TypeKey.Add("RhythmSetting", typeof(VELBEVEX.TextType.RhythmSetting));
            TypeKey.Add("QuestSelect", typeof(VELBEVEX.TextType.QuestSelect));
            TypeKey.Add("LiveSelect", typeof(VELBEVEX.TextType.LiveSelect));
            TypeKey.Add("Card", typeof(VELBEVEX.TextType.Card));
            TypeKey.Add("CardRegist", typeof(VELBEVEX.TextType.CardRegist));
            TypeKey.Add("RegistResult", typeof(VELBEVEX.TextType.RegistResult));
            TypeKey.Add("RegistReward", typeof(VELBEVEX.TextType.RegistReward));
            TypeKey.Add("CardRelease", typeof(VELBEVEX.TextType.CardRelease));
            TypeKey.Add("CardTable", typeof(VELBEVEX.TextType.CardTable));
            TypeKey.Add("CardDetail", typeof(VELBEVEX.TextType.CardDetail));
            TypeKey.Add("SortDescription", typeof(VELBEVEX.TextType.SortDescription));
            TypeKey.Add("Version", typeof(VELBEVEX.TextType.Version));
            TypeKey.Add("Category", typeof(VELBEVEX.TextType.Category));
            TypeKey.Add("Genre", typeof(VELBEVEX.TextType.Genre));
            TypeKey.Add("Rarity", typeof(VELBEVEX.TextType.Rarity));
            TypeKey.Add("Idol", typeof(VELBEVEX.TextType.Idol));
            TypeKey.Add("CardEnhance", typeof(VELBEVEX.TextType.CardEnhance));
            TypeKey.Add("CardEvolution", typeof(VELBEVEX.TextType.CardEvolution));
            TypeKey.Add("CardLimitBreak", typeof(VELBEVEX.TextType.CardLimitBreak));
            TypeKey.Add("SkillEnhance", typeof(VELBEVEX.TextType.SkillEnhance));
            TypeKey.Add("CardDeck", typeof(VELBEVEX.TextType.CardDeck));
            TypeKey.Add("SelectDeck", typeof(VELBEVEX.TextType.SelectDeck));
            TypeKey.Add("DricaShop", typeof(VELBEVEX.TextType.DricaShop));
            TypeKey.Add("MyRoom", typeof(VELBEVEX.TextType.MyRoom));
            TypeKey.Add("Present", typeof(VELBEVEX.TextType.Present));
            TypeKey.Add("Purchase", typeof(VELBEVEX.TextType.Purchase));
            TypeKey.Add("LoginBonus", typeof(VELBEVEX.TextType.LoginBonus));
            TypeKey.Add("Shop", typeof(VELBEVEX.TextType.Shop));
            TypeKey.Add("EventTop", typeof(VELBEVEX.TextType.EventTop));
            TypeKey.Add("EventRanking", typeof(VELBEVEX.TextType.EventRanking));
            TypeKey.Add("Friend", typeof(VELBEVEX.TextType.Friend));
            TypeKey.Add("FriendException", typeof(VELBEVEX.TextType.FriendException));
            TypeKey.Add("ReviewGuide", typeof(VELBEVEX.TextType.ReviewGuide));
            TypeKey.Add("ExchangeShop", typeof(VELBEVEX.TextType.ExchangeShop));
            TypeKey.Add("Vote", typeof(VELBEVEX.TextType.Vote));
            TypeKey.Add("Comeback", typeof(VELBEVEX.TextType.Comeback));
            TypeKey.Add("ScenarioUnlock", typeof(VELBEVEX.TextType.ScenarioUnlock));
            TypeKey.Add("MovieViewer", typeof(VELBEVEX.TextType.MovieViewer));
            // Dress is the last registration and holds the highest ids, 449 to 457.
            TypeKey.Add("Dress", typeof(VELBEVEX.TextType.Dress));
        }

        /// <summary>
        /// Ids 145 and 146, directly after LiveSelect's last value 144 and before CardRegist's
        /// first, 147.
        /// </summary>
        public enum Card
        {
            LevelFormat = 145,
            ApFormat = 146,
        }

        /// <summary>
        /// Ids 256 and 257, between SkillEnhance, which ends at 255, and SelectDeck, which starts
        /// at 258.
        /// </summary>
        public enum CardDeck
        {
            DeckConfirmTitle = 256,
            DeckConfirm = 257,
        }

        /// <summary>
        /// Ids 184 to 188 follow CardTable's 183; SortDescription resumes the numbering at 189.
        /// </summary>
        public enum CardDetail
        {
            Expand = 184,
            CardId = 185,
            CurAndMax = 186,
            SerialCodeFormat = 187,
            TillLevel = 188,
        }

        /// <summary>
        /// The widest of the card enums, with 22 members from 219 to 240. It picks up after Idol's
        /// 218, and CardEvolution continues at 241.
        /// </summary>
        public enum CardEnhance
        {
            SynthesisTitle = 219,
            SynthesisConfirmIncludeRare = 220,
            Confirm = 221,
            NotEnoughMaterial = 222,
            NotEnoughFcPoint = 223,
            PointNum = 224,
            NeedPoint = 225,
            Point = 226,
            Succeed = 227,
            AfterLevel = 228,
            AfterLevelAndMax = 229,
            AfterAp = 230,
            ResultMaxLevel = 231,
            SynthesisResultTitle = 232,
            LimitBreakResultTitle = 233,
            EvolutionResultTitle = 234,
            PersonalResultTitle = 235,
            Result = 236,
            HelpTitle = 237,
            Help = 238,
            EvolutionPile = 239,
            NoMaterialItem = 240,
        }

        /// <summary>
        /// Ids 241 to 249; CardLimitBreak follows at 250.
        /// </summary>
        public enum CardEvolution
        {
            EvolutionConfirm = 241,
            PersonalConfirm = 242,
            Shortage = 243,
            ShotageFP = 244,
            ShotageMaterial = 245,
            ReasonFormat = 246,
            ReasonsFormat2 = 247,
            HelpTitle = 248,
            Help = 249,
        }

        /// <summary>
        /// Ids 250 to 252, followed by SkillEnhance at 253.
        /// </summary>
        public enum CardLimitBreak
        {
            Confirm = 250,
            HelpTitle = 251,
            Help = 252,
        }

        /// <summary>
        /// Ids 147 to 154; RegistResult and RegistReward continue the numbering from 155 to 171.
        /// </summary>
        public enum CardRegist
        {
            InputChange = 147,
            Code2DInfo = 148,
            SerialCodeInfo = 149,
            QrRegistConfirm = 150,
            RegistConfirm = 151,
            MaxRegistConfirm = 152,
            UseDishonestString = 153,
            AlreadyRegist = 154,
        }

        /// <summary>
        /// Ids 172 to 181, directly after RegistReward's last value, 171.
        /// </summary>
        public enum CardRelease
        {
            ReleaseFormat = 172,
            ReleaseTitle = 173,
            ReleaseConfirm = 174,
            GetFPCount = 175,
            GetDPCount = 176,
            ReleaseAttention = 177,
            RarityCheck = 178,
            ReleaseResult = 179,
            ResultFP = 180,
            ResultDP = 181,
        }

        /// <summary>
        /// Ids 182 and 183, between CardRelease and CardDetail.
        /// </summary>
        public enum CardTable
        {
            Table = 182,
            ShowDetail = 183,
        }

        /// <summary>
        /// Ids 195 to 199. SortDescription also has a member named Category, with value 190; the
        /// two stay distinct because every member is qualified by its own enum type.
        /// </summary>
        public enum Category
        {
            Accessory = 195,
            Tops = 196,
            TopsBottoms = 197,
            Bottoms = 198,
            Shoes = 199,
        }

        /// <summary>
        /// Single id 440, between Vote's 439 and ScenarioUnlock's 441.
        /// </summary>
        public enum Comeback
        {
            PresentMessage = 440,
        }

        /// <summary>
        /// Ids 33 to 37, right after SystemError ends at 32 and before Top starts at 38.
        /// </summary>
        public enum Common
        {
            ItemCount = 33,
            PointCount = 34,
            SheetCount = 35,
            CommaCountFormat = 36,
            TimeCountFormat = 37,
        }

        /// <summary>
        /// Ids 449 to 457. Its last member, ExchangePtShortage at 457, is the highest value
        /// anywhere in the class.
        /// </summary>
        public enum Dress
        {
            OpenTermFormat = 449,
            CloseTermFormat = 450,
            CloseDescriptionMessage = 451,
            ExchangeValue = 452,
            PossessionTitle = 453,
            NoListMessage = 454,
            HistoryScoreTitle = 455,
            NoBattleCountMessage = 456,
            ExchangePtShortage = 457,
        }

        /// <summary>
        /// 26 members from 266 to 291, after SelectDeck's 265 and before MyRoom's 292.
        /// </summary>
        public enum DricaShop
        {
            DricaPurchase = 266,
            TicketUnit = 267,
            UseTicket = 268,
            UseStr = 269,
            ProductFormat = 270,
            DailyOnce = 271,
            PurchaseConfirm = 272,
            GachaPlayConfirm = 273,
            PurchaseTransitConfirm = 274,
            CardFullInfo = 275,
            CardDassTicket = 276,
            PremiumTicket = 277,
            EventTicket = 278,
            PremiumTenPackTicket = 279,
            GetFormat = 280,
            GetInfo = 281,
            PileInfo = 282,
            GetAddInfo = 283,
            SendPresentInfo = 284,
            ProvisionRateInfo = 285,
            ProvisionRateSufix = 286,
            HistoryDateFormat = 287,
            HistoryPack1 = 288,
            HistoryPack10 = 289,
            HistoryTicket = 290,
            NoHistory = 291,
        }

        /// <summary>
        /// Ids 372 to 384, following EventTop's 369 to 371 and followed by Friend at 385.
        /// </summary>
        public enum EventRanking
        {
            NoRankingListMessage = 372,
            TotalEventPoint = 373,
            BestScore = 374,
            RankingUserPoint = 375,
            NoPoint = 376,
            NoRankIn = 377,
            RankOut = 378,
            EndEventRankIn = 379,
            ScoreRank = 380,
            LastUpdateTime = 381,
            RankingRewardRank = 382,
            InAggregate = 383,
            RankingListRank = 384,
        }

        /// <summary>
        /// Ids 369 to 371, between Shop's last value 368 and EventRanking's first, 372.
        /// </summary>
        public enum EventTop
        {
            RewardNeedPoint = 369,
            RewardAttention = 370,
            EveryAchievementAttention = 371,
        }

        /// <summary>
        /// Ids 419 to 428. Several member names repeat those in Shop, such as Value, LimitPeriod
        /// and LimitCount, but the numbers differ: ExchangeShop.Value is 419 while Shop.Value is
        /// 356.
        /// </summary>
        public enum ExchangeShop
        {
            Value = 419,
            LimitPeriod = 420,
            ConfirmText = 421,
            Shortage = 422,
            LimitMax = 423,
            PossessionMax = 424,
            PossessionTitle = 425,
            LimitCount = 426,
            UpdatePossessionCount = 427,
            CompleteExchangeText = 428,
        }

        /// <summary>
        /// Ids 385 to 404, twenty members; FriendException continues from 405.
        /// </summary>
        public enum Friend
        {
            RequestConfirm = 385,
            GreetConfirm = 386,
            ApprovalConfirm = 387,
            ApprovalDenyConfirm = 388,
            RequestDeleteConfirm = 389,
            FriendDeleteConfirm = 390,
            RequestFinished = 391,
            GreetFinished = 392,
            ApprovalFinished = 393,
            ApprovalDenyFinished = 394,
            RequestDeleteFinished = 395,
            FriendDeleteFinished = 396,
            FriendNone = 397,
            RequestNone = 398,
            ApprovalNone = 399,
            RecommendNone = 400,
            GreetAttention = 401,
            GreetFpDescription = 402,
            NameDefault = 403,
            IdDefault = 404,
        }

        /// <summary>
        /// Ids 405 to 417, followed by ReviewGuide's single value, 418.
        /// </summary>
        public enum FriendException
        {
            SearchIDNone = 405,
            SearchIDMine = 406,
            FriendMax = 407,
            RequestUserFriendsMax = 408,
            RequestMax = 409,
            TargetApprovalMax = 410,
            AlreadyRequested = 411,
            AlreadyApproval = 412,
            AlreadyFriend = 413,
            SearchNameNone = 414,
            AlreadyNoApproval = 415,
            SearchCodeNone = 416,
            LimitGreetCount = 417,
        }

        /// <summary>
        /// Ids 200 to 203. SelectDeck reuses the same four member names at 260 to 263, so mapping a
        /// member from one enum to the other by name gives a different number (Genre.Rock is 203,
        /// SelectDeck.Rock is 263).
        /// </summary>
        public enum Genre
        {
            Pops = 200,
            Dance = 201,
            Melody = 202,
            Rock = 203,
        }

        /// <summary>
        /// Ids 212 to 218, between Rarity's 211 and CardEnhance's 219.
        /// </summary>
        public enum Idol
        {
            Kanade = 212,
            Shin = 213,
            Junya = 214,
            Itsuki = 215,
            Chizuru = 216,
            Keigo = 217,
            Yuto = 218,
        }

        /// <summary>
        /// Single id 60; LiveResult takes the next value, 61.
        /// </summary>
        public enum Live
        {
            Retire = 60,
        }

        /// <summary>
        /// Single id 61, with Option starting at 62.
        /// </summary>
        public enum LiveResult
        {
            ClearCampaingn = 61,
        }

        /// <summary>
        /// The largest enum, 31 members from 114 to 144, following QuestSelect's 113.
        /// </summary>
        public enum LiveSelect
        {
            MultiItemCount = 114,
            YenSuffix = 115,
            ItemPurchase = 116,
            InductionUseItem = 117,
            NotEnoughStamina = 118,
            NotEnoughTicket = 119,
            ItemCountFormat = 120,
            ItemConfirmTitle = 121,
            ItemUnit = 122,
            StaminaPlusFormat = 123,
            ItemResultTitleFormat = 124,
            TargetScoreUnit = 125,
            TargetComboUnit = 126,
            TargetClearUnit = 127,
            TargetScoreConditionFormat = 128,
            TargetComboConditionFormat = 129,
            TargetClearConditionFormat = 130,
            AllTargetCondition = 131,
            EventBoostMultiply = 132,
            EventBoostSufix = 133,
            EventBoostStaminaFormat = 134,
            EventBoostTicketFormat = 135,
            EventBoostStaminaTitle = 136,
            EventBoostNoPlayStamina = 137,
            EventBoostTimeFormat = 138,
            EventBoostUseCountFormat = 139,
            EventBoostUseConfirmTitle = 140,
            EventBoostUseCompleteTitle = 141,
            EventBoostUseAttention = 142,
            EventBoostUseDisableToggle = 143,
            EventBoostUseTimeFormat = 144,
        }

        /// <summary>
        /// Ids 348 to 355, between Purchase's 347 and Shop's 356.
        /// </summary>
        public enum LoginBonus
        {
            Title = 348,
            Day = 349,
            Description = 350,
            TotalTitle = 351,
            TotalDay = 352,
            EventTitle = 353,
            EventDay = 354,
            NextGetBonusFormat = 355,
        }

        /// <summary>
        /// Ids 68 to 84, directly after Result's 65 to 67 and before ScenarioList's 85.
        /// </summary>
        public enum MenuResult
        {
            EventPtBaseFormat = 68,
            EventPtBonusFormat = 69,
            EventPtBoostFormat = 70,
            EventPtBonusRateFormat = 71,
            EventPtBoostRateFormat = 72,
            EventPtBoostRateOnlyFormat = 73,
            ExchangePtTotalFormat = 74,
            ExchangePtBonusRateFormat = 75,
            EventPtReward = 76,
            CompleteReward = 77,
            RewardWarning = 78,
            ItemBoardTitle = 79,
            OpenedMusic = 80,
            OpenedMainScenario = 81,
            OpenedCharaScenario = 82,
            OpenedEventScenario = 83,
            OpenedScenarioMessage = 84,
        }

        /// <summary>
        /// Ids 446 to 448, the last run before Dress begins at 449.
        /// </summary>
        public enum MovieViewer
        {
            EndDate = 446,
            NoLimit = 447,
            Attention = 448,
        }

        /// <summary>
        /// Ids 292 to 311, twenty members after DricaShop ends at 291.
        /// </summary>
        public enum MyRoom
        {
            LongTapWarningMessage = 292,
            PlayerLevel = 293,
            MusicCount = 294,
            GoodsAddApFormat = 295,
            PosterInfoApConsideration = 296,
            BadgeInfoApConsideration = 297,
            DollInfoApConsideration = 298,
            BgmListNoneMessage = 299,
            ChangeOshimenTitle = 300,
            ChangeOshimenMessage = 301,
            ItemNum = 302,
            CopyCode = 303,
            CompleteTextChange = 304,
            NameInputDescription = 305,
            NameConfirmDescription = 306,
            MessageInputDescription = 307,
            MessageConfirmDescription = 308,
            MessageInputTitle = 309,
            InvalidNameRegist = 310,
            InvalidMessageRegist = 311,
        }

        /// <summary>
        /// Starts the numbering at 0 and runs to 17. It is also the first registration in
        /// Initialize, so ascending ids and registration order line up from here on.
        /// </summary>
        public enum NetworkError
        {
            NotConnected = 0,
            TimeOut = 1,
            RequestError = 2,
            NoResponse = 3,
            WWWError = 4,
            InappropriateExpression = 5,
            Busy = 6,
            CreateHttpRequest = 7,
            NoRequest = 8,
            ResponseHashError = 9,
            ParseError = 10,
            NotFinishedBootConnection = 11,
            InvalidAuthParameter = 12,
            AlreadyRegistered = 13,
            CoundNotFindLocalFile = 14,
            ResponseHashEmpty = 15,
            Unavailable = 16,
            Abort = 17,
        }

        /// <summary>
        /// Ids 62 to 64, between LiveResult's 61 and Result's 65.
        /// </summary>
        public enum Option
        {
            Faq = 62,
            Adjust = 63,
            AlreadyLandalinLogin = 64,
        }

        /// <summary>
        /// Ids 312 to 320, followed by Purchase from 321.
        /// </summary>
        public enum Present
        {
            Title = 312,
            Attention = 313,
            AllGet = 314,
            LimitDay = 315,
            GetMessage = 316,
            GetAllMessage = 317,
            GetAllFailedMessage = 318,
            GetAllFailedNoRecieveMessage = 319,
            EnhancePoint = 320,
        }

        /// <summary>
        /// 27 members from 321 to 347, the second largest enum after LiveSelect.
        /// </summary>
        public enum Purchase
        {
            ItemPurchaseResumeMessage = 321,
            BirthdayDescription = 322,
            BirthdayDefault = 323,
            Under16Age = 324,
            Under20Age = 325,
            Older20Age = 326,
            Under16Month = 327,
            Under20Month = 328,
            Older20Month = 329,
            LimitFormat = 330,
            ConfirmBirthday = 331,
            ConfirmBirthdayAttention = 332,
            PaidTitle = 333,
            FreeTitle = 334,
            TotalTitle = 335,
            OverAmount = 336,
            PossessionCount = 337,
            ToMinorDescription = 338,
            PossessionCountAttention = 339,
            HistoryAttention = 340,
            OverAttention = 341,
            SucceededInfo = 342,
            ProductCount = 343,
            PaymentCount = 344,
            InvalidBirthday = 345,
            PurchaseLimitOverError = 346,
            NoParentAllowMessage = 347,
        }

        /// <summary>
        /// Ids 103 to 113, following RhythmSetting's 102.
        /// </summary>
        public enum QuestSelect
        {
            NoEvent = 103,
            CodeInfoTitle = 104,
            EventInfoTitle = 105,
            RewardInfoTitle = 106,
            MusicInfoTitle = 107,
            Detail = 108,
            NeedTicket = 109,
            EventLimit = 110,
            LimitEnd = 111,
            Multi = 112,
            EventPoint = 113,
        }

        /// <summary>
        /// Eight members from 204 to 211, after Genre's 203.
        /// </summary>
        public enum Rarity
        {
            Normal = 204,
            Rare = 205,
            HighRare = 206,
            SuperRare = 207,
            UltraRare = 208,
            Bronze = 209,
            Silver = 210,
            Gold = 211,
        }

        /// <summary>
        /// Ids 155 to 167, thirteen members between CardRegist and RegistReward.
        /// </summary>
        public enum RegistResult
        {
            ResultSucceed = 155,
            ResultFailed = 156,
            Already = 157,
            Dishonest = 158,
            Unused = 159,
            Disable = 160,
            Succeed = 161,
            New = 162,
            Overlap = 163,
            CardOverlap = 164,
            FirstRegist = 165,
            RegistFailed = 166,
            RegistNetworkError = 167,
        }

        /// <summary>
        /// Ids 168 to 171, ending just before CardRelease's 172.
        /// </summary>
        public enum RegistReward
        {
            RewardInfoTitle = 168,
            RewardItem = 169,
            NoReward = 170,
            Attention = 171,
        }

        /// <summary>
        /// Ids 65 to 67. This enum is separate from LiveResult, whose only value is 61.
        /// </summary>
        public enum Result
        {
            Combo = 65,
            DreamAppeal = 66,
            Score = 67,
        }

        /// <summary>
        /// Single id 418, between FriendException and ExchangeShop.
        /// </summary>
        public enum ReviewGuide
        {
            GuidanceMessage = 418,
        }

        /// <summary>
        /// Ids 99 to 102, after SoundSetting's Max at 98.
        /// </summary>
        public enum RhythmSetting
        {
            StartSupportMessage = 99,
            AdjustMessage = 100,
            SettingButton = 101,
            TapMessage = 102,
        }

        /// <summary>
        /// Ids 90 to 93. ScenarioList sits just before it numerically, at 85 to 89, although it is
        /// declared afterwards.
        /// </summary>
        public enum Scenario
        {
            VoiceDownloadMessage = 90,
            NewMusicGet = 91,
            SkipMessage = 92,
            RewardMessage = 93,
        }

        /// <summary>
        /// Ids 85 to 89, continuing from MenuResult's 84.
        /// </summary>
        public enum ScenarioList
        {
            MainTitle = 85,
            CharaTitle = 86,
            OpenedMessageFormat = 87,
            CharaOpenedMessageFormat = 88,
            BoardTitleFormat = 89,
        }

        /// <summary>
        /// Ids 441 to 445, after Comeback's 440.
        /// </summary>
        public enum ScenarioUnlock
        {
            HaveNum = 441,
            NeedNumMessage = 442,
            UseMessage = 443,
            NumShortageMessage = 444,
            SuccessedMessage = 445,
        }

        /// <summary>
        /// Ids 258 to 265. Pops to Rock here share names with Genre but carry their own values, 260
        /// to 263.
        /// </summary>
        public enum SelectDeck
        {
            ChangeConfirm = 258,
            Attention = 259,
            Pops = 260,
            Dance = 261,
            Melody = 262,
            Rock = 263,
            DressAttention = 264,
            DressChangeConfirm = 265,
        }

        /// <summary>
        /// Ids 356 to 368, thirteen members after LoginBonus.
        /// </summary>
        public enum Shop
        {
            Value = 356,
            LimitPeriod = 357,
            LimitCount = 358,
            ItemSuffix = 359,
            PossessionItemCountTitle = 360,
            PossessionFPTitle = 361,
            TotalFPTitle = 362,
            ConfirmBuyText = 363,
            CompleteBuyText = 364,
            FPShortage = 365,
            DontBuyLimitMax = 366,
            DontBuyItemMax = 367,
            UpdatePossessionCount = 368,
        }

        /// <summary>
        /// Ids 253 to 255, between CardLimitBreak and CardDeck.
        /// </summary>
        public enum SkillEnhance
        {
            Confirm = 253,
            Succeed = 254,
            Help = 255,
        }

        /// <summary>
        /// Ids 189 to 193. Its members Category, Idol and Genre share names with enums nested in
        /// this class, but as members they only carry the values 190 to 192.
        /// </summary>
        public enum SortDescription
        {
            Brand = 189,
            Category = 190,
            Idol = 191,
            Genre = 192,
            Style = 193,
        }

        /// <summary>
        /// Ids 94 to 98. Max is an ordinary member with value 98, not a count of the other members.
        /// </summary>
        public enum SoundSetting
        {
            Bgm = 94,
            Se = 95,
            Voice = 96,
            Title = 97,
            Max = 98,
        }

        /// <summary>
        /// Ids 18 to 32, continuing straight after NetworkError's last value, 17.
        /// </summary>
        public enum SystemError
        {
            DownloadAsset = 18,
            MovieDownload = 19,
            FailedBind = 20,
            NotNetworkReachable = 21,
            IAPAppNotKnown = 22,
            IAPPurchasingUnavailable = 23,
            IAPNoProductsAvailable = 24,
            IAPPurchaseFailed = 25,
            IAPValidationFailed = 26,
            IAPUserCancelled = 27,
            AlreadyMigration = 28,
            InvalidItemCount = 29,
            WebViewTimeOut = 30,
            EventScenarioZero = 31,
            InvalidCardCount = 32,
        }

        /// <summary>
        /// Ids 38 to 58, twenty-one members, with TopIllustChange taking 59 next.
        /// </summary>
        public enum Top
        {
            CacheClearConfirm = 38,
            CacheClearMessage = 39,
            UsePolicyToggle = 40,
            NickNameInputField = 41,
            NickNameInputMessage = 42,
            NickNameConfirmMessage = 43,
            TransferMessage1 = 44,
            TransferMessage2 = 45,
            TransferMessage3 = 46,
            TransferMessage4 = 47,
            TransferMessage5 = 48,
            DownloadMessage = 49,
            LoadAssetMessage = 50,
            LoadAssetFailedMessage = 51,
            AlreadyRegistUser = 52,
            FailedRegistUser = 53,
            InvalidNickName = 54,
            LandalinLoginSucceeded = 55,
            LandalinLoginFailed = 56,
            LandalinMigrationSucceeded = 57,
            ResumeLiveConfirm = 58,
        }

        /// <summary>
        /// Single id 59, between Top and Live.
        /// </summary>
        public enum TopIllustChange
        {
            Changed = 59,
        }

        /// <summary>
        /// Single id 194, between SortDescription and Category.
        /// </summary>
        public enum Version
        {
            Version = 194,
        }

        /// <summary>
        /// Ids 429 to 439, with Comeback's single value 440 coming next.
        /// </summary>
        public enum Vote
        {
            Comfirmation = 429,
            MaxSelectError = 430,
            Held = 431,
            EndVotePeriod = 432,
            WaitText = 433,
            VoteZeroFinish = 434,
            VoteZero = 435,
            SelectionZero = 436,
            Value = 437,
            VoteSuccess = 438,
            HavePoint = 439,
        }
    }
}
