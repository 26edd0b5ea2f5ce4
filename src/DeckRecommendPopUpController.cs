/*
 * Popup where picking a genre button requests a genre-based deck recommendation and then closes.
 * The genre buttons are handed the shared selectId. Whenever selectId changes to a value above
 * Card.Genre.None, the manager's GenreRecommend runs with that id; cancel closes without
 * recommending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

public class DeckRecommendPopUpController : BasePopUpController
{
    [SerializeField]
    Sprite titleSprite;

    [SerializeField]
    List<IconButton> genreButtons = new List<IconButton>();
    
    [SerializeField]
    Button cancelButton;

    [SerializeField]
    GameObject buttonsParent;

    IntReactiveProperty selectId = new IntReactiveProperty(0);

    void OnEnable()
    {
        // Reset on each enable so that a selection from an earlier opening does not count.
        selectId.Value = (int)Card.Genre.None;
        SingletonMonoBehaviour<CardPopUpWindow>.Instance.SetTitleSprite(titleSprite);
    }

    void Start()
    {
        if (Menu.CurMenuType == MenuType.CardDeck)
        {
            selectId.Value = (int)Card.Genre.None;
            for (int i = 0; i < genreButtons.Count; i++)
            {
                // Buttons get ids starting at 1 in list order; they are only initialized and moved
                // under buttonsParent in the card deck menu.
                genreButtons[i].Init(i + 1, string.Empty, true);
                genreButtons[i].transform.SetParent(buttonsParent.transform, false);
            }
        }

        cancelButton
            .OnClickAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                // Clearing OnClosed first means Close runs without any previously set close
                // callback.
                OnClosed = null;
                Close();
            }).AddTo(gameObject);

        foreach (var button in genreButtons)
        {
            button.OnButton(selectId);
        }
        selectId
            .TakeUntilDestroy(gameObject)
            .Where((int id) => id > (int)Card.Genre.None)
            .Subscribe((int id) =>
            {
                //おすすめ処理
                SingletonClass<DeckDataManager>.Instance.GenreRecommend(id);
                Close();
            }).AddTo(gameObject);
    }
}
