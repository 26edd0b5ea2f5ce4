/*
 * Fills one deck part's bonus detail row: the series name or a no-series marker, a genre icon and
 * brand logo taken from the card, and the series, genre and brand bonus badges. Genre and brand
 * each use a two-image pair indexed by Roll, showing Main when the card supplies a value and Sub
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusDetailPartController : MonoBehaviour
{
    [SerializeField]
    private PartsType part;

    [SerializeField]
    private Text seriesName;

    [SerializeField]
    private Image noSeries;

    [SerializeField]
    private Image[] genreImage;

    [SerializeField]
    private Sprite[] genreSprites;

    [SerializeField]
    private Image[] brandImage;

    [SerializeField]
    private Image[] bonusImages;

    [SerializeField]
    private Sprite bonusFrame;

    /// <summary>
    /// Index into genreImage and brandImage: Main (0) holds the card-specific sprite, Sub (1) is
    /// the fallback shown when the card has none.
    /// </summary>
    protected enum Roll
    {
        Main = 0,
        Sub,
    }

    public PartsType Part
    {
        get
        {
            return part;
        }
    }

    protected Sprite BonusFrame
    {
        get
        {
            return bonusFrame;
        }
    }

    /// <summary>
    /// The bool flags alone decide whether each badge is visible; the counts only decide its
    /// sprite, and isSeriesComp is not read here.
    /// </summary>
    public virtual void Set(CardOverAllData cardData, NwDataCardDeckDetail.OutParameter.DeckCard deckCardInfo, bool isSeriesComp, int seriesCount, bool isSeriesBonus, int genreCount, bool isGenreBonus, int brandCount, bool isBrandBonus)
    {
        seriesName.text = deckCardInfo.series_name;
        // An empty or null series name hides the label and shows the no-series image in its place.
        if (string.IsNullOrEmpty(seriesName.text)) {
            seriesName.gameObject.SetActive(false);
            noSeries.gameObject.SetActive(true);
        } else {
            noSeries.gameObject.SetActive(false);
        }

        if (cardData != null) {
            // ジャンル
            int genreIndex = cardData.Values.Genre - 1;
            // Genre values start at 1, so genre 3 uses genreSprites[2]; genre 0 gives index -1 and
            // falls back to the Sub image.
            bool genreChange = (0 <= genreIndex);
            if (genreChange) genreImage[(int)Roll.Main].sprite = genreSprites[genreIndex];
            genreImage[(int)Roll.Main].gameObject.SetActive(genreChange);
            genreImage[(int)Roll.Sub].gameObject.SetActive(!genreChange);

            // ブランド
            BrandData brand = cardData.Values.Brand == 0 ? null : SingletonClass<BrandDataManager>.Instance.GetBrandData(cardData.Values.Brand);
            // Brand 0 skips the manager lookup; a null lookup result also falls back to the Sub
            // image.
            bool brandChange = brand != null;
            if (brandChange) brandImage[(int)Roll.Main].sprite = brand.LogoSprite;
            brandImage[(int)Roll.Main].gameObject.SetActive(brandChange);
            brandImage[(int)Roll.Sub].gameObject.SetActive(!brandChange);
        } else {
            // Without card data, both pairs show their fallback images.
            genreImage[(int)Roll.Main].gameObject.SetActive(false);
            genreImage[(int)Roll.Sub].gameObject.SetActive(true);
            brandImage[(int)Roll.Main].gameObject.SetActive(false);
            brandImage[(int)Roll.Sub].gameObject.SetActive(true);
        }

        // bonusImages is indexed by the DeckBonus value, so it needs an entry at the Series, Genre
        // and Brand positions.
        bonusImages[(int)DeckBonus.Series].gameObject.SetActive(isSeriesBonus);
        bonusImages[(int)DeckBonus.Genre].gameObject.SetActive(isGenreBonus);
        bonusImages[(int)DeckBonus.Brand].gameObject.SetActive(isBrandBonus);

        // A count above 1, such as 2, swaps the badge to bonusFrame; a count of 0 or 1 leaves
        // whatever sprite the badge already has.
        if (1 < seriesCount) {
            bonusImages[(int)DeckBonus.Series].sprite = bonusFrame;
        }
        if (1 < genreCount) {
            bonusImages[(int)DeckBonus.Genre].sprite = bonusFrame;
        }
        if (1 < brandCount) {
            bonusImages[(int)DeckBonus.Brand].sprite = bonusFrame;
        }
    }
}
