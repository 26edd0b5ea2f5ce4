/*
 * Builds one rank band of a reward list: the label shows the band's start and end rank, and one
 * RankingRewardItem is spawned under rewardTarget for each reward. The two SetData overloads do
 * the same work, one for the event info reward type and one for the score ranking reward type.
 */
using System;
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

public class RankingRewardGroup : MonoBehaviour
{
    [SerializeField]
    private Text ranking;

    [SerializeField]
    private Transform rewardTarget;

    [SerializeField]
    private RankingRewardItem rewardItem;

    public void SetData(NwDataLiveEventInfo.OutParameter.EventData.RankingReward.Reward[] rewards, int start, int end)
    {
        ranking.text = String.Format(TextManager.Get(VELBEVEX.TextType.EventRanking.RankingRewardRank), start, end);

        foreach (var reward in rewards)
        {
            var item = Instantiate(rewardItem);
            item.transform.SetParent(rewardTarget);
            // Every item in the band is given the band's start rank.
            item.InitSet(reward, start);
        }
    }

    public void SetData(NwDataLiveEventScoreRankingReward.OutParameter.ScoreReward.RankingReward rewardData)
    {
        ranking.text = String.Format(TextManager.Get(VELBEVEX.TextType.EventRanking.RankingRewardRank), rewardData.start_ranking, rewardData.end_ranking);

        foreach (var reward in rewardData.reward_list)
        {
            var item = Instantiate(rewardItem);
            item.transform.SetParent(rewardTarget);
            item.InitSet(reward, rewardData.start_ranking);
        }
    }
}
