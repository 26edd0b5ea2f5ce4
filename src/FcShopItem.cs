/*
 * Wraps one shop item whose icon and buy buttons each raise an event carrying the item itself, so
 * a listener can tell which item was touched. InitData must run first to connect the buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ファンケーキを使った商品セットクラスView
/// </summary>
public class FcShopItem : MonoBehaviour
{
    /// <summary>
    /// Both events start with a no-op handler, so raising them needs no null check.
    /// </summary>
    public event Action<FcShopItem> OnItemClickedEvent = (FcShopItem a) => { };                 // ラベルにタッチ（ボタンがないときとかに使う）

    public event Action<FcShopItem> OnBuyClickedEvent = (FcShopItem a) => { };                  // 購入ボタンを押した時

    [SerializeField]
    private Button iconImageButton;                             // アイコン画像

    [SerializeField]
    private Button buyButton;                                   // 購入ボタン

    [SerializeField]
    private Text itemName;

    public Text ItemName
    {
        get
        {
            return this.itemName;
        }
    }

    /// <summary>
    /// ボタンのクリックイベントを設定する
    /// </summary>
    public void InitData()
    {
        // A new ButtonClickedEvent replaces the button's listeners, so calling InitData twice does
        // not register the handlers twice.
        var onClickEvent1 = new Button.ButtonClickedEvent();
        onClickEvent1.AddListener(new UnityEngine.Events.UnityAction(this.OnBtnClick));
        this.iconImageButton.onClick = onClickEvent1;

        var onClickEvent2 = new Button.ButtonClickedEvent();
        onClickEvent2.AddListener(new UnityEngine.Events.UnityAction(this.OnBtnBuyClick));
        this.buyButton.onClick = onClickEvent2;
    }

    /// <summary>
    /// アイコンを押した時
    /// </summary>
    private void OnBtnClick()
    {
        OnItemClickedEvent(this);
    }

    /// <summary>
    /// 購入ボタンを押した時
    /// </summary>
    private void OnBtnBuyClick()
    {
        OnBuyClickedEvent(this);
    }
}
