/*
 * Input side of birthday registration: shows the two purchase caps, sets the title and watches the
 * input field. The registration button is enabled only for exactly eight characters, and that text
 * is exposed through BirthdayText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Purchase
{
    public class RegisterBirthdayPopup : MonoBehaviour
    {
        [SerializeField]
        private InputField inputField;
        [SerializeField]
        private Sprite titleSpr;
        [SerializeField]
        private Text under20LimitText;
        [SerializeField]
        private Text under16LimitText;

        /// <summary>
        /// Updated on every input change, so it holds the latest text, cut to eight characters;
        /// PurchaseManager parses it when the decision button is pressed.
        /// </summary>
        public string BirthdayText { get; private set; }

        /// <summary>
        /// The subscription is tied to this GameObject through AddTo, so it ends when the popup is
        /// destroyed.
        /// </summary>
        public void Init(PopupWindow popup)
        {
            //20歳未満の購入限度額
            this.under20LimitText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Purchase.LimitFormat), PurchaseManager.Under20Limit);
            //16歳未満の購入限度額
            this.under16LimitText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Purchase.LimitFormat), PurchaseManager.Under16Limit);

            popup.SetTitleSprite(this.titleSpr);

            //入力フィールドのイベントを設定
            inputField.OnValueChangedAsObservable()
                .Subscribe(text =>
                    {
                        // Longer input is cut to its first eight characters and written back into
                        // the field.
                        if (8 < text.Length)
                        {
                            text = text.Substring(0, 8);
                        }

                        //文字列数を制御し、登録ボタンのActive制御を行う処理
                        popup.SetButtonInteractable(0, (8 == text.Length));
                        inputField.text = text;
                        BirthdayText = text;
                    }

                ).AddTo(this.gameObject);
        }
    }
}
