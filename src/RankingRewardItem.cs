/*
 * Shows a single ranking reward as an icon and a name, and opens a detail popup when the icon is
 * clicked. Both public InitSet overloads copy their reward's fields into the private InitSet. That
 * method handles cards separately: a card gets a CardOverAllData built from option_json, while any
 * other item goes straight to the icon. The detail popup is placed in a custom popup window and
 * destroyed when that window closes.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RankingRewardItem : MonoBehaviour
{
    [SerializeField]
    private Transform iconTarget;

    [SerializeField]
    private Icon.IconBoard rewardIcon;

    [SerializeField]
    private Text rewardItemName;

    [SerializeField]
    private IconDetailPopup detailPopPrefab;

    [SerializeField]
    private Button iconButton;

    private CardOverAllData cardData;

    public void InitSet(NwDataLiveEventInfo.OutParameter.EventData.RankingReward.Reward reward, int ranking)
    {
        InitSet(reward.item_type, 
            reward.item_id,
            reward.item_name,
            reward.option_json,
            reward.item_count,
            ranking);
    }

    public void InitSet(NwDataLiveEventScoreRankingReward.OutParameter.ScoreReward.RankingReward.Reward reward, int ranking)
    {
        InitSet(reward.item_type,
            reward.item_id,
            reward.item_name,
            reward.option_json,
            reward.item_count,
            ranking);
    }

    void InitSet(int itemType, string itemId, string itemName, string optionJson, int itemCount, int ranking)
    {
        Icon.IconBoard icon = Instantiate(rewardIcon);
        icon.transform.SetParent(iconTarget);
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;

        // GetHashCode on an enum returns its underlying value, so this compares itemType with the
        // card type's number.
        var isCard = (itemType == Icon.IconType.Card.GetHashCode());

        if (isCard)
        {
            this.CreateCardIconData(itemId, optionJson);
            icon.SetCardData(cardData);
            // Card icons show their count through a separate count board set to number mode.
            icon.ShowCountBoard(Icon.CountType.Number, itemCount);
        }
        else
        {
            icon.SetData(itemType, itemId, itemCount, null);
        }

        this.rewardItemName.text = itemName;
        this.iconButton.interactable = true;

        var isHideItem = (itemId == "0");    // 「0」は、隠しコンテンツを指す
        // Clicks are ignored for hidden items. Non-card items respond only when their icon data
        // exists and allows the big view. The icon and name are still shown either way.
        this.iconButton.OnClickAsObservable().Where(_ => !isHideItem && (isCard || (icon.IconData != null && icon.IconData.IsShowBig)))
            .Subscribe(x =>
            {
                var popup = Instantiate(this.detailPopPrefab);
                popup.Init(itemType, itemId, delegate()
                {
                    PopupWindowManager.OpenCustom(popup.gameObject, () => 
                    {
                        Destroy(popup.gameObject);

                    }, null, null, PopupWindow.ButtonSpriteType.Close);
                }, this.cardData);
            }).AddTo(this.gameObject);
   }

    /// <summary>
    /// Without option_json the card gets zero rarity, brand and evolution values and no
    /// compatibility.
    /// </summary>
    private void CreateCardIconData(string cardId, string optionJson)
    {
        this.cardData = new CardOverAllData();

        if (!string.IsNullOrEmpty(optionJson))
        {
            var param = JsonUtility.FromJson<Card.CardOption>(optionJson);
            this.cardData.SetValueData(
                                cardId, param.rare, param.brand,
                                param.evolution_type, param.compatibility);
        }
        else
        {
            this.cardData.SetValueData(cardId, 0, 0, 0, null);
        }
    }
}
