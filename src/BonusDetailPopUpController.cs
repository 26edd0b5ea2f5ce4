/*
 * Abstract detail pop-up that shows a deck's bonus view and skill view on two canvases, with arrow
 * buttons switching between them. Start wires the close and arrow clicks, each disposed with the
 * game object, and sets the shared window's title sprite. Set adjusts the icons and hyphens for
 * decks with a tops-and-bottoms card, then hands the data to the subclass's SetParam.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public abstract class BonusDetailPopUpController : BasePopUpController
{
    [SerializeField]
    Button closeButton;
    [SerializeField]
    Sprite title;
    [SerializeField]
    Button leftArrow;
    [SerializeField]
    Button rightArrow;
    [SerializeField]
    Image topsIconImage;
    [SerializeField]
    Sprite topsAndBottomsIcon;
    [SerializeField]
    Image bottomsImage;
    [SerializeField]
    Image hyphenImage;
    [SerializeField]
    Image skillTopsIconImage;
    [SerializeField]
    Image skillBottomsIconImage;
    [SerializeField]
    Image skillHyphenImage;
    [SerializeField]
    Sprite skillTopsAndBottomsSprite;

    [SerializeField]
    GameObject bonusCanvas;
    [SerializeField]
    GameObject skillCanvas;

    /// <summary>
    /// Each subclass fills this in; Set calls it last, after the shared icon layout is applied.
    /// </summary>
    protected abstract void SetParam(DeckOverAllData deckData, NwDataCardDeckDetail.OutParameter detailData);

    void Start()
    {
        closeButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                Close();
            })
            .AddTo(gameObject);

        leftArrow.OnClickAsObservable()
            .Subscribe(_ =>
            {
                // Both arrows run the same toggle: a hidden bonus canvas is shown with the skill
                // canvas hidden, otherwise a hidden skill canvas is shown; if both are active,
                // nothing changes.
                if (!bonusCanvas.activeSelf)
                {
                    bonusCanvas.gameObject.SetActive(true);
                    skillCanvas.gameObject.SetActive(false);
                }
                else if (!skillCanvas.activeSelf)
                {
                    bonusCanvas.gameObject.SetActive(false);
                    skillCanvas.gameObject.SetActive(true);
                }
            })
            .AddTo(gameObject);

        rightArrow.OnClickAsObservable()
            .Subscribe(_ =>
            {
                if (!bonusCanvas.activeSelf)
                {
                    bonusCanvas.gameObject.SetActive(true);
                    skillCanvas.gameObject.SetActive(false);
                }
                else if (!skillCanvas.activeSelf)
                {
                    bonusCanvas.gameObject.SetActive(false);
                    skillCanvas.gameObject.SetActive(true);
                }
            })
            .AddTo(gameObject);

        // Writes to the shared CardPopUpWindow instance, so this title replaces whichever one was
        // set before.
        CardPopUpWindow.Instance.SetTitleSprite(title);
    }

    public void Set(DeckOverAllData deckData, NwDataCardDeckDetail.OutParameter detailData)
    {
        // With a tops-and-bottoms card the tops icons take the combined sprites and the bottoms
        // icons are hidden; otherwise only the hyphens are hidden.
        if (deckData.BaseDeckData.HasTopsAndBottomsCard())
        {
            topsIconImage.sprite = topsAndBottomsIcon;
            bottomsImage.gameObject.SetActive(false);
            hyphenImage.gameObject.SetActive(true);
            skillBottomsIconImage.gameObject.SetActive(false);
            skillHyphenImage.gameObject.SetActive(true);
            skillTopsIconImage.sprite = skillTopsAndBottomsSprite;
        }
        else
        {
            hyphenImage.gameObject.SetActive(false);
            skillHyphenImage.gameObject.SetActive(false);
        }
        SetParam(deckData, detailData);
    }
}
