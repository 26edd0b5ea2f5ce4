/// <summary>
/// DressUnitData
/// </summary>
namespace Dress {
    /// <summary>
    /// バトルユニット
    /// </summary>
    public class DressUnitData {
        #region プライベートメンバ変数
        /// <summary>
        /// コストあり合計
        /// </summary>
        private int totalBattlePoint;

        /// <summary>
        /// コストなし合計
        /// </summary>
        private int defaultBattlePoint;

        /// <summary>
        /// バトルユーザー
        /// </summary>
        private DressUserData userData;

        /// <summary>
        /// デッキカード
        /// </summary>
        private DressDeckCard[] deckCards;

        /// <summary>
        /// ボーナスデータ
        /// </summary>
        private BonusData bonusData;
        #endregion




        #region コンストラクタ
        /// <summary>
        /// ID付き
        /// </summary>
        /// <param name="unitData">ユニットデータ</param>
        public DressUnitData(NwDataDressBattle.OutParameter.UnitInfo unitData) {
            // Copies the server's unit info: point totals with and without bonus, user name and
            // model character, deck cards and match bonuses.
            totalBattlePoint = unitData.total_battle_point;

            defaultBattlePoint = unitData.default_battle_point;

            // model_chara_id is cast directly to GameUnit.Name, so the server value must match the
            // enum's underlying values.
            userData = new DressUserData(unitData.user_data.user_name, (GameUnit.Name)unitData.user_data.model_chara_id);

            // The array keeps the server list's length and order, so each index lines up with the
            // PartsType slot that GetCostumeIds reads.
            deckCards = new DressDeckCard[unitData.deck_card_list.Length];
            for(int i = 0; i < deckCards.Length; i++) {
                // A missing entry or an empty card_id leaves that slot null instead of shortening
                // the array, which keeps later slots at their indices.
                if(unitData.deck_card_list[i] == null || string.IsNullOrEmpty(unitData.deck_card_list[i].card_id)) {
                    deckCards[i] = null;
                    continue;
                }
                deckCards[i] = new DressDeckCard(unitData.deck_card_list[i].card_id,
                                              unitData.deck_card_list[i].costume_id,
                                              unitData.deck_card_list[i].category,
                                              unitData.deck_card_list[i].brand_id,
                                              unitData.deck_card_list[i].rare,
                                              unitData.deck_card_list[i].compatibility,
                                              unitData.deck_card_list[i].evolution_type,
                                              unitData.deck_card_list[i].style1_id,
                                              unitData.deck_card_list[i].style2_id,
                                              unitData.deck_card_list[i].theme_match_count,
                                              unitData.deck_card_list[i].is_match);
            }

            // The five match bonuses from the unit info are grouped into a single BonusData.
            bonusData = new BonusData(unitData.style1_match_bonus,
                                      unitData.style2_match_bonus,
                                      unitData.secret_style_match_bonus,
                                      unitData.theme_match_bonus,
                                      unitData.card_match_bonus);

        }
        #endregion




        #region パブリックプロパティ
        /// <summary>
        /// ボーナスあり合計
        /// </summary>
        public int TotalBattlePoint {
            get {
                return totalBattlePoint;
            }
        }



        /// <summary>
        /// コストなし合計
        /// </summary>
        public int DefaultBattlePoint {
            get {
                return defaultBattlePoint;
            }
        }



        /// <summary>
        /// バトルユーザーデータ
        /// </summary>
        public DressUserData UserData {
            get {
                return userData;
            }
        }



        /// <summary>
        /// デッキカードデータ
        /// </summary>
        public DressDeckCard[] DeckCards {
            get {
                return deckCards;
            }
        }



        /// <summary>
        /// バトルユニットボーナスデータ
        /// </summary>
        public BonusData BonusData {
            get {
                return bonusData;
            }
        }
        #endregion




        #region デストラクタ
        /// <summary>
        /// On finalization, clears every card slot and then the user, deck and bonus references.
        /// </summary>
        ~DressUnitData() {
            userData = null;
            if(deckCards != null && deckCards.Length > 0) {
                for(int i = 0; i < deckCards.Length; i++) {
                    deckCards[i] = null;
                }
                deckCards = null;
            }
            bonusData = null;
        }
        #endregion




        #region パブリックメソッド
        /// <summary>
        /// 衣装IDを取得します(TOPS, ACCESSORY, SHOES, BOTTOMS)
        /// </summary>
        /// <returns>衣装ID配列</returns>
        public int[] GetCostumeIds() {
            // The result is indexed by PartsType, so those values must lie between 0 and 3, and
            // deckCards must have at least that many slots.
            int[] costumeIds = new int[4];

            // The Accessory, Tops and Shoes cards are read without a null check, so those slots
            // must be filled or a NullReferenceException follows.
            costumeIds[(int)PartsType.Accessory] = deckCards[(int)PartsType.Accessory].CostumeId;
            costumeIds[(int)PartsType.Tops] = deckCards[(int)PartsType.Tops].CostumeId;
            // An empty Bottoms slot takes the Tops costume ID: Tops 120 with no Bottoms card gives
            // 120 in both slots.
            costumeIds[(int)PartsType.Bottoms] = deckCards[(int)PartsType.Bottoms] == null ? deckCards[(int)PartsType.Tops].CostumeId : deckCards[(int)PartsType.Bottoms].CostumeId;
            costumeIds[(int)PartsType.Shoes] = deckCards[(int)PartsType.Shoes].CostumeId;
            return costumeIds;
        }
        #endregion
    }
}
