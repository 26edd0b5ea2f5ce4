/*
 * Lays out a ranked player's deck as card icons in four slots, one per part. deckCardParents is
 * indexed by the PartsType value, so its order must match that enum. Each icon opens a card detail
 * popup on click, inside a custom popup window that destroys the popup when it closes.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class RankingUserDeckInfoController : MonoBehaviour
{
    [SerializeField]
    private GameObject topsBottomsBoard;

    [SerializeField]
    private Transform[] deckCardParents;

    [SerializeField]
    private IconDetailPopup iconDetailPopObj;

    public void Init(CardOverAllData accessoryData, CardOverAllData topsData, CardOverAllData bottomsData, CardOverAllData shoesData)
    {
        this.CreateDeckIcon(accessoryData, this.deckCardParents[(int)PartsType.Accessory]);
        this.CreateDeckIcon(topsData, this.deckCardParents[(int)PartsType.Tops]);

        // With no bottoms card the bottoms slot is left as it is. When bottoms data exists,
        // topsData must not be null, because its category is read.
        if (bottomsData != null)
        {
            if (topsData.Values.Category.GetHashCode() != (int)CategoryType.TopsBottoms)
            {
                this.CreateDeckIcon(bottomsData, this.deckCardParents[(int)PartsType.Bottoms]);
            }
            else
            {
                // A tops card of the tops-and-bottoms category covers both parts, so the bottoms
                // slot is hidden and the combined board is shown instead.
                this.deckCardParents[(int)PartsType.Bottoms].gameObject.SetActive(false);
                this.topsBottomsBoard.SetActive(true);
            }
        }

        this.CreateDeckIcon(shoesData, this.deckCardParents[(int)PartsType.Shoes]);
    }

    private void CreateDeckIcon(CardOverAllData cardData, Transform parent)
    {
        var icon = Instantiate(SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon());
        icon.transform.SetParent(parent);
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one;

        icon.SetCardData(cardData, false, false);

        var button = icon.GetComponent<Button>();
        button.OnClickAsObservable()
            .Subscribe(_ =>
            {
                var popup = Instantiate(this.iconDetailPopObj);
                popup.Init(IconType.Card.GetHashCode(), cardData.Values.CardId, delegate ()
                {
                    PopupWindowManager.OpenCustom(popup.gameObject, () =>
                    {
                        Destroy(popup.gameObject);

                    }, null, null, PopupWindow.ButtonSpriteType.Close);
                }, cardData);
            }).AddTo(this.gameObject);
    }
}
