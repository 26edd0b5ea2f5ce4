/*
 * Shows a genre icon for each deck part, indexed by PartsType, using genre numbers that start at 1
 * to pick sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class DeckCardGenreController : MonoBehaviour
{
    [SerializeField]
    private Image[] genreImage;

    [SerializeField]
    private Sprite[] genreSprites;

    #region runFunctionMethod

    public void Set(DeckOverAllData deckData)
    {
        var cards = deckData.BaseDeckData.GetDeckCards();
        Set(cards);
    }

    public void Set(CardOverAllData[] cards)
    {
        // Every PartsType value needs a slot in both cards and genreImage.
        foreach (var part in System.Enum.GetValues(typeof(PartsType)).Cast<PartsType>())
        {
            // A missing card counts as genre 0.
            var genre = (cards[(int)part] == null) ? 0 : cards[(int)part].Values.Genre;
            // Genre 0, or the bottoms slot when tops is a combined card, hides the icon; otherwise
            // genre 2, for example, shows genreSprites[1].
            if (genre == 0 || (part == PartsType.Bottoms && cards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms)) {
                genreImage[(int)part].gameObject.SetActive(false);
            } else {
                genreImage[(int)part].sprite = genreSprites[genre - 1];
                genreImage[(int)part].gameObject.SetActive(true);
            }
        }
    }
    #endregion
}
