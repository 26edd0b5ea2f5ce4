/*
 * A style selection button that reuses IconButton's click-and-repaint wiring but paints through
 * its own helpers. These helpers keep the board sprite on the button and the select sprite on the
 * icon, whatever isActiveIcon holds.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// スタイル選択のアイコンボタン
/// IconButtonを継承し独自の書式を設定
/// </summary>
[RequireComponent(typeof(Button), typeof(RectTransform))]
public class StyleIconButton : IconButton
{
    /// <summary>
    /// ボタンイベント
    /// </summary>
    public override void OnButton(IntReactiveProperty selectId)
    {
        // The base paint helpers are private, so this override repeats the wiring to reach this
        // class's own versions. The inherited Init still paints with the base helpers.
        button
            .OnClickAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                selectId.Value = id;
            })
            .AddTo(gameObject);
        
        this.LateUpdateAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ => 
            {
                if (selectId.Value == id)
                {
                    SetSelectOnButtonSprite();
                }
                else
                {
                    SetSelectOffButtonSprite();
                }
            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// ボタンのSpriteを選択していない時Spriteに設定
    /// </summary>
    void SetSelectOffButtonSprite()
    {
        button.image.sprite = boardOffSprite;
        icon.sprite = selectOffSprite;

        // The icon is shown whenever the button is off. When on, it is hidden for every id except
        // 0.
        icon.gameObject.SetActive(true);
    }

    /// <summary>
    /// ボタンのSpriteを選択している時Spriteに設定
    /// </summary>
    void SetSelectOnButtonSprite()
    {
        button.image.sprite = boardOnSprite;
        icon.sprite = selectOnSprite;

        //ピックアップ表記がある場合は消す
        if (id != 0)
        {
            icon.gameObject.SetActive(false);
        }
    }
}
