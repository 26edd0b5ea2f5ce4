/*
 * Shows score ranking rewards for one level at a time in a popup, with a button that steps through
 * the levels. SetReward numbers the levels of score_reward_list from 0 in levelList, sets the
 * window title when a window is given, and builds one RankingRewardGroup per rank band of the
 * current level. The level button moves to the next number, wrapping to 0, and rebuilds the bands.
 * Rows are kept in rankingRewardGroupList so they can be destroyed on each rebuild and when this
 * object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Live;

public class ScoreRankingRewardList : MonoBehaviour
{
    [SerializeField]
    private RankingRewardGroup rankingRewardGroupPrefab;

    [SerializeField]
    private GameObject rewardListParent;

    [SerializeField]
    private Sprite rankingTitleSpr;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Button levelChangeButton;

    [SerializeField]
    private Image levelButtonImage;

    [SerializeField]
    private Sprite[] levelSprites;

    private NwDataLiveEventScoreRankingReward.OutParameter scoreRankkingReward;

    private List<RankingRewardGroup> rankingRewardGroupList = new List<RankingRewardGroup>();

    private PopupWindow popWindow;

    private Dictionary<int, LevelType> levelList = new Dictionary<int, LevelType>();

    private LevelType currentLevelType = LevelType.None;
    private NwDataLiveEventScoreRankingReward.OutParameter.ScoreReward CurrentScoreReward
    {
        get
        {
            return this.scoreRankkingReward.score_reward_list.FirstOrDefault(list => list.level_type == this.currentLevelType.GetHashCode());
        }
    }

    public void SetReward(NwDataLiveEventScoreRankingReward.OutParameter nwData, PopupWindow window, LevelType levelType)
    {
        this.popWindow = window;
        this.currentLevelType = levelType;
        this.scoreRankkingReward = nwData;

        int i = 0;
        foreach (var scoreRankingReward in this.scoreRankkingReward.score_reward_list)
        {
            this.levelList.Add(i, (LevelType)scoreRankingReward.level_type);
            i++;
        }

        // When the level is None the window is left without a title, button handler or rows,
        // although levelList is already filled.
        if (this.currentLevelType == LevelType.None)
        {
            return;
        }

        if (this.popWindow != null)
        {
            this.popWindow.SetTitleSprite(this.rankingTitleSpr);
        }

        this.levelChangeButton.OnClickAsObservable()
            .Subscribe(x =>
            {
                this.ChangeReward();

            }).AddTo(gameObject);

        // The sprite shows the level the button leads to and is indexed by list position, so
        // levelSprites needs one entry per listed level.
        this.levelButtonImage.sprite = this.levelSprites[GetNextId()];
        this.levelButtonImage.SetNativeSize();

        SetRankingRewardList();
    }

    private void ChangeReward()
    {
        int nextId = GetNextId();
        this.currentLevelType = this.levelList[nextId];
        SetRankingRewardList();

        this.levelButtonImage.sprite = this.levelSprites[GetNextId()];
        this.levelButtonImage.SetNativeSize();
    }

    private void SetRankingRewardList()
    {
        // When the level has no reward entry, the rows already shown are kept unchanged.
        if (this.CurrentScoreReward == null) return;

        ResetRankingReward();

        foreach (var range in this.CurrentScoreReward.ranking_reward_list)
        {
            var group = Instantiate(this.rankingRewardGroupPrefab);
            group.SetData(range);
            // Passing false for worldPositionStays keeps the prefab's local position and scale
            // under the new parent.
            group.transform.SetParent(this.rewardListParent.transform, false);
            this.rankingRewardGroupList.Add(group);
        }

        // A value of 1 is the top of a vertical scroll, so each rebuild starts at the first band.
        this.scrollRect.verticalNormalizedPosition = 1f;
    }

    private void ResetRankingReward()
    {
        if (this.rankingRewardGroupList != null && this.rankingRewardGroupList.Count > 0)
        {
            for (int i = 0; i < this.rankingRewardGroupList.Count; i++)
            {
                Destroy(this.rankingRewardGroupList[i].gameObject);
                this.rankingRewardGroupList[i] = null;
            }

            this.rankingRewardGroupList.Clear();
        }
    }

    /// <summary>
    /// The position wraps like a cycle: with levels at keys 0 to 2, key 1 gives 2 and key 2 gives
    /// 0. An unlisted current type reads as key 0, and an empty levelList makes Max throw.
    /// </summary>
    private int GetNextId()
    {
        var nowItem = this.levelList.FirstOrDefault(level => level.Value == this.currentLevelType);
        if (nowItem.Equals(null)) return 0;

        var nextId = (nowItem.Key + 1 <= this.levelList.Max(level => level.Key)) ? nowItem.Key + 1 : 0;
        return nextId;
    }

    void OnDestroy()
    {
        this.ResetRankingReward();
    }
}
