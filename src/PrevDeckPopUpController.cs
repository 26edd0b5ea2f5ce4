/*
 * Shows a pop-up with a copy of a deck built from the given data, plus a yes/no choice. Set builds
 * the deck view and then wires both buttons. Yes gives the shown deck the currently selected deck
 * index before closing, and No clears the close callback first. Both paths close the pop-up and
 * destroy it through the shared card pop-up window.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;


public class PrevDeckPopUpController : BasePopUpController
{
    [SerializeField]
    private Button yesButton;

    [SerializeField]
    private Button noButton;

    [SerializeField]
    private DeckSettingController deckPref;

    [SerializeField]
    private GameObject deckRes;

    private DeckSettingController deck = null;

    [SerializeField]
    private Sprite titleImage;

    private void  OnEnable()
    {
        SingletonMonoBehaviour<CardPopUpWindow>.Instance.SetTitleSprite(titleImage);
    }

    public void Set(DeckOverAllData deckData, int currentTotalBp = 0, int prevTotalBp = 0)
    {
        deck = Instantiate(deckPref);

        // worldPositionStays false keeps the prefab's local layout under the container, and scale
        // is then forced to one. Each call to Set adds another deck instance and another pair of
        // button subscriptions.
        deck.transform.SetParent(deckRes.transform, false);

        deck.CreateDeckOverAllData(deckData);

        deck.SetDeckCards();

        deck.SetActiveDeckCards(true);

        deck.transform.localScale = Vector3.one;

        OnPopUpButton();
    }

    private void OnPopUpButton()
    {
        yesButton
            .OnClickAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                deck.DeckData.BaseDeckData.DeckId = SingletonClass<DeckDataManager>.Instance.SelectIdx;
 
                Close();
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
            })
            .AddTo(gameObject);

        noButton
            .OnClickAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                OnClosed = null;

                Close();
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
            })
            .AddTo(gameObject);
    }
}
