/*
 * Fills the brand filter with icon buttons. Slot 0 is the existing show-all button with id 0, and
 * brands 1 to BrandDataCount get cloned buttons under iconParent with their on and off sprites. As
 * a result, each button's list index equals its brand id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BrandFilterController : FilterController {

    /// <summary>
    /// ブランドアイコン初期配置場所
    /// </summary>
    [SerializeField]
    private GameObject iconParent = null;

    /// <summary>
    /// ブランドアイコンプレハブ
    /// </summary>
    [SerializeField]
    private IconButton iconPrefab = null;

    /// <summary>
    /// オーバーライド：ブランドアイコンを作成する
    /// </summary>
    protected override void SetIcons() {
        // 全表示
        IconButtonList[0].Init(0, String.Empty, true);
        IconButtonList[0].OnButton(this.selectId);
        int max = SingletonClass<BrandDataManager>.Instance.BrandDataCount;
        // Ids start at 1 because id 0 is the all-brands entry.
        for(int i = 1; i < max + 1; i++) {
            IconButton ib = GameObject.Instantiate(iconPrefab);
            BrandData bd = SingletonClass<BrandDataManager>.Instance.GetBrandData(i);
            ib.Init(i, String.Empty, false, bd.SelectOnSprite, bd.SelectOffSprite);
            ib.OnButton(this.selectId);
            ib.transform.SetParent(iconParent.transform,false);
            IconButtonList.Add(ib);
        }
    }
}
