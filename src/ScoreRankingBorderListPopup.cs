/*
 * Shows the score ranking border list for one level at a time, with a button that steps to the
 * next level. Init numbers the levels in score_ranking_list from 0 into levelList, and NextId
 * wraps through those numbers. The button sprite is picked by NextId, so levelChangeSprites needs
 * one entry per listed level. The first build waits for loading to end, then runs loadFinished
 * once, and only after that does the level button react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Live;

public class ScoreRankingBorderListPopup : MonoBehaviour
{
    [SerializeField]
    protected RankingList listItem;

    [SerializeField]
    protected Transform listTarget;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private Button levelChangeButton;

    [SerializeField]
    private Image levelChangeImage;

    [SerializeField]
    private Sprite[] levelChangeSprites;

    [SerializeField]
    private GameObject noRankingListMessage;

    private Action finished;

    private bool isInitEnd = false;

    private NwDataLiveEventScoreRankingInfo.OutParameter rankingBorderData;

    private Dictionary<int, LevelType> levelList = new Dictionary<int, LevelType>();

    /// <summary>
    /// Null when no entry matches currentLevelType; GetHashCode on the enum yields its numeric
    /// value for the comparison.
    /// </summary>
    private NwDataLiveEventScoreRankingInfo.OutParameter.ScoreRanking CurrentScoreRanking
    {
        get {
            return this.rankingBorderData.score_ranking_list
                .FirstOrDefault(scoreRankingList => scoreRankingList.level_type == this.currentLevelType.GetHashCode());
        }
    }

    private LevelType currentLevelType = LevelType.None;

    /// <summary>
    /// Returns the position after the current level's, wrapping to 0: with three levels, key 2
    /// gives 0 and key 0 gives 1. If the current type is not in levelList, FirstOrDefault yields
    /// key 0, so the result is as if the first level were current. Max throws on an empty
    /// levelList.
    /// </summary>
    private int NextId
    {
        get {
            var nowItem = this.levelList.FirstOrDefault(level => level.Value == this.currentLevelType);
            if (nowItem.Equals(null)) return 0;

            var nextId = (nowItem.Key + 1 <= this.levelList.Max(level => level.Key)) ? nowItem.Key + 1 : 0;
            return nextId;
        }
    }

    public void Init(LevelType levelType, NwDataLiveEventScoreRankingInfo.OutParameter rankingBorderData, Action loadFinished)
    {
        this.currentLevelType = levelType;

        this.rankingBorderData = rankingBorderData;
        this.finished = loadFinished;

        // Keys restart at 0 and Add throws on a duplicate key, so Init must run only once per
        // object.
        int i = 0;
        foreach (var scoreRankingList in this.rankingBorderData.score_ranking_list)
        {
            this.levelList.Add(i, (LevelType)scoreRankingList.level_type);
            i++;
        }

        this.levelChangeImage.sprite = this.levelChangeSprites[this.NextId];
        this.levelChangeImage.SetNativeSize();

        this.SetBorderList();

        this.levelChangeButton.OnClickAsObservable()
            .Where(_ => isInitEnd)
            .Subscribe(_ =>
            {
                this.ChangeBorderList();

            }).AddTo(this.gameObject);
    }

    private void ChangeBorderList()
    {
        // The level is switched first and the sprite picked after, so the button shows the level
        // after the new one.
        this.currentLevelType = this.levelList[NextId];
        this.SetBorderList();

        this.levelChangeImage.sprite = this.levelChangeSprites[this.NextId];
        this.levelChangeImage.SetNativeSize();
    }

    private void SetBorderList()
    {
        // Unity defers Destroy until the end of the current frame, so the old rows are still
        // children while the new ones are added.
        if (this.listTarget.childCount > 0)
        {
            foreach (var list in this.listTarget.GetComponentsInChildren<RankingList>())
            {
                Destroy(list.gameObject);
            }
        }

        var borderData = this.CurrentScoreRanking.ranking_border_data;
        if (borderData != null && borderData.border_player_info_list != null && borderData.border_player_info_list.Length > 0)
        {
            this.noRankingListMessage.SetActive(false);
            for (int i = 0; i < borderData.border_player_info_list.Length; i++)
            {
                var borderInfo = borderData.border_player_info_list[i];
                var item = Instantiate(this.listItem);
                item.transform.SetParent(this.listTarget);
                item.Init(borderInfo.ranking, borderInfo.user_code, borderInfo.user_name, borderInfo.level, borderInfo.score, borderInfo.oshimen_id, borderInfo.illust_card_id, borderInfo.is_my_account, true);
            }
        }
        else
        {
            this.noRankingListMessage.SetActive(true);
        }

        //NOTE: listが大きくずれるのを防ぐために、scrollbarの初期値を1にしています
        this.scrollbar.value = 1;

        if (!this.isInitEnd)
        {
            this.InitEnd();
        }
    }

    /// <summary>
    /// ObserveEveryValueChanged checks LoaderManager.IsLoading every frame, and Take(1) ends the
    /// watch at the first false value. finished is cleared after it runs so that it cannot run a
    /// second time.
    /// </summary>
    private void InitEnd()
    {
        this.ObserveEveryValueChanged(_ => LoaderManager.IsLoading)
                .Where(flag => !flag)
                .Take(1)
                .Subscribe(_ =>
                {
                    if (this.finished != null)
                    {
                        this.finished();
                        this.finished = null;
                    }

                    this.isInitEnd = true;

                }).AddTo(this.gameObject);
    }
}
