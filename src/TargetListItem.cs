/*
 * Displays one target in a target list: its number and unit, a clear state that swaps materials
 * and colours, and an optional detail popup. The InitData overloads for target-list data also
 * store a DetailAction that fills a TargetDetail clone with the same data and grade sprite. The
 * overloads for result data set only the text. CreateDetail enables the button that opens the
 * popup, and PlayAchieved plays the clear effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using MonoBehaviourExtension;

public class TargetListItem : MonoBehaviour
{
    [SerializeField]
    Button detailBtn = null;
    [SerializeField]
    Image clearIcon = null;
    [SerializeField]
    Image rank = null;
    [SerializeField]
    Text value = null;
    [SerializeField]
    Text unitText = null;
    [SerializeField]
    float countWidthSpacing = 0f;
    [SerializeField]
    float countHeight = 0f;
    [SerializeField]
    Material normalMaterial = null;
    [SerializeField]
    Material grayMaterial = null;
    [SerializeField]
    Color unitColor;
    [SerializeField]
    Color outlineColor;
    [SerializeField]
    Image gradeImage = null;
    [SerializeField]
    Animator achievedAnime;
    [SerializeField]
    TargetDetail targetDetail = null;

    /// <summary>
    /// Set by the target-list InitData overloads; if none of them was called, the popup opens with
    /// an unfilled clone.
    /// </summary>
    System.Action<TargetDetail> DetailAction;

    public void SetGradeSprite(Sprite sprite)
    {
        gradeImage.sprite = sprite;
    }

    /// <summary>
    /// Uncleared items use the gray material and gray text, with the outline at half-intensity
    /// gray.
    /// </summary>
    public void SetClear(bool isClear)
    {
        clearIcon.enabled = isClear;
        var mat = isClear ? normalMaterial : grayMaterial;
        base.GetComponent<Image>().material = mat;
        clearIcon.material = mat;
        rank.material = mat;
        unitText.color = isClear ? unitColor : Color.gray;
        value.color = isClear ? Color.white : Color.gray;
        value.gameObject.GetComponent<Outline>().effectColor = isClear ? outlineColor : Color.gray * 0.5f;
    }

    public void CreateDetail()
    {
        // The button's enabled flag also serves as a one-time guard, so repeated calls do not
        // stack click subscriptions.
        if (!detailBtn.enabled)
        {
            detailBtn.enabled = true;
            detailBtn.OnClickAsObservable().Subscribe(_ =>
            {
                var clone = GameObject.Instantiate(targetDetail);
                // DetailAction reads gradeImage.sprite at click time, so a later SetGradeSprite
                // call shows up in the popup.
                if (DetailAction != null)
                {
                    DetailAction(clone);
                }

                PopupWindowManager.OpenCustom(clone.gameObject, () =>
                {
                    // The clone is destroyed one frame after the popup closes.
                    this.DelayFrame(1, () =>
                    {
                        GameObject.Destroy(clone.gameObject);
                    });
                }
                , null, null, PopupWindow.ButtonSpriteType.Close);
            }).AddTo(this);
        }
    }

    public void PlayAchieved()
    {
        // Plays a sound, switches to the cleared look and starts the Action animation state.
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_carddass_02, false);
        SetClear(true);
        achievedAnime.Play("Action");
    }

    public void InitData(NwDataLiveTargetList.OutParameter.ScoreTarget scoreData)
    {
        // The score is truncated to int and comma-formatted. Score values sit at twice
        // countWidthSpacing, while combo and clear counts sit at three times.
        this.value.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.CommaCountFormat), (int)scoreData.score);
        this.value.transform.localPosition = new Vector3(countWidthSpacing * 2, countHeight, 0);
        unitText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetScoreUnit);
        DetailAction = clone =>
        {
            clone.SetData(scoreData, gradeImage.sprite);
        };
    }

    public void InitData(NwDataLiveTargetList.OutParameter.ComboTarget comboData)
    {
        this.value.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.CommaCountFormat), (int)comboData.combo);
        this.value.transform.localPosition = new Vector3(countWidthSpacing * 3, countHeight, 0);
        unitText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetComboUnit);
        DetailAction = clone =>
        {
            clone.SetData(comboData, gradeImage.sprite);
        };
    }

    public void InitData(NwDataLiveTargetList.OutParameter.ClearTarget clearData)
    {
        this.value.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.CommaCountFormat), (int)clearData.clear_count);
        this.value.transform.localPosition = new Vector3(countWidthSpacing * 3, countHeight, 0);
        unitText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetClearUnit);
        DetailAction = clone =>
        {
            clone.SetData(clearData, gradeImage.sprite);
        };
    }

    /// <summary>
    /// Result data gets the same layout but sets no DetailAction, so a detail popup keeps whatever
    /// action was set before.
    /// </summary>
    public void InitData(NwDataLiveResult.OutParameter.ResultData.ScoreTarget scoreData)
    {
        this.value.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.CommaCountFormat), (int)scoreData.score);
        this.value.transform.localPosition = new Vector3(countWidthSpacing * 2, countHeight, 0);
        unitText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetScoreUnit);
    }

    public void InitData(NwDataLiveResult.OutParameter.ResultData.ComboTarget comboData)
    {
        this.value.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.CommaCountFormat), (int)comboData.combo);
        this.value.transform.localPosition = new Vector3(countWidthSpacing * 3, countHeight, 0);
        unitText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetComboUnit);
    }

    public void InitData(NwDataLiveResult.OutParameter.ResultData.ClearTarget clearData)
    {
        this.value.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.CommaCountFormat), (int)clearData.clear_count);
        this.value.transform.localPosition = new Vector3(countWidthSpacing * 3, countHeight, 0);
        unitText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.TargetClearUnit);
    }
}
