/*
 * Confirmation popup that previews a recommended deck beside the current and recommended total AP
 * and lets the user adopt it. Set builds the preview and registers the buttons. Yes pushes the
 * shown deck into the currently selected deck slot; no discards it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class DeckSelectRecommendPopUpController : BasePopUpController
{
    DeckSettingController deck;

    [SerializeField]
    Button yesButton;

    [SerializeField]
    Button noButton;

    [SerializeField]
    DeckSettingController deckPref;

    [SerializeField]
    GameObject deckRes;

    [SerializeField]
    Text confirm;

    [SerializeField]
    Text currentAp;

    [SerializeField]
    Text recommendAp;
    
    [SerializeField]
    Sprite titleImage;

    /// <summary>
    /// Deck view built by Set from deckPref; the yes handler reads its data.
    /// </summary>
    public DeckSettingController Deck { get { return deck; } set { deck = value; } }

    void OnEnable()
    {
        SingletonMonoBehaviour<CardPopUpWindow>.Instance.SetTitleSprite(titleImage);
    }


    public void Set(DeckOverAllData deckData, int currentTotalAp, int recommendTotalAp)
    {
        // A new deck view is created on each Set call and parented under deckRes, keeping its
        // local transform.
        deck = Instantiate(deckPref) as DeckSettingController;
        deck.transform.SetParent(deckRes.transform, false);

        //  ジャンルこの表示を変える
        var text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.SelectDeck.ChangeConfirm);
        var selectGenre = (Card.Genre)LivePlayData.SaveData.Genre;
        var genreText = string.Empty;
        // The genre label comes from the SelectDeck text type whose name equals the saved genre's
        // enum name. With no match, genreText stays empty and the confirm text is formatted with
        // an empty string.
        var values = System.Enum.GetValues(typeof(VELBEVEX.TextType.SelectDeck)).Cast<VELBEVEX.TextType.SelectDeck>();

        foreach (var select in values)
        {
            if (selectGenre.ToString() == select.ToString())
            {
                genreText = VELBEVEX.TextManager.Get(select);
                break;
            }
        }
        confirm.text = string.Format(text, genreText);
        //  apの表示を変える
        var apText = VELBEVEX.TextManager.Get(VELBEVEX.TextType.Card.ApFormat);
        currentAp.text = string.Format(apText, currentTotalAp.ToString());
        recommendAp.text = string.Format(apText, recommendTotalAp.ToString());
        // recommendのデッキを生成する。
        deck.CreateDeckOverAllData(deckData);
        deck.SetDeckCards();
        deck.SetActiveDeckCards(true);
        // Scale is forced to one after the deck view is built.
        deck.transform.localScale = Vector3.one;
        // ボタンの動作を登録
        OnPopUpButton();
    }
    void OnPopUpButton()
    {
        yesButton
            .OnClickAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                // The selected slot's id is stamped onto the recommended data so the update
                // targets the slot being edited.
                Deck.DeckData.BaseDeckData.DeckId = SingletonClass<DeckDataManager>.Instance.SelectIdx;
                SingletonClass<DeckDataManager>.Instance.PushDeckUpdate(Deck.DeckData, 
                    ()=>
                    {
                        // The popup is closed and destroyed only inside the callback passed to
                        // PushDeckUpdate.
                        Close();
                        SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
                    });
            })
            .AddTo(gameObject);
        noButton
        .OnClickAsObservable()
        .TakeUntilDestroy(gameObject)
        .Subscribe(_=> {
            // OnClosed is cleared before Close so no earlier close callback runs; the popup is
            // then destroyed directly.
            OnClosed = null;
            Close();
            SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
        }).AddTo(gameObject);
    }
}
