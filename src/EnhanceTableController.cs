/*
 * Card list for choosing a card to enhance, wired to an EnhanceController. Each time the table is
 * built, it watches each frame for CardDataManager to get an enhance card, then hides its default
 * UI and opens the enhance screen, which hides the table canvas once it is ready. ReCreateTable,
 * which the enhance screen calls on an error of type Others, clears the category filter and the
 * enhance id, rebuilds the list, and resets the enhance screen once the table reports it is built.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>カードをテーブル表示するクラス</summary>
public class EnhanceTableController : BaseTableController
{
    /// <summary>カード強化</summary>
    [SerializeField]
    private EnhanceController enhanceController;

    /// <summary>
    /// テーブル生成画面に戻る処理が必要かどうか
    /// </summary>
    protected override bool IsShow
    {
        // True while the table canvas is inactive, as it is while the enhance screen has hidden
        // it.
        get { return !TableCanvas.activeInHierarchy; }
    }

    private void OnDestroy()
    {
        // Tears down the enhance screen's objects along with the table.
        enhanceController.Reset();
    }

    //****************テーブル(レイアウト)作成・初期化****************
    /// <summary>
    /// カードリストを作成する
    /// </summary>
    protected override void CreateTable()
    {
        EnhanceTap();
        DefaultUiControl(true);
        base.CreateTable();
    }
    /// <summary>
    /// 強化タップの生成
    /// </summary>
    private void EnhanceTap()
    {
        //強化しようカードを取得
        this.UpdateAsObservable().Where(_ => SingletonClass<CardDataManager>.Instance.EnhanceCard != null).Take(1).Subscribe(_ =>
        {
            // Fires once per EnhanceTap call, on the first frame an enhance card is set.
            DefaultUiControl(false);
            enhanceController.SetEnhance(this, () => { TableCanvas.SetActive(false); });

        })
        .AddTo(gameObject);
    }
    /// <summary>
    /// 強化後の遷移で別のカードを選ぶ場合
    /// </summary>
    public override bool ReCreateTable()
    {
        // カード一覧表示を取る前にソート条件を解除
        CardSortSetting setting = SingletonClass<CardDataManager>.Instance.SortSetting;
        // Sets the category narrowing to 0 before the rebuild.
        setting.SelectIds[(int)NarrowType.Category] = 0;

        SingletonClass<CardDataManager>.Instance.EnhanceId = string.Empty;

        ReCreateEnhanceTable();
        // The reset waits for IsCreatedTable, so the enhance screen stays until the new list
        // exists.
        this.ObserveEveryValueChanged(_ => IsCreatedTable).Where(flag => flag).Take(1).Subscribe(_ =>{
            DefaultUiControl(true);
            enhanceController.Reset();
        }).AddTo(gameObject);

        return true;
    }
    /// <summary>
    /// 強化テーブルを再作成
    /// </summary>
    private void ReCreateEnhanceTable()
    {
        EnhanceTap();
        base.CreateTable();
    }
    /// <summary>
    /// スキルレベルがMAXになっているかどうか
    /// </summary>
    protected override bool CheckNoInclude(CardOverAllData showCard)
    {
        // True for cards with no skill values or already at their maximum skill level.
        return showCard.SkillValues == null || showCard.SkillValues.SkillLevel == showCard.SkillValues.MaxSkillLevel;
    }
}
