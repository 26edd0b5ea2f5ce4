/*
 * Shows one deck AP figure, chosen by apType from DeckAPData, as sprite digits through a
 * NumberSpriteController. The sign is shown by swapping the digit set, delimiter, trailing sign
 * sprite and extension image between plus and minus versions, while the digits show the magnitude.
 * The last shown value is cached in apValue, so a call with an unchanged figure does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(NumberSpriteController))]
public class DeckAPController : MonoBehaviour
{
    [SerializeField]
    private DeckAPType apType;

    [SerializeField]
    private NumberSpriteController numberController;

    [SerializeField]
    private Sprite[] numbers;

    [SerializeField]
    private Sprite deliminateSprite;

    [SerializeField]
    private Sprite plusSprite;

    [SerializeField]
    private Sprite[] minusNumbers;

    [SerializeField]
    private Sprite minusDeliminateSprite;

    [SerializeField]
    private Sprite minusSprite;

    [SerializeField]
    private Image extentionImage;

    [SerializeField]
    private Sprite extentionSprite;

    [SerializeField]
    private Sprite minusExtentionSprite;

    /// <summary>
    /// The last value drawn or hidden; it starts at 0, matching what Awake draws.
    /// </summary>
    private int apValue;

    protected DeckAPType DeckAPType
    {
        get
        {
            return apType;
        }
    }

    protected NumberSpriteController NumberController
    {
        get
        {
            return numberController;
        }
    }
	
	void Awake ()
	{
	    numberController.SetSprite(apValue, false, false);
	}

    public virtual void SetBonusValue(DeckOverAllData deckData)
    {
        var checkAP = deckData.DeckAPData.GetAP(apType);
        // On the deck select menu, the genre figure is shown net of discordance: genre 50 with
        // discordance 20 displays 30.
        if ((Menu.SelectMenu == MenuType.SelectDeck) && (apType == global::DeckAPType.Genre)) {
            checkAP -= deckData.DeckAPData.GetAP(global::DeckAPType.Discordance);
        }

        // Only Oshimen, Event, BirthDay and MyRoom hide at zero; every other type goes on and
        // draws 0.
        if (checkAP == 0) {
            // Nonを表示しないUIはトータル以外は0で非表示
            if (apType == global::DeckAPType.Oshimen || apType == global::DeckAPType.Event || apType == global::DeckAPType.BirthDay || apType == global::DeckAPType.MyRoom) {
                numberController.gameObject.SetActive(false);
                apValue = checkAP;
                return;
            }
        }

        // An unchanged value returns early, which also leaves the number object's active state as
        // it was.
        if (checkAP == apValue) return;
        numberController.gameObject.SetActive(true);

        // Each sprite swap is skipped when its asset is unassigned, leaving the previous sprite in
        // place.
        if (checkAP < 0) {
            if (minusSprite != null) {
                numberController.SetLastImageSprite(minusSprite);
            }

            if ((minusNumbers != null) && (minusNumbers.Length > 0)) {
                numberController.SetChangeSprite(minusNumbers.ToList(), minusDeliminateSprite);
            }

            if (extentionImage != null) {
                extentionImage.sprite = minusExtentionSprite;
            }
        } else {
            if (plusSprite != null) {
                numberController.SetLastImageSprite(plusSprite);
            }

            if ((numbers != null) && (numbers.Length > 0)) {
                numberController.SetChangeSprite(numbers.ToList(), deliminateSprite);
            }

            if (extentionImage != null) {
                extentionImage.sprite = extentionSprite;
            }
        }

        // The digits are never negative: -15 draws as 15 with the minus sprites.
        numberController.SetSprite(Mathf.Abs(checkAP), false, false);
        apValue = checkAP;
    }
}
