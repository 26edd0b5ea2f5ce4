/*
 * Fills the deck bonus detail pop-up from the deck and the server's detail response. It shows the
 * first bonus series name, brand and genre images for the saved play settings, one detail part and
 * skill row per card slot, and a combo badge for each counted bonus type. The response is kept in
 * OutParam so the series list pop-up can read the remaining series names. It is released on
 * destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UniRx;

public class SelectBonusDetailPopUpController : BonusDetailPopUpController
{
    /// <summary>
    /// ボーナス詳細パーツコントローラー
    /// </summary>
    [SerializeField]
    BonusDetailPartController[] detailParts;

    /// <summary>
    /// スキルコントローラー配列
    /// </summary>
    [SerializeField]
    BonusSkillController[] skillControllers;

    /// <summary>
    /// コンボのRes
    /// </summary>
    [SerializeField]
    GameObject[] comboRes;

    /// <summary>
    /// コンボプレハブ
    /// </summary>
    [SerializeField]
    ComboImageController comboPrefab;

    /// <summary>
    /// シリーズ名
    /// </summary>
    [SerializeField]
    Text seriesName;

    [SerializeField]
    Image brandImage;

    [SerializeField]
    Image genreImage;

    [SerializeField]
    Sprite[] genreSprites;

    [SerializeField]
    Button seriesListButton;

    public NwDataCardDeckDetail.OutParameter OutParam { get; set; }

    void OnDestroy()
    {
        OutParam = null;
    }

    protected override void SetParam(DeckOverAllData deckData, NwDataCardDeckDetail.OutParameter detailData)
    {
        // Shows "-" when the series list is null or empty.
        seriesName.text = detailData.bonus_series_list == null || detailData.bonus_series_list.Length == 0
            ? "-"
            : detailData.bonus_series_list[0].series_name;

        OutParam = detailData;

        // The extra list is reachable only when there is more than one series, since the first is
        // already shown above.
        if ((detailData.bonus_series_list != null) && (OutParam.bonus_series_list.Length > 1))
        {
            seriesListButton.gameObject.SetActive(true);

            seriesListButton
                .OnClickAsObservable()
                .Subscribe(_ =>
                {
                    SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpAdd(Card.MenuPopUp.SeriesList);
                })
                .AddTo(gameObject);
        }
        else
        {
            seriesListButton.gameObject.SetActive(false);
        }

        brandImage.sprite = SingletonClass<BrandDataManager>.Instance.GetBrandData(LivePlayData.SaveData.Brand).LogoSprite;
        // Genre values start at 1. For example, Genre 1 uses genreSprites[0].
        genreImage.sprite = genreSprites[LivePlayData.SaveData.Genre - 1];

        // Each list holds the part types whose cards match that bonus. A null series list counts
        // as no matches.
        var series = detailData.bonus_series_list != null
            ? deckData.GetSelectBonusPartsTypes(DeckBonus.Series, detailData.bonus_series_list.Select(bonusSeries => bonusSeries.series_id).ToArray())
            : new System.Collections.Generic.List<PartsType>();
        var genre = deckData.GetSelectBonusPartsTypes(DeckBonus.Genre, new[] { LivePlayData.SaveData.Genre });
        var brand = deckData.GetSelectBonusPartsTypes(DeckBonus.Brand, new[] { LivePlayData.SaveData.Brand });

        CardOverAllData[] deckCards = deckData.BaseDeckData.GetDeckCards();

        // Slots are matched by index, so deckCards, deck_card_list and skillControllers must each
        // have at least as many entries as detailParts.
        for (int i = 0; i < detailParts.Length; ++i)
        {
            var seriesResult = series.Contains(detailParts[i].Part);
            var genreResult = genre.Contains(detailParts[i].Part);
            var brandResult = brand.Contains(detailParts[i].Part);

            detailParts[i].Set(
                deckCards[i],
                detailData.deck_card_list[i],
                deckData.IsSeriesComp,
                series.Count,
                seriesResult,
                genre.Count,
                genreResult,
                brand.Count,
                brandResult);
            skillControllers[i].Set(
                deckCards[i],
                detailData.deck_card_list[i]);
        }

        foreach (var type in System.Enum.GetValues(typeof(DeckBonus)).Cast<DeckBonus>())
        {
            var count = 0;

            // Only Brand, Series and the member with value 0 get a badge. Each badge is placed in
            // the comboRes entry indexed by that member's numeric value.
            if (type == DeckBonus.Brand)
            {
                count = brand.Count;
            }
            else if ((int)type == 0)
            {
                count = genre.Count;
            }
            else if (type == DeckBonus.Series)
            {
                count = series.Count;
            }
            else
            {
                continue;
            }

            var combo = Instantiate(comboPrefab);

            combo.transform.SetParent(comboRes[type.GetHashCode()].transform, false);

            combo.Set(count, type);
        }
    }
}
