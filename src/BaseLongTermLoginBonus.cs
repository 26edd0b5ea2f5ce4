/*
 * Shows a paged grid of long-term login bonus rewards. Init loads the window background, works out
 * which page holds the current bonus id, and lets a subclass build the item list through
 * CreateList. It then calls the caller's end action once no asset load is running. Subclasses
 * supply getId, maxRowCount, getItem and finishEvent. The two PlayGetAnime methods run the current
 * item's get animation and end the sequence either through a next-reward popup or directly, hiding
 * the card effects before finishEvent in both cases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// ベースロングタームログインボーナス
/// </summary>
public class BaseLongTermLoginBonus : MonoBehaviour
{
    /// <summary>
    /// ウィンドバックイメージ
    /// </summary>
    [SerializeField]
    private RawImage windowBaseImage;

    /// <summary>
    /// ボーナスルート
    /// </summary>
    [SerializeField]
    protected Transform bonusRoot;

    /// <summary>
    /// ボーナスアイテム
    /// </summary>
    [SerializeField]
    protected LongTermLoginBonusItem bonusItem;

    /// <summary>
    /// 次ポップ
    /// </summary>
    [SerializeField]
    private NextLoginBonusPopup nextPopObj;

    /// <summary>
    /// ライブログインボーンItem
    /// </summary>
    protected LongTermLoginBonusItem getItem;

    /// <summary>
    /// 終了イベント
    /// </summary>
    protected System.Action finishEvent;

    /// <summary>
    /// ログインボーンID
    /// </summary>
    protected int getId;

    /// <summary>
    /// 最大行
    /// </summary>
    protected int maxRowCount;

    /// <summary>
    /// ページIndex
    /// </summary>
    protected int pageIdx;

    /// <summary>
    /// 先頭Index
    /// </summary>
    protected int firstIdx;

    /// <summary>
    /// 終端Index
    /// </summary>
    protected int lastIdx;

    /// <summary>
    /// エフェクトの出ているアイテム一覧
    /// </summary>
    protected List<LongTermLoginBonusItem> cardEffectList = new List<LongTermLoginBonusItem>();

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="assetPath">アセットパス</param>
    /// <param name="initEndAction">終了時アクション</param>
    protected void Init(string assetPath, System.Action initEndAction)
    {
        // The later steps run inside the background load's callback, so the page indexes and the
        // list are built only after the load calls back, whether or not a texture arrived.
        this.LoadBg(assetPath, () =>
        {
            // Needs getId (counted from 1) and maxRowCount set beforehand, and a zero maxRowCount
            // would throw on the division. Example: getId 8 with 7 rows gives page 1, firstIdx 7
            // and lastIdx 13, which a subclass's CreateList can read.
            this.GetShowIdxes();

            this.CreateList();
            // Checks every frame and fires initEndAction once, on the first frame with no loading
            // in progress. Even when nothing is loading, it runs on a later Update rather than
            // synchronously, and AddTo drops the wait if this object is destroyed first.
            this.UpdateAsObservable()
                .Where(_ => !LoaderManager.IsLoading)
                .Take(1)
                .Subscribe(_ =>
                {
                    initEndAction();
                })
                .AddTo(this.gameObject);
        });
    }

    /// <summary>
    /// 背景読み込み
    /// </summary>
    /// <param name="path">パス</param>
    /// <param name="completeEvent">終了イベント</param>
    private void LoadBg(string path, System.Action completeEvent)
    {
        // 画像セットするだけ
        LoaderManager.LoadData<Texture2D>(path, (string assetName, Texture2D asset) =>
        {
            // A missing texture leaves the image as it was, but the completion callback below
            // still runs, so initialisation is not stalled.
            if (asset != null)
            {
                this.windowBaseImage.texture = asset;
                this.windowBaseImage.enabled = true;
            }

            completeEvent();
        });
    }

    /// <summary>
    /// ログインボーナスIDから表示するIndexを取得
    /// </summary>
    private void GetShowIdxes()
    {
        // 自身のidから表示すべきものをチェックする
        // 自身がいるページ数
        this.pageIdx = (this.getId - 1) / this.maxRowCount;

        // ページの先頭index
        this.firstIdx = this.pageIdx * this.maxRowCount;

        // ページの終端index
        this.lastIdx = this.firstIdx + this.maxRowCount - 1;
    }

    /// <summary>
    /// リスト作成
    /// </summary>
    protected virtual void CreateList()
    {
    }

    /// <summary>
    /// 状態AとBからアイコンの表示設定を取得.
    /// </summary>
    /// <param name="bonusId">ログインボーナスID</param>
    /// <param name="flg">フラグ</param>
    /// <returns>状態</returns>
    protected LoginBonusItem.State GetStatus(int bonusId, bool flg)
    {
        // The current id wins over the flag. An id equal to getId gives Current even when flg is
        // true; otherwise a true flg gives Geted and a false one gives NotGet.
        LoginBonusItem.State status = LoginBonusItem.State.NotGet;
        if (bonusId == this.getId)
        {
            status = LoginBonusItem.State.Current;
        }
        else if (flg)
        {
            status = LoginBonusItem.State.Geted;
        }

        return status;
    }

    /// <summary>
    /// 獲得演出
    /// </summary>
    protected void PlayGetAnime(int type, string idStr, int count, string itemName)
    {
        // getItem must already be assigned by the subclass, and the next-reward popup opens only
        // after the get animation calls back.
        this.getItem.PlayGetAnime(() =>
        {
            // 獲得ポップアップ
            this.OpenNextItem(type, idStr, count, itemName);
        });
    }

    /// <summary>
    /// 獲得演出なしで
    /// </summary>
    protected void PlayGetAnimeNoNext()
    {
        // Same animation as PlayGetAnime, but the sequence ends straight away: effects are hidden
        // and finishEvent runs with no popup.
        this.getItem.PlayGetAnime(() =>
        {
            this.DisplayEffects(false);
            this.finishEvent();
        });
    }

    /// <summary>
    /// 今回獲得できる、Next報酬制定のポップを開く
    /// </summary>
    private void OpenNextItem(int type, string idStr, int count, string itemName)
    {
        // A fresh copy of the popup prefab is made on each call. The close callback destroys it
        // after hiding effects and before running finishEvent.
        var nextPop = Instantiate(this.nextPopObj);
        nextPop.Init(type, idStr, count, itemName);
        PopupWindowManager.OpenCustom(nextPop.gameObject, () =>
        {
            this.DisplayEffects(false);
            Destroy(nextPop.gameObject);
            this.finishEvent();
        }, null, null, PopupWindow.ButtonSpriteType.Close);
    }

    /// <summary>
    /// エフェクトのアイテムを表示する
    /// </summary>
    public void DisplayEffects(bool isShow)
    {
        if (null != this.cardEffectList && this.cardEffectList.Count > 0)
        {
            foreach (LongTermLoginBonusItem item in this.cardEffectList)
            {
                item.DisplayCardEffect(isShow);
            }
        }
    }
}
