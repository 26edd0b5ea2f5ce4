/*
 * Fills a scroll list with either point rewards or ranking rewards and toggles between them with
 * rewardChangeButton. SetReward stores the event data and starts in the point view; ChangeReward
 * swaps state, title sprite and button images and rebuilds the list. Each list builder, given a
 * list, first destroys the other view's items, so one kind is on screen at a time. SetWindow must
 * supply the popup window before the toggle is clicked or SetReward runs a second time, because
 * both set its title.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;
using VELBEVEX.Network;
using System.Collections.Generic;

/// <summary>
/// 獲得できる報酬のリスト情報を管理するクラス
/// </summary>
public class EventRewardList : MonoBehaviour
{
    [SerializeField]
    private EventRewardItem rewardPrefab;   //報酬アイテムプレファブ
    [SerializeField]
    private RankingRewardGroup rankingRewardGroupPrefab;    //ランキング報酬グループプレファブ
    [SerializeField]
    private GameObject rewardListParent;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Button rewardChangeButton;      //報酬切り替えボタン 
    [SerializeField]
    private Image pointButtonImage;
    [SerializeField]
    private Image rankingButtonImage;
    [SerializeField]
    private Sprite pointTitleSpr;
    [SerializeField]
    private Sprite rankingTitleSpr;

    //　報酬切り替えボタン　ポイント報酬、ランキング報酬
    private enum rewardState
    {
        point = 0,
        ranking = 1,
    }
    /// <summary>
    /// Which view is shown; flipped by ChangeReward and reset to point by SetReward.
    /// </summary>
    private rewardState state;

    private NwDataLiveEventInfo.OutParameter.EventData eventData = null;

    /// <summary>
    /// Guards the button subscription so repeated SetReward calls do not add more click handlers.
    /// </summary>
    private bool isInit = false;

    private List<EventRewardItem> pointRewardItemList = new List<EventRewardItem>();         //生成したプレファブのリストを格納     
    private List<RankingRewardGroup> rankingRewardGroupList = new List<RankingRewardGroup>();         //生成したプレファブのリストを格納 

    private PopupWindow popWindow;

    /// <summary>
    /// 情報格納の初期化
    /// </summary>
    public void SetReward(NwDataLiveEventInfo.OutParameter.EventData data, bool isTypeRanking)
    {
        eventData = data;
        state = rewardState.point;

        // The first call only sets the button's visibility; later calls also reset the title and
        // images to the point view, since the previous state may have been ranking.
        if (!isInit)
        {
            rewardChangeButton.gameObject.SetActive(isTypeRanking);

            rewardChangeButton.OnClickAsObservable().Subscribe(x =>
            {
                ChangeReward();
            }).AddTo(this.gameObject);

            isInit = true;
        }
        else
        {
            popWindow.SetTitleSprite(pointTitleSpr);
            pointButtonImage.gameObject.SetActive(false);
            rankingButtonImage.gameObject.SetActive(true);
        }

        // Point items are cleared here because SetPointRewardList removes only ranking groups.
        ResetPointReward();
        SetPointRewardList(data.point_reward_list, data.event_point);    
    }

    public void SetWindow(PopupWindow window)
    {
        this.popWindow = window;
    }

    /// <summary>
    /// 報酬表示の切り替え
    /// </summary>
    private void ChangeReward ()
    {
        switch(state)
        {
            case rewardState.point:
                state = rewardState.ranking;
                popWindow.SetTitleSprite(rankingTitleSpr);
                pointButtonImage.gameObject.SetActive(true);
                rankingButtonImage.gameObject.SetActive(false);
                SetRankingRewardList(eventData.ranking_reward_list);
                break;
            case rewardState.ranking:
                state = rewardState.point;
                popWindow.SetTitleSprite(pointTitleSpr);
                pointButtonImage.gameObject.SetActive(false);
                rankingButtonImage.gameObject.SetActive(true);
                SetPointRewardList(eventData.point_reward_list, eventData.event_point);
                break;
        }
    }

    /// <summary>
    /// 獲得ポイント報酬リストを設定
    /// </summary>
    private void SetPointRewardList (NwDataLiveEventInfo.OutParameter.EventData.PointReward[] pointRewardList, int eventPoint)
    {
        // A null list returns before anything is cleared, leaving the current items on screen.
        if (pointRewardList==null) return;
        ResetRankingReward();
        bool isReceived = false;
        int receivedCount = 0;
        List<EventRewardItem> receivedReward = new List<EventRewardItem>();

        foreach (var data in pointRewardList)
        {
            // A reward counts as received once eventPoint reaches its threshold.
            isReceived = eventPoint >= data.event_point;
            if(isReceived) receivedCount++;
            EventRewardItem item = Instantiate (rewardPrefab);
            item.InitSet(data, isReceived);                   
            // Unreceived rewards are parented first in input order and received ones appended
            // after, so with 300 points and thresholds 100, 200, 500 the order is 500, 100, 200.
            if(!isReceived)
            {
                item.transform.SetParent(rewardListParent.transform, false);
                pointRewardItemList.Add(item);
            }
            else
            {
                receivedReward.Add(item);
            }
        }

        foreach(var v in receivedReward)
        {
            v.transform.SetParent(rewardListParent.transform, false);
            pointRewardItemList.Add(v);
        }

        // A value of 1 scrolls to the top of the rebuilt list.
        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// ランキング結果ごとの報酬リストを設定
    /// </summary>
    public void SetRankingRewardList(NwDataLiveEventInfo.OutParameter.EventData.RankingReward[] rankingRewardList)
    {
        if (rankingRewardList == null)
            return;
        ResetPointReward();
        foreach (var data in rankingRewardList)
        {
            var rankingRewardGroup = Instantiate(rankingRewardGroupPrefab);
            // Each group covers the ranks from start_ranking to end_ranking with its own reward
            // list.
            rankingRewardGroup.SetData(data.reward_list, data.start_ranking, data.end_ranking);
            rankingRewardGroup.transform.SetParent(rewardListParent.transform, false);
            rankingRewardGroupList.Add(rankingRewardGroup);
        }

        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 　リストパネルのリセット
    /// </summary>
    private void ResetPointReward()
    {
        if (pointRewardItemList != null && pointRewardItemList.Count > 0 )
        {
            for( int i = 0; i < pointRewardItemList.Count; i ++)
            {
                Destroy(pointRewardItemList[i].gameObject);
                pointRewardItemList[i] = null;
            }
            pointRewardItemList.Clear();
        }
    }

    /// <summary>
    /// リストパネルのリセット
    /// </summary>
    private void ResetRankingReward()
    {
        if (rankingRewardGroupList != null && rankingRewardGroupList.Count > 0)
        {
            for (int i = 0; i < rankingRewardGroupList.Count; i++)
            {
                Destroy(rankingRewardGroupList[i].gameObject);
                rankingRewardGroupList[i] = null;
            }
            rankingRewardGroupList.Clear();
        }
    }

    /// <summary>
    /// 　使用するリソースの開放
    /// </summary>
    private void OnDestroy()
    {
        // Destroys the generated rows together with the list.
        this.ResetPointReward();
        this.ResetRankingReward();
    }
}
