/*
 * Plays the reward sequence that follows a song and then waits for the player to close it. Play
 * fills the song details and target items, starts PlayRewardAnime and stores completedEvent. Each
 * later step starts from the callback of the one before: achieved-target animations spaced by
 * actionSpaceTime, the target reward board if there are rewards, the completion reward after its
 * animation, each event point reward in list order, then FinishEvent. FinishEvent enables the
 * close button; its first click plays the Close animation and then invokes the stored
 * completedEvent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class TargetRewardWindow : MonoBehaviour {

    /// <summary>
    /// Compared with status_code as ints: Achieved is 0, AlreadyAchieved 1 and NotAchieved 2.
    /// </summary>
    public enum StatusType
    {
        Achieved,
        AlreadyAchieved,
        NotAchieved,
    }

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Text musicName;
    [SerializeField]
    private Text highScore;
    [SerializeField]
    private Text combo;
    [SerializeField]
    private Text clearNum;
    [SerializeField]
    private Image difficultImage;
    [SerializeField]
    private Sprite[] difficultList;

    [SerializeField]
    private TargetListItem baseTargetItem;
    [SerializeField]
    private int targetCount;

    [SerializeField]
    private Sprite[] gradeSprites;

    [SerializeField]
    private Transform scoreListTarget;
    [SerializeField]
    private Transform comboListTarget;
    [SerializeField]
    private Transform clearListTarget;
    /// <summary>
    /// Seconds waited after each achieved-target animation.
    /// </summary>
    [SerializeField]
    private float actionSpaceTime;

    [SerializeField]
    private TargetRewardBoard rewardBoard;

    [SerializeField]
    private Sprite rewardTitleSprite;
    [SerializeField]
    private Sprite eventPtRewardTitleSprite;
    [SerializeField]
    private Sprite compRewardTitleSprite;

    [SerializeField]
    private EventDefaultRewardBoard defaultRewardBoard;
    [SerializeField]
    private EventGoodsRewardBoard goodsRewardBoard;

    [SerializeField]
    private Animator completeAnim;

    [SerializeField]
    private Animator eventPtRewardAnim;

    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// Delays in seconds: the two waitForBefore values pass before each animation appears, and the
    /// other two set how long each animation stays before its reward window opens.
    /// </summary>
    [SerializeField]
    private float waitForBeforeCompAnimeTime;
    [SerializeField]
    private float waitForBeforeEventPtAnimeTime;
    [SerializeField]
    private float waitForCompleteAnimTime;
    [SerializeField]
    private float waitForEventPtAnimTime;

    /// <summary>
    /// Passed to the reward boards' Init calls.
    /// </summary>
    private Live.LevelType level;

    private List<TargetListItem> scoreList = new List<TargetListItem>();
    private List<TargetListItem> comboList = new List<TargetListItem>();
    private List<TargetListItem> clearList = new List<TargetListItem>();

    // コールバック
    private System.Action OnCompletedEvent;

    public void Play(NwDataLiveResult.OutParameter.ResultData result, string musicName, Live.LevelType levelType, System.Action completedEvent)
    {
        this.musicName.text = musicName;
        level = levelType;
        // A level whose value is 1 picks difficultList[0].
        difficultImage.sprite = difficultList[levelType.GetHashCode() - 1];
        highScore.text = string.Format("{0:#,###0}", result.high_score);
        combo.text = string.Format("{0:#,###0}", result.high_combo);
        clearNum.text = string.Format("{0:#,###0}", result.clear_count);

        // Items must exist before the coroutine indexes them. StartCoroutine runs PlayRewardAnime
        // up to its first yield at once, so with nothing achieved the chain can reach FinishEvent
        // before completedEvent is stored. This still works because OnCompletedEvent is read only
        // on a close click.
        InitTargetList(result);

        // 演出を再生
        StartCoroutine(PlayRewardAnime(result));

        // 演出完了イベントをバックアップ
        OnCompletedEvent = completedEvent;
    }

    private void OnCompleted()
    {
        animator.Play("Close", 0, 0f);
        // Invokes completedEvent once, on the first state update past normalizedTime 1, after one
        // Close playback has finished.
        animator.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable().Where(info => info.StateInfo.normalizedTime > 1f).Take(1).Subscribe(_ =>
        {
            OnCompletedEvent();
        });
    }

    private void InitTargetList(NwDataLiveResult.OutParameter.ResultData result)
    {
        // スコア
        for(int i = 0; i < targetCount; i++)
        {
            // Items are added from index 0 upward without gaps, so list index equals target index,
            // which PlayRewardAnime relies on.
            if(result.score_target_list != null && i < result.score_target_list.Length)
            {
                TargetListItem item = CreateItem(i, scoreListTarget);
                // Only code 1 (AlreadyAchieved) starts marked clear; code 0 (Achieved) items are
                // left for PlayRewardAnime to animate.
                bool isClear = result.score_target_list[i].status_code == 1;
                item.InitData(result.score_target_list[i]);
                item.SetClear(isClear);
                scoreList.Add(item);
            }
        }
        // コンボ
        for(int i = 0; i < targetCount; i++)
        {
            if(result.combo_target_list != null && i < result.combo_target_list.Length)
            {
                TargetListItem item = CreateItem(i, comboListTarget);
                bool isClear = result.combo_target_list[i].status_code == 1;
                item.InitData(result.combo_target_list[i]);
                item.SetClear(isClear);
                comboList.Add(item);
            }
        }
        // クリア回数
        for(int i = 0; i < targetCount; i++)
        {
            if(result.clear_target_list != null && i < result.clear_target_list.Length)
            {
                TargetListItem item = CreateItem(i, clearListTarget);
                bool isClear = result.clear_target_list[i].status_code == 1;
                item.InitData(result.clear_target_list[i]);
                item.SetClear(isClear);
                clearList.Add(item);
            }
        }
    }

    private TargetListItem CreateItem(int index, Transform target)
    {
        TargetListItem item = Instantiate(baseTargetItem);
        item.transform.SetParent(target);
        item.transform.localScale = Vector3.one;
        item.SetGradeSprite(gradeSprites[index]);
        return item;
    }

    /// <summary>
    /// 報酬表の演出再生
    /// </summary>
    /// <returns>The reward anime.</returns>
    private IEnumerator PlayRewardAnime(NwDataLiveResult.OutParameter.ResultData result)
    {
        // スコア報酬
        for(int i = 0; i < targetCount; i++)
        {
            // Repeats InitTargetList's bounds check, so scoreList[i] exists here. Each achieved
            // target adds one wait: three achieved targets delay the reward board by three times
            // actionSpaceTime.
            if(result.score_target_list != null && i < result.score_target_list.Length
                && result.score_target_list[i].status_code == (int)StatusType.Achieved)
            {
                scoreList[i].PlayAchieved();
                yield return new WaitForSeconds(actionSpaceTime);
            }
        }
        // コンボ報酬
        for(int i = 0; i < targetCount; i++)
        {
            if(result.combo_target_list != null && i < result.combo_target_list.Length
               && result.combo_target_list[i].status_code == (int)StatusType.Achieved)
            {
                comboList[i].PlayAchieved();
                yield return new WaitForSeconds(actionSpaceTime);
            }
        }
        // クリア報酬
        for(int i = 0; i < targetCount; i++)
        {
            if(result.clear_target_list != null && i < result.clear_target_list.Length
               && result.clear_target_list[i].status_code == (int)StatusType.Achieved)
            {
                clearList[i].PlayAchieved();
                yield return new WaitForSeconds(actionSpaceTime);
            }
        }

        // 報酬獲得一覧表示
        ShowTargetRewardList(result);
    }

    private void OnDestroy()
    {
        // Unity's null check also treats an already destroyed board as null, so the board is
        // destroyed with this window only while it is still alive.
        if(rewardBoard != null)
        {
            Destroy(rewardBoard.gameObject);
        }
    }

    /// <summary>
    /// 報酬表表示
    /// </summary>
    private void ShowTargetRewardList(NwDataLiveResult.OutParameter.ResultData data)
    {
        // Closing the board popup continues with ShowCompleteReward; an empty list skips straight
        // to it.
        if(data.target_reward_list.Length > 0)
        {
            rewardBoard.SetData(data.target_reward_list);
            var spr = rewardTitleSprite;
            PopupWindowManager.OpenCustom(rewardBoard.gameObject, () =>
            {
                ShowCompleteReward(data);
            }, null, spr, PopupWindow.ButtonSpriteType.Close);
        }
        else
        {
            ShowCompleteReward(data);
        }
    }

    /// <summary>
    /// 難易度報酬表示
    /// </summary>
    private void ShowCompleteReward(NwDataLiveResult.OutParameter.ResultData data)
    {
        // 難易度報酬を受け取っているかチェック
        if(data.target_completed_reward_data != null && data.target_completed_reward_data.item_type != (int)Icon.IconType.None)
        {
            // The completion reward window opens after waitForBeforeCompAnimeTime plus
            // waitForCompleteAnimTime, with 0 points and an empty option string, and then
            // continues with the event point rewards.
            MonoBehaviourExtension.ExtensionClass.DelayTime(this, waitForBeforeCompAnimeTime, () =>
                {
                    PlayCompleteAnim(() =>
                    {
                        var d = data.target_completed_reward_data;
                        completeAnim.gameObject.SetActive(false);
                        var spr = compRewardTitleSprite;
                        OpenRewardWindow(d.item_name, d.item_id, d.item_type, d.item_count, 0, string.Empty, spr, () =>
                        {
                            ShowEventPtReward(data);
                        });
                    });
                });
        }
        else
        {
            ShowEventPtReward(data);
        }
    }

    /// <summary>
    /// Shows the animation object and calls finishedEvent after waitForCompleteAnimTime; the caller
    /// hides it again.
    /// </summary>
    private void PlayCompleteAnim(System.Action finishedEvent)
    {
        completeAnim.gameObject.SetActive(true);
        MonoBehaviourExtension.ExtensionClass.DelayTime(this, waitForCompleteAnimTime, finishedEvent);
    }

    /// <summary>
    /// イベントポイント報酬表示
    /// </summary>
    private void ShowEventPtReward(NwDataLiveResult.OutParameter.ResultData data)
    {
        // A null or empty event reward list ends the sequence directly with FinishEvent.
        if(data.event_reward_list != null
            && data.event_reward_list.Length > 0)
        {
            MonoBehaviourExtension.ExtensionClass.DelayTime(this, waitForBeforeEventPtAnimeTime, () =>
            {
                PlayEventPtRewardAnim(() =>
                {
                    eventPtRewardAnim.gameObject.SetActive(false);
                    OpenEventPtRewardWindow(0, data);
                });
            });
        }
        else
        {
            FinishEvent();
        }
    }

    private void OpenEventPtRewardWindow(int openIndex, NwDataLiveResult.OutParameter.ResultData data)
    {
        // Windows open one at a time, each one from the previous window's close callback: with
        // three rewards, indexes 0, 1 and 2 open in turn, and FinishEvent runs after index 2
        // closes.
        var length = data.event_reward_list.Length;
        var rewardData = data.event_reward_list[openIndex];
        OpenRewardWindow(rewardData.item_name, rewardData.item_id, rewardData.item_type, rewardData.item_count, rewardData.event_point, rewardData.option_json, eventPtRewardTitleSprite, () =>
            {
                if(openIndex < length - 1)
                {
                    int nextIndex = openIndex + 1;
                    OpenEventPtRewardWindow(nextIndex, data);
                }
                else
                {
                    FinishEvent();
                }
            });
    }

    private void PlayEventPtRewardAnim(System.Action finishedEvent)
    {
        eventPtRewardAnim.gameObject.SetActive(true);
        MonoBehaviourExtension.ExtensionClass.DelayTime(this, waitForEventPtAnimTime, finishedEvent);
    }


    private void OpenRewardWindow(string name, string id, int type, int count, int point, string option_json, Sprite titleSpr, System.Action completeEvent)
    {
        // Badge and Poster go to the goods board and every other type goes to the default board,
        // which also receives option_json; each board's Reflesh runs on close, before
        // completeEvent.
        switch((Icon.IconType)type)
        {
            case Icon.IconType.Badge:
            case Icon.IconType.Poster:
            goodsRewardBoard.Init(name, id, type, count, point, level);
            var spr = titleSpr;
            PopupWindowManager.OpenCustom(goodsRewardBoard.gameObject, () =>
            {
                goodsRewardBoard.Reflesh();
                completeEvent();
            }, null, spr, PopupWindow.ButtonSpriteType.Close);
            break;
            default:
            defaultRewardBoard.Init(name, id, type, count, point, option_json, level);
            var spr1 = titleSpr;
            PopupWindowManager.OpenCustom(defaultRewardBoard.gameObject, () =>
            {
                defaultRewardBoard.Reflesh();
                completeEvent();
            }, null, spr1, PopupWindow.ButtonSpriteType.Close);
            break;
        }
    }

    private void FinishEvent()
    {
        closeButton.interactable = true;
        // Take(1) makes only the first click call OnCompleted, so repeated clicks cannot run
        // completedEvent twice.
        closeButton.OnClickAsObservable().Take(1).Subscribe(_ =>
        {
            OnCompleted();
        }).AddTo(gameObject);
    }
}
