/*
 * Builds the style filter icons: an "all" button with id 0, then one button for each style entry.
 * It also keeps the selected-style preview in step with selectId.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 属性フィルターコントローラー
/// </summary>
public class StyleFilterController : FilterController
{
    [SerializeField]
    private GameObject iconParent;

    [SerializeField]
    private StyleIconButton styleIconPrefab;

    [SerializeField]
    private Image selectIcon;

    [SerializeField]
    private Sprite selectIconImage;

    /// <summary>
    /// アイコン生成
    /// </summary>
    protected override void SetIcons()
    {
        // 「全て」アイコンを初期化
        IconButtonList[0].Init(0, string.Empty, true, null, null, false);
        IconButtonList[0].OnButton(this.selectId);

        //スタイルアイコンを生成
        var max = Dress.DressTop.StyleDataList.StyleDatas.Length + 1;
        // Button i uses style entry i - 1, so with three styles the ids run from 1 to 3 and max is
        // 4.
        for (int i = 1; i < max; ++i)
        {
            var iconButton = Object.Instantiate(styleIconPrefab);
            var styleData = Dress.DressTop.StyleDataList.StyleDatas[i - 1];

            // スタイルボタンに情報をセット
            iconButton.Init(i, false, styleData.SelectOnSprite, styleData.SelectOffSprite);

            // iconのボタンイベントを生成ボタンにセット
            iconButton.OnButton(this.selectId);

            // 親を指定
            iconButton.transform.SetParent(this.iconParent.transform, false);

            // リストに入れる
            this.IconButtonList.Add(iconButton);
        }

        // The subscription ends when this GameObject is destroyed.
        this.selectId.TakeUntilDestroy(this.gameObject).Subscribe(_ =>
        {
            if (this.selectId.Value != 0)
            {
                showImage.gameObject.SetActive(false);
                // selectId serves as a list index. This relies on the list holding only the "all"
                // button before the loop, so each style button sits at the position equal to its
                // id.
                selectIcon.sprite = this.IconButtonList[this.selectId.Value].GetSprite();
            }
            else
            {
                // Id 0 ("all") shows showImage and the default selectIconImage sprite.
                showImage.gameObject.SetActive(true);
                selectIcon.sprite = this.selectIconImage;
            }
            
        }).AddTo(this.gameObject);
    }
}
