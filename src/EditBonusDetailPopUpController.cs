/*
 * Fills the deck-edit bonus detail popup. For each part slot it checks which Series, Genre, Brand
 * and Oshimen bonuses include that part, then passes those flags and counts with the slot's card
 * and server detail to its part and skill controllers. It then creates one combo image for each
 * DeckBonus value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using VELBEVEX.Network;
using System;
using RichTextUtility;
using System.Linq;

public class EditBonusDetailPopUpController : BonusDetailPopUpController {

    [SerializeField]
    private EditBonusDetailPartController[] detailParts;

    [SerializeField]
    private BonusSkillController[] skillControllers;

    [SerializeField]
    private GameObject[] comboRes;
    [SerializeField]
    private ComboImageController comboPrefab;

    /// <summary>
    /// デッキ編集ボーナス詳細ポップアップを表示する処理
    /// </summary>
    protected override void SetParam(DeckOverAllData deckData, NwDataCardDeckDetail.OutParameter detailData) {
        List<PartsType> seriesPartsList = deckData.GetEditBonusPartsTypes(DeckBonus.Series);
        List<PartsType> genrePartsList = deckData.GetEditBonusPartsTypes(DeckBonus.Genre);
        List<PartsType> brandPartsList = deckData.GetEditBonusPartsTypes(DeckBonus.Brand);
        List<PartsType> oshimenPartsList = deckData.GetEditBonusPartsTypes(DeckBonus.Oshimen);

        CardOverAllData[] deckCards = deckData.BaseDeckData.GetDeckCards();

        // Index i must line up across detailParts, skillControllers, the deck cards and
        // deck_card_list.
        for (int i = 0; i < detailParts.Length; i++) {
            bool inSeriesPartsFlag = seriesPartsList.Contains(detailParts[i].Part);
            bool inGenrePartsFlag = genrePartsList.Contains(detailParts[i].Part);
            bool inBrandPartsFlag = brandPartsList.Contains(detailParts[i].Part);
            bool isOshimen = oshimenPartsList.Contains(detailParts[i].Part);

            detailParts[i].Set(
                deckCards[i],
                detailData.deck_card_list[i],
                deckData.IsSeriesComp,
                seriesPartsList.Count,
                inSeriesPartsFlag,
                genrePartsList.Count,
                inGenrePartsFlag,
                brandPartsList.Count,
                inBrandPartsFlag,
                isOshimen);

            skillControllers[i].Set(deckCards[i], detailData.deck_card_list[i]);

        }

        foreach (DeckBonus bonusType in Enum.GetValues(typeof(DeckBonus)).Cast<DeckBonus>()) {

            // The combo is placed under comboRes[(int)bonusType], so comboRes needs an entry for
            // each DeckBonus value.
            ComboImageController combo = Instantiate(comboPrefab);
            combo.transform.SetParent(comboRes[(int)bonusType].transform, false);

            combo.Set(deckData, bonusType);
        }
    }
}
