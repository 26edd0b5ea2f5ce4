/*
 * Support submenu with two buttons. FAQ shows a small two-choice popup whose confirm action opens
 * the mailer. Policy opens the policy popup in the shared option window. TakeUntilDestroy ends
 * both subscriptions when this object is destroyed.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CRI.Adx2;

public class MenuOptionSupport : MenuObject
{
    [SerializeField]
    private Sprite faqSprite = null;

    [SerializeField]
    private Button faqButton = null;

    [SerializeField]
    private Button policyButton = null;

    void OnEnable()
    {
        // FAQ/お問い合わせ
        faqButton.OnClickAsObservable().TakeUntilDestroy(gameObject).Subscribe(_ =>
        {
            // The second callback is empty, so choosing the other option runs no extra action.
            PopupWindowManager.Open(TextManager.Get(TextType.Option.Faq), () =>
            {
                SingletonMonoBehaviour<GameController>.Instance.OpenMailer();
            }, 
            () =>
            {
                // 何も無し
            }, faqSprite, PopupWindow.ButtonSpriteType.Selection, PopupWindow.SizeType.Small);
        }).AddTo(gameObject);

        // プライバシーポリシー
        policyButton.OnClickAsObservable().TakeUntilDestroy(gameObject).Subscribe(_ =>
        {
			SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUp(Option.MenuPopUp.Policy);
        }).AddTo(gameObject);
    }
}
