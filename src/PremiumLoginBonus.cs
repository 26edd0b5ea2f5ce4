/*
 * Builds the premium long-term login bonus board from server data and plays the reward animation
 * for the next bonus. Init stores the data, sets the board to 16 rows and passes the base class an
 * asset path built from image_id. CreateList then fills each cell between firstIdx and lastIdx.
 * Each filled cell gets a status, the Current cell is kept in getItem, and unreceived cards go
 * into cardEffectList. PlayGetAnime looks up the next reward in bonus_list, or uses the no-next
 * animation when there is none. CreateDummyData builds a 16-cell sample set with bonus 4 as the
 * current one.
 */
using VELBEVEX;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレミアムログインボーナス
/// 
/// </summary>
public class PremiumLoginBonus : BaseLongTermLoginBonus
{
    const int cellCount = 16;
    NwDataHome.OutParameter.PremiumLoginBonusData premiumBonusData;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PremiumLoginBonus() { }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="bonus"></param>
    /// <param name="initEndAction"></param>
    public void Init(NwDataHome.OutParameter.PremiumLoginBonusData bonus, Action initEndAction)
    {
        // Assigned first, so the field is populated before base.Init runs; CreateList and
        // PlayGetAnime both read it.
        premiumBonusData = bonus;

        getId = premiumBonusData.bonus_id;
        maxRowCount = cellCount;

        var assetName = GameMaster.GetData<AssetName>();
        string loadPath = string.Format(assetName.PremiumLoginBonusDataFormat, premiumBonusData.image_id);
        base.Init(loadPath, initEndAction);
    }

    /// <summary>
    /// リストを作成
    /// </summary>
    protected override void CreateList()
    {
        // The range is inclusive and comes from the base class. A cell is instantiated for every
        // index, but only indices inside bonus_list get data and a status.
        for (int i = firstIdx; i <= lastIdx; i++)
        {
            LongTermLoginBonusItem item = GameObject.Instantiate(bonusItem) as LongTermLoginBonusItem;
            item.transform.SetParent(bonusRoot);

            if (i < premiumBonusData.bonus_list.Length)
            {
                var bonus = premiumBonusData.bonus_list[i];
                item.Init(bonus.bonus_id, bonus.item_type, bonus.item_id, bonus.item_count, bonus.rarity);
                var status = GetStatus(bonus.bonus_id, bonus.is_received);

                // Only cards not yet received get the card effect.
                if(bonus.item_type == (int)Icon.IconType.Card && status != LoginBonusItem.State.Geted)
                {
                    cardEffectList.Add(item);
                }

                item.SetStatus(status);

                // If more than one cell were Current, the last one in the loop would become
                // getItem.
                if (status == LoginBonusItem.State.Current)
                {
                    getItem = item;
                }
            }
        }
    }

    /// <summary>
    /// 報酬獲得演出を再生
    /// </summary>
    /// <param name="finishedEvent"></param>
    public void PlayGetAnime(Action finishedEvent)
    {
        finishEvent = finishedEvent;
        var nextBonus = premiumBonusData.next_bonus_data;
        if (nextBonus != null && nextBonus.bonus_id > 0)
        {
            // bonus_id is 1-based and used as a position, so a next bonus_id of 5 reads
            // bonus_list[4]; the bonus_id > 0 check keeps the index from going negative.
            var bonus = premiumBonusData.bonus_list[nextBonus.bonus_id - 1];
            PlayGetAnime(bonus.item_type, bonus.item_id, bonus.item_count, nextBonus.item_name);
        }
        else
        {
            PlayGetAnimeNoNext();
        }
    }

    /// <summary>
    /// ダミーデータを作成
    /// </summary>
    /// <returns></returns>
    NwDataHome.OutParameter.PremiumLoginBonusData CreateDummyData()
    {
        var data = new NwDataHome.OutParameter.PremiumLoginBonusData();
        int length = cellCount;
        data.bonus_id = 4;
        Debug.Log("length: " + length + ", getId: " + data.bonus_id);
        data.image_id = 1;
        data.bonus_list = new NwDataHome.OutParameter.PremiumLoginBonusData.Bonus[length];

        for (int i = 0; i < data.bonus_list.Length; i++)
        {
            data.bonus_list[i] = new NwDataHome.OutParameter.PremiumLoginBonusData.Bonus();
            // Cell types repeat every 10 cells, so cells 1, 4, 11 and 14 are cards and cell 10 is
            // overridden to fan club points.
            int index = (i % 10);

            bool isCard = DummyIsCard(index);
            data.bonus_list[i].bonus_id = i + 1;
            // Every cell whose id is below the current bonus_id counts as received: with bonus_id
            // 4, cells 1 to 3 are received.
            data.bonus_list[i].is_received = data.bonus_id > data.bonus_list[i].bonus_id ? true : false;
            if (i == 10)
            {
                data.bonus_list[i].item_type = (int)Icon.IconType.FcPoint;
                data.bonus_list[i].item_id = (index + 1).ToString();
                data.bonus_list[i].item_count = 10000;
            }
            else
            {
                data.bonus_list[i].item_type = isCard ? (int)Icon.IconType.Card : (int)Icon.IconType.Item;
                data.bonus_list[i].item_id = isCard ? "DFE01-043" : (index + 1).ToString();
                data.bonus_list[i].item_count = 1;
            }
            // The int overload of Random.Range excludes the upper bound, so card rarity is 3 to
            // 17; other cells get 0.
            data.bonus_list[i].rarity = isCard ? UnityEngine.Random.Range(3, 18) : 0;
        }

        // A next bonus exists only while the current bonus is not the last cell; here bonus_id 4
        // gives next id 5.
        if (data.bonus_id != length)
        {
            data.next_bonus_data = new NwDataHome.OutParameter.PremiumLoginBonusData.NextBonusData();
            data.next_bonus_data.bonus_id = data.bonus_id + 1;
            data.next_bonus_data.item_name = "次の報酬はこちらです";
        }

        return data;
    }

    bool DummyIsCard(int index)
    {
        return (index == 1 || index == 4 || index == 10) ? true : false;
    }

}
