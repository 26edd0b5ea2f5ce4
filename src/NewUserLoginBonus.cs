/*
 * A new-user login bonus board built on BaseLongTermLoginBonus. Init stores the server data,
 * today's bonus_id and a row count of 14, then builds an asset path from image_id and hands it to
 * the inherited Init. CreateList creates a cell for each index from firstIdx to lastIdx and fills
 * only those that have data. It also records today's cell and the card cells that are not yet
 * received. PlayGetAnime shows the next reward when the data has one and otherwise uses the
 * variant without a next reward.
 */
using System;
using static NwDataHome.OutParameter;
using UnityEngine;

public class NewUserLoginBonus : BaseLongTermLoginBonus
{
    /// <summary>
    /// Passed as maxRowCount.
    /// </summary>
    private const int cellCount = 14;

    NwDataHome.OutParameter.NewUserLoginBonusData newUserBonusData;

    public void Init(NwDataHome.OutParameter.NewUserLoginBonusData bonus, Action initEndAction)
    {
        this.newUserBonusData = bonus;
        getId = newUserBonusData.bonus_id;
        maxRowCount = cellCount;

        var assetFormat = GameMaster.GetData<AssetName>().NewUserLoginBonusDataFormat;
        var filePath = string.Format(assetFormat, newUserBonusData.image_id);
        Init(filePath, initEndAction);
    }

    protected override void CreateList()
    {
        // firstIdx and lastIdx are inclusive. A cell past the end of bonus_list is still created
        // but left without data.
        for (int i = firstIdx; i <= lastIdx; i++)
        {
            var curItem = Instantiate(bonusItem);
            curItem.transform.SetParent(bonusRoot);

            if (i < newUserBonusData.bonus_list.Length)
            {
                var data = newUserBonusData.bonus_list[i];

                curItem.Init(data.bonus_id, data.item_type, data.item_id, data.item_count, data.rarity);

                //状態を確認して設定
                var status = GetStatus(data.bonus_id, data.is_received);

                //カードの場合
                if (data.item_type == (int)Icon.IconType.Card)
                {
                    // Cards that are Current or NotGet are added to cardEffectList.
                    if (status != LoginBonusItem.State.Geted)
                        cardEffectList.Add(curItem);
                }

                curItem.SetStatus(status);

                // Today's cell, used for the claim animation.
                if (status == LoginBonusItem.State.Current)
                {
                    getItem = curItem;
                }
            }
        }
    }

    public void PlayGetAnime(Action finishedEvent)
    {
        // Stored for the inherited animation flow.
        this.finishEvent = finishedEvent;

        //NextBonus情報ない場合
        var nextBonusData = newUserBonusData.next_bonus_data;
        // A next entry exists only when bonus_id is above 0; the entry index is bonus_id - 1, so a
        // next bonus_id of 5 reads bonus_list[4].
        if (nextBonusData != null && nextBonusData.bonus_id > 0)
        {
            var bonusList = newUserBonusData.bonus_list;
            var bonusData = bonusList[nextBonusData.bonus_id - 1];
            PlayGetAnime((int)bonusData.item_type, bonusData.item_id, bonusData.item_count, nextBonusData.item_name);
        }
        else
        {
            PlayGetAnimeNoNext();
        }
    }

    /// <summary>
    /// 63個までのデータをダミーでつくって返す
    /// </summary>
    /// <returns></returns>
    private NewUserLoginBonusData CreateDummyData()
    {
        var data = new NewUserLoginBonusData();

        //ボーナスリスト作る
        var bonusListCnt = UnityEngine.Random.Range(11, 64);
        data.bonus_id = UnityEngine.Random.Range(1, bonusListCnt);

        Debug.Log("length: " + bonusListCnt + ", getId: " + data.bonus_id);
        data.image_id = 1;
        data.bonus_list = new NewUserLoginBonusData.Bonus[bonusListCnt];

        for (int i = 0; i < data.bonus_list.Length; i++)
        {
            data.bonus_list[i] = new NewUserLoginBonusData.Bonus();

            var mod = i % 10;
            bool isCard = this.DummyIsCard(mod);

            //itemのダミー
            data.bonus_list[i].bonus_id = i + 1;
            data.bonus_list[i].is_received = data.bonus_id > data.bonus_list[i].bonus_id ? true : false;
            data.bonus_list[i].item_type = isCard ? 5 : 1;
            data.bonus_list[i].item_id = isCard ? "DFE01-043" : (mod + 1).ToString();
            data.bonus_list[i].item_count = 1;
            data.bonus_list[i].rarity = isCard ? UnityEngine.Random.Range(3, 17 + 1) : 0;
        }

        //終了時はnextデータ作らない
        if (data.bonus_id != bonusListCnt)
        {
            data.next_bonus_data = new NewUserLoginBonusData.NextBonusData();
            data.next_bonus_data.bonus_id = data.bonus_id + 1;
            data.next_bonus_data.item_name = "次の報酬はこちらです";
        }

        return data;
    }

    private bool DummyIsCard(int index)
    {
        return index == 1 || index == 4 || index == 10;
    }
}
