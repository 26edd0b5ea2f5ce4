/*
 * Shows a song's score, combo and clear-count targets next to the player's best values and a
 * difficulty icon. SetData rebuilds the items, up to targetCount per category. InitTargetList then
 * fills each item and marks it cleared by comparing its threshold with the matching best value.
 * When completion data carries an item id, the complete button opens a detail popup. The close
 * button plays the Close animation, then hides the window and disposes the complete-button
 * subscription.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class TargetListWindow : MonoBehaviour {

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
    [SerializeField]
    private TargetDetail completeDetail;

    [SerializeField]
    private Button completeButton;
    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// Each list holds items in target order, so index i matches entry i of the matching target
    /// array; InitTargetList relies on this.
    /// </summary>
    private List<TargetListItem> scoreList = new List<TargetListItem>();
    private List<TargetListItem> comboList = new List<TargetListItem>();
    private List<TargetListItem> clearList = new List<TargetListItem>();

    /// <summary>
    /// Replaced on each InitTargetList that shows the button, and disposed when the window closes.
    /// </summary>
    private System.IDisposable completeStream;

    private bool isInitialized;

	void Start () {
        closeButton.OnClickAsObservable().Subscribe(_ =>
        {
            animator.Play("Close", 0, 0f);
            // Reacts once, on the first state update past normalizedTime 1, which means one full
            // Close playback has finished.
            animator.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable().Where(info => info.StateInfo.normalizedTime > 1f).Take(1).Subscribe(__ =>
            {
                gameObject.SetActive(false);
                if(completeStream != null)
                {
                    completeStream.Dispose();
                    completeStream = null;
                }
            });
        }).AddTo(gameObject);
	}
	
    public void SetData(NwDataLiveTargetList.OutParameter targetList, NwDataLiveList.OutParameter.Music musicData, Live.LevelType levelType)
    {
        // Items are rebuilt on every call, so the counts always come from the current target list.
        if(isInitialized)
        {
            ClearListItems();
        }
        CreateListItems(targetList);
        isInitialized = true;
        musicName.text = musicData.name;
        // The format groups thousands and always keeps one digit: 1234567 shows as 1,234,567 and 0
        // shows as 0.
        highScore.text = targetList.high_score.ToString("#,###0");
        combo.text = targetList.high_combo.ToString("#,###0");
        clearNum.text = targetList.clear_count.ToString("#,###0");
        // 難易度確認
        difficultImage.sprite = difficultList[levelType.GetHashCode() - 1]; 
        InitTargetList(targetList);
    }

    private void ClearListItems()
    {
        // Items from all three lists are destroyed in one pass, then the lists are emptied so
        // CreateListItems starts again at index 0.
        foreach(TargetListItem item in scoreList.Concat(comboList).Concat(clearList))
        {
            Destroy(item.gameObject);
        }
        scoreList.Clear();
        comboList.Clear();
        clearList.Clear();
    }

    private void CreateListItems(NwDataLiveTargetList.OutParameter targetList)
    {
        // Each category gets as many items as the smaller of targetCount and its array length, and
        // none for a null array; with targetCount 5 and three score targets, score items 0 to 2
        // are made.
        for(int i = 0; i < targetCount; i++)
        {
            if(targetList.score_target_list != null && i < targetList.score_target_list.Length)
            {
                TargetListItem item = CreateItem(i, scoreListTarget);
                scoreList.Add(item);
            }
            if(targetList.combo_target_list != null && i < targetList.combo_target_list.Length)
            {
                TargetListItem item = CreateItem(i, comboListTarget);
                comboList.Add(item);
            }
            if(targetList.clear_target_list != null && i < targetList.clear_target_list.Length)
            {
                TargetListItem item = CreateItem(i, clearListTarget);
                clearList.Add(item);
            }
        }
    }

    private void InitTargetList(NwDataLiveTargetList.OutParameter targetList)
    {
        // スコア
        for(int i = 0; i < scoreList.Count; i++)
        {
            // A target counts as cleared when the best value reaches it: a 50,000 threshold is
            // cleared by a high score of exactly 50,000.
            bool isClear = targetList.score_target_list[i].score <= targetList.high_score;
            scoreList[i].InitData(targetList.score_target_list[i]);
            scoreList[i].SetClear(isClear);
        }
        // コンボ
        for(int i = 0; i < comboList.Count; i++)
        {
            bool isClear = targetList.combo_target_list[i].combo <= targetList.high_combo;
            comboList[i].InitData(targetList.combo_target_list[i]);
            comboList[i].SetClear(isClear);
        }
        // クリア回数
        for(int i = 0; i < clearList.Count; i++)
        {
            bool isClear = targetList.clear_target_list[i].clear_count <= targetList.clear_count;
            clearList[i].InitData(targetList.clear_target_list[i]);
            clearList[i].SetClear(isClear);
        }

        if(targetList.target_completed_data != null && !string.IsNullOrEmpty(targetList.target_completed_data.item_id))
        {
            completeButton.gameObject.SetActive(true);
            // Any earlier subscription is replaced so the button always uses the current list.
            if(completeStream != null)
            {
                completeStream.Dispose();
            }
            completeStream = completeButton.OnClickAsObservable().Subscribe(_ =>
            {
                TargetDetail clone = Instantiate(completeDetail);
                // The complete detail always uses the last grade sprite.
                clone.SetData(targetList.target_completed_data, gradeSprites[gradeSprites.Length - 1]);
                PopupWindowManager.OpenCustom(clone.gameObject, () =>
                {
                   // The popup copy is destroyed one frame after its close callback runs.
                   MonoBehaviourExtension.ExtensionClass.DelayFrame(this, 1, () =>
                   {
                       Destroy(clone.gameObject);
                   });
                }, null, null, PopupWindow.ButtonSpriteType.Close);
            }).AddTo(gameObject);
        }
        else
        {
            completeButton.gameObject.SetActive(false);
        }
    }

    private TargetListItem CreateItem(int index, Transform target)
    {
        TargetListItem item = Instantiate(baseTargetItem);
        item.transform.SetParent(target);
        // SetParent keeps the world transform by default, which can change local scale, so scale
        // is reset to match the parent.
        item.transform.localScale = Vector3.one;
        // gradeSprites needs at least targetCount entries, since index reaches targetCount - 1.
        item.SetGradeSprite(gradeSprites[index]);
        item.CreateDetail();
        return item;
    }
}
