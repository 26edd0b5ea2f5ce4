/*
 * Displays one live-result reward item. Init clones the icon template hidden under this object,
 * stores the item data and wires the detail button to a callback. OnChangeSprite or Skip later
 * fills the icon, and Skip also suppresses Play's animation. Init must run first, since the other
 * methods read the clone and the data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Icon;

/// <summary>
/// Play fetches this Animator with GetComponent.
/// </summary>
[RequireComponent(typeof(Animator))]
/// <summary>
/// ライブ報酬アイテムクラス
/// </summary>
public class ResultRewardItem : MonoBehaviour
{
    [SerializeField]
    /// <summary>
    /// アイコンベース
    /// </summary>
    private IconBoard iconBase;

    [SerializeField]
    /// <summary>
    /// 詳細ボタン
    /// </summary>
    private Button detailButton;

    /// <summary>
    /// アイコンボード
    /// </summary>
    private IconBoard iconBoard;

    /// <summary>
    /// アイテムデータ
    /// </summary>
    private NwDataLiveResult.OutParameter.ResultData.GetItem itemData;

    /// <summary>
    /// スキップ中
    /// </summary>
    private bool isSkip = false;

    /// <summary>
    /// 報酬アイテム名
    /// </summary>
    public string ItemName
    {
        get
        {
            return itemData.item_name;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="itemData">アイテムデータ</param>
    public void Init(NwDataLiveResult.OutParameter.ResultData.GetItem itemData, Action<ResultRewardItem> detailEvent)
    {
        this.gameObject.SetActive(true);

        this.itemData = itemData;

        // アイコンベース複製
        iconBoard = Instantiate(iconBase);
        iconBoard.transform.SetParent(transform);
        // Resetting local position and scale after reparenting puts the clone at this object's
        // origin at unit size.
        iconBoard.transform.localPosition = Vector3.zero;
        iconBoard.transform.localScale = Vector3.one;
        // The icon stays hidden until OnChangeSprite or Skip fills it.
        iconBoard.SetHide();

        // 詳細ボタン
        detailButton.OnClickAsObservable().Subscribe(_ =>
        {
            detailEvent(this);
        }).AddTo(gameObject);
    }

    /// <summary>
    /// アイテム演出再生
    /// </summary>
    public void Play(Action completedEvent)
    {
        if (!isSkip)
        {
            // ライブ報酬表示アニメーション
            GetComponent<Animator>().Play("GetAction", 0, 0);
        }
        // The callback runs immediately, not when the animation ends.
        completedEvent();
    }

    /// <summary>
    /// アイコンの色切り替え
    /// </summary>
    public void OnChangeSprite()
    {
        // SE再生
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_idol_levelup_01, false);

        // ライブ報酬表示
        iconBoard.SetData(itemData.item_type, itemData.item_id, itemData.item_count, null);
    }

    /// <summary>
    /// スキップ
    /// </summary>
    public void Skip()
    {
        // ライブ報酬表示
        iconBoard.SetData(itemData.item_type, itemData.item_id, itemData.item_count, null);
        // Any later Play call skips the animation.
        isSkip = true;
    }
}
