/*
 * Drives the live result reward screen. Play fills the card gauges, the player gauge and the
 * reward items from LiveData. After waitForCardTime it runs them as one chain, cards then player
 * then items, with the configured pauses between steps. FinishAction ends the chain. It commits
 * the user, deck and card data and then runs the caller's callback. A single click skips
 * everything and jumps straight to FinishAction, whose guard makes the chain's own later call do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using UniRx.Triggers;
using MonoBehaviourExtension;

public class ResultReward : MonoBehaviour {
    /// <summary>
    /// Holds the caller's callback until FinishAction runs it and clears it, so it fires at most
    /// once.
    /// </summary>
    private System.Action CompletedEvent;
    [SerializeField] private CardExpGauge[] cardExpGauges;
    [SerializeField] private PlayerExpGauge playerExpGauge;
    [SerializeField] private ResultRewardItem[] rewardItems;
    [SerializeField] private Animator itemDetailAnime;
    [SerializeField] private Text totalPointText;
    [SerializeField] private Text bonusRateText;
    [SerializeField] private Text boostRateText;
    [SerializeField] private GameObject boostRateObj;
    [SerializeField] private NumberSprites boostRateImage;

    /// <summary>
    /// All the delays below except waitForCardTime are set to zero by the skip click, so the rest
    /// of the chain runs without pauses.
    /// </summary>
    [SerializeField] private float waitForCardTime;
    [SerializeField] private float cardSpacingTime;
    [SerializeField] private float waitForUserTime;
    [SerializeField] private float waitForItemTime;
    [SerializeField] private float itemSpacingTime;
    [SerializeField] private float waitForFinishTime;
    private bool isCompleted;

    public void Play(System.Action completedEvent)
    {
        CompletedEvent = completedEvent;
        //cardExpは一枚ごとに演出だしてます
        for (int i = 0; i < LiveData.ResultData.result_data.update_card_list.Length; i++)
        {
            // Cards beyond the number of gauges are logged and not shown.
            if (i < cardExpGauges.Length)
            {
                cardExpGauges[i].Init(LiveData.ResultData.result_data.update_card_list[i]);
            }
            else
            {
                VELBEVEX.LHDebug.LogError(string.Format("InvalidUpdateCardLength: {0}", LiveData.ResultData.result_data.update_card_list.Length));
            }
        }

        playerExpGauge.Init(LiveData.ResultData.user_data);

        for (int i = 0; i < LiveData.ResultData.result_data.get_item_list.Length; i++)
        {
            if (i < rewardItems.Length)
            {
                // Each item gets OnItemDetail as its click handler, which shows the shared detail
                // popup.
                rewardItems[i].Init(LiveData.ResultData.result_data.get_item_list[i], OnItemDetail);
            }
            else
            {
                VELBEVEX.LHDebug.LogError(string.Format("InvalidGetItemListLength: {0}", LiveData.ResultData.result_data.get_item_list.Length));
            }
        }

        this.DelayTime(waitForCardTime, () =>
                       {
                           PlayCardExp();
                       });
        // The first click before completion skips every gauge and item, draws the point texts and
        // finishes at once.
        this.UpdateAsObservable()
            .Where(_ => Input.GetMouseButtonDown(0) && !isCompleted)
            .Take(1)
            .Subscribe(_ =>
                       {
                           cardSpacingTime = 0;
                           waitForUserTime = 0;
                           waitForItemTime = 0;
                           itemSpacingTime = 0;
                           waitForFinishTime = 0;
                           for (int i = 0; i < LiveData.ResultData.result_data.update_card_list.Length; i++)
                           {
                               if (i < cardExpGauges.Length)
                                {
                                    cardExpGauges[i].Skip();
                                 }
                           }
                           playerExpGauge.Skip();
                           for (int i = 0; i < LiveData.ResultData.result_data.get_item_list.Length; i++)
                           {
                               if (i < rewardItems.Length)
                               {
                                   rewardItems[i].Skip();
                               }
                           }
                           ShowPointTexts();
                           FinishAction();
                       });
    }

    private void PlayCardExp(int cardIndex = 0)
    {
        cardExpGauges[cardIndex].Play(() =>
        {
            cardIndex += 1;
            // The chain stops at whichever runs out first, the card list or the gauge array, then
            // waits waitForUserTime before the player gauge.
            if (cardIndex < LiveData.ResultData.result_data.update_card_list.Length && cardIndex < cardExpGauges.Length)
            {
                this.DelayTime(cardSpacingTime, () =>
                               {
                                   PlayCardExp(cardIndex);
                               });
            }
            else
            {
                this.DelayTime(waitForUserTime, PlayUserExp);
            }
        });
    }

    private void PlayUserExp()
    {
        playerExpGauge.Play(() =>
        {
            // After the player gauge completes, wait waitForItemTime before the first reward item.
            this.DelayTime(waitForItemTime, () =>
            {
                PlayItemAction();
            });
        });
    }

    private void PlayItemAction(int itemIndex = 0)
    {
        rewardItems[itemIndex].Play(() =>
        {
            itemIndex += 1;
            // As with the cards, the chain stops at the shorter of the item list and the
            // rewardItems array, then waits waitForFinishTime before FinishAction.
            if (itemIndex < LiveData.ResultData.result_data.get_item_list.Length && itemIndex < rewardItems.Length)
            {
                this.DelayTime(itemSpacingTime, () =>
                {
                    PlayItemAction(itemIndex);
                });
            }
            else
            {
                this.DelayTime(waitForFinishTime, FinishAction);
            }
        });

        // Runs when each item starts, not when it ends, so the point texts appear with the first
        // item and are set again for each later one.
        ShowPointTexts();
    }

    private void ShowPointTexts()
    {
        NwDataLiveResult.OutParameter.ResultData.ExchangePointData exchangePointData = LiveData.ResultData.result_data.exchange_point_data;
        // Exchange points take priority when they exist and are positive; otherwise the event
        // point texts are shown.
        if (exchangePointData != null && 0 < exchangePointData.total_point)
        {
            ShowExchangePoint();
        }
        else
        {
            ShowEventBonus();
        }
    }

    private void ShowEventBonus()
    {

        if (0 < LiveData.ResultData.result_data.base_event_point)
        {
            // The total is the sum of the three parts: base 1000, bonus 200 and boost 300 give
            // 1500.
            int totalPoint = LiveData.ResultData.result_data.base_event_point + LiveData.ResultData.result_data.bonus_event_point + LiveData.ResultData.result_data.boost_event_point;
            // レート:85,000
            totalPointText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.EventPtBaseFormat), totalPoint);
        }
        // The rate is a percentage where 100 means no bonus. A rate of 120 is shown as 20.
        bool isBonus = 100 < LiveData.ResultData.result_data.event_point_rate;
        if (isBonus)
        {
            bonusRateText.gameObject.SetActive(true);
            bonusRateText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.EventPtBonusRateFormat), LiveData.ResultData.result_data.event_point_rate - 100);
        }
        if (100 < LivePlayData.SaveData.StaminaRate)
        {
            // Integer division: a StaminaRate of 200 gives 2, and 250 also gives 2.
            int rate = LivePlayData.SaveData.StaminaRate / 100;
            // スタミナ消費量2倍：+▲▲▲▲％
            boostRateText.gameObject.SetActive(true);
            // The format depends on whether the bonus line is also shown.
            boostRateText.text = isBonus ? string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.EventPtBoostRateFormat), rate) : string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.EventPtBoostRateOnlyFormat), rate);
            boostRateObj.SetActive(true);
            boostRateImage.SetScore(rate);
        }
    }

    private void ShowExchangePoint()
    {
        int totalPoint = LiveData.ResultData.result_data.exchange_point_data.total_point;
        // 獲得交換ポイント数: 3,180 Pt
        totalPointText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.ExchangePtTotalFormat), totalPoint);

        int rate = LiveData.ResultData.result_data.exchange_point_data.bonus_rate;
        // The same percentage rule applies here: a bonus_rate of 120 shows as 20.
        if (100 < rate)
        {
            // ボーナス: +20％
            bonusRateText.gameObject.SetActive(true);
            bonusRateText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.ExchangePtBonusRateFormat), rate - 100);
        }
    }

    public void OnItemDetail(ResultRewardItem item)
    {
        itemDetailAnime.gameObject.SetActive(true);
        // One shared detail popup is moved under the clicked item, centred on it, and its InAnim
        // state is restarted from the start on layer 0. The popup's first child Text shows the
        // item name.
        itemDetailAnime.transform.SetParent(item.transform);
        itemDetailAnime.transform.localPosition = Vector3.zero;
        itemDetailAnime.Play("InAnim", 0, 0);
        itemDetailAnime.gameObject.GetComponentInChildren<Text>().text = item.ItemName;
    }

    private void FinishAction()
    {
        // The skip click and the end of the chain both reach this method, and only the first call
        // does the work.
        if (isCompleted)
        {
            return;
        }
        isCompleted = true;
        // Commits the result to the user data before adding the deck and cards, and runs the
        // callback last.
        SingletonClass<GameData>.Instance.UserData.Set(LiveData.ResultData.user_data);

        var addDeckData = LiveData.ResultData.result_data.add_deck_data;
        // A deck is added only when the result carries a positive deck_id.
        if (addDeckData != null && 0 < addDeckData.deck_id)
        {
            SingletonClass<DeckDataManager>.Instance.AddDeckData(addDeckData.deck_id, addDeckData.card_id_list);
        }

        foreach (NwDataLiveResult.OutParameter.ResultData.GetCard data in LiveData.ResultData.result_data.get_card_list)
        {
            SingletonClass<CardDataManager>.Instance.AddValueData(data);
        }

        if (CompletedEvent != null)
        {
            CompletedEvent();
            CompletedEvent = null;
        }
    }
}
