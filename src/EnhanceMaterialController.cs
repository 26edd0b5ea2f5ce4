/*
 * Shows one enhancement material: its icon, the held and needed counts drawn with enough or
 * not-enough digit sprites and slash, and a name label. As a Selectable, selecting it plays the
 * name's in animation, and deselecting plays the out animation and then hides the label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AnimatorExtension;

public class EnhanceMaterialController : Selectable
{
    /// <summary>素材アイコン</summary>
    [SerializeField]
    private Image material;

    /// <summary>素材表記スラッシュ</summary>
    [SerializeField]
    private Image slash;
    /// <summary>素材が足りている時のスプライト</summary>
    [SerializeField]
    private Sprite enoughSlash;
    /// <summary>素材が足りない時のスプライト</summary>
    [SerializeField]
    private Sprite notEnoughSlash;

    /// <summary>所持数数字</summary>
    [SerializeField]
    private NumberSpriteController haveMaterial;
    /// <summary>必要素材数数字</summary>
    [SerializeField]
    private NumberSpriteController needMaterial;

    /// <summary>名前表示アニメータ</summary>
    [SerializeField]
    private Animator iconNameAnimator;
    /// <summary>名前</summary>
    [SerializeField]
    private Text iconName;
    /// <summary>素材が足りている時の素材数数字パターン</summary>
    [SerializeField]
    private List<Sprite> enoughSpriteList = new List<Sprite>();
    /// <summary>素材が足りない時の素材数数字パターン</summary>
    [SerializeField]
    private List<Sprite> notEnoughSpriteList = new List<Sprite>();

    /// <summary>
    /// 素材アイコンと素材数をセットする
    /// </summary>
    /// <param name="material">素材スプライト</param>
    /// <param name="haveNum">所持数</param>
    /// <param name="needNum">必要数</param>
    public void Set(Sprite material, string iconName, int haveNum, int needNum)
    {
        this.material.sprite = material;
        // Equal counts use the enough sprites, matching HasEnough; 3 held of 5 needed uses the
        // not-enough set for both numbers and the slash.
        if (haveNum >= needNum)
        {
            haveMaterial.SetChangeSprite(enoughSpriteList);
            needMaterial.SetChangeSprite(enoughSpriteList);
            slash.sprite = enoughSlash;
        }
        else
        {
            haveMaterial.SetChangeSprite(notEnoughSpriteList);
            needMaterial.SetChangeSprite(notEnoughSpriteList);
            slash.sprite = notEnoughSlash;
        }

        haveMaterial.SetSprite(haveNum);
        needMaterial.SetSprite(needNum);

        this.iconName.text = iconName;
    }
    /// <summary>
    /// 素材スプライトを返す
    /// </summary>
    public Sprite GetIconSprite()
    {
        // Returns the sprite Set assigned; the effect copies these in list order.
        return material.sprite;
    }
    /// <summary>
    /// 素材のアイコン名を表示
    /// </summary>
    public override void OnSelect(BaseEventData eventData)
    {
        ShowMaterialName();
    }
    /// <summary>
    /// 素材のアイコン名を非表示
    /// </summary>
    public override void OnDeselect(BaseEventData eventData)
    {
        HideMaterialName();
    }

    private void ShowMaterialName()
    {
        iconNameAnimator.gameObject.SetActive(true);
        // Activated and restarted from time 0 on each selection, so selecting again replays the
        // animation.
        iconNameAnimator.Play("InAnim", 0, 0.0f);
    }

    private void HideMaterialName()
    {
        // Deactivated only after the out animation completes, so the label can animate away first.
        StartCoroutine(iconNameAnimator.Play("OutAnim", () =>
        {
            iconNameAnimator.gameObject.SetActive(false);
        }));
    }
}
