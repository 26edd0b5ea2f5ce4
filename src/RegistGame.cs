/*
 * Shows a nickname registration popup with two states, an input screen and a confirmation screen,
 * switched by the next and no buttons. Regist opens the popup and arms a one-shot OK handler,
 * which closes the window and passes the encoded name to the caller. A per-frame observer limits
 * and checks the typed text. It mirrors the text into the confirmation label and enables the next
 * button only when the text is not empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using VELBEVEX;

public class RegistGame : MonoBehaviour
{
    [SerializeField]
    private Button nextButton = null;

    [SerializeField]
    private Button okButton = null;

    [SerializeField]
    private Button noButton = null;

    [SerializeField]
    private Sprite registTitleSprite = null;

    [SerializeField]
    private Sprite confirmTitleSprite = null;

    [SerializeField]
    private InputField inputField = null;

    [SerializeField]
    private Text defaultText = null;

    [SerializeField]
    private Text nameText = null;

    [SerializeField]
    private Text descriptionText = null;

    private PopupWindow window = null;

    private string prevName = string.Empty;

    /// <summary>
    /// Holds the OK-button subscription from the latest Regist call, so that reopening can dispose
    /// it before subscribing again and keep only one callback live.
    /// </summary>
    private IDisposable okSubscription = null;

    private int MaxNicknameCount
    {
        get { return SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxNicknameCount; }
    }

    private void Start()
    {
        // 初期入力ボタン
        this.nextButton.OnClickAsObservable().Subscribe(_ =>
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_decision_01);

            this.SetConfirmUI();
        }).AddTo(this.gameObject);

        // 「いいえ」ボタン
        this.noButton.OnClickAsObservable().Subscribe(_ =>
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_back_01);

            this.SetInputUI();
        }).AddTo(this.gameObject);

        // キーボードでのテキスト入力
        this.UpdateAsObservable().Subscribe(_ =>
        {
            var input = inputField.text;
            if (0 < input.Length && input != prevName)
            {
                if (MaxNicknameCount < input.Length)
                {
                    // For example, with a limit of 10, a 12-character entry keeps only its first
                    // 10 characters.
                    input = input.Substring(0, MaxNicknameCount);
                }

                //SHIFT-JISで扱えない文字はハネる
                var isAllowed = false;
                if (InputStringUtility.CheckPattern(input))
                {
                    isAllowed = true;
                }
                else if (InputStringUtility.CheckSurrogate(input))
                {
                    isAllowed = true;
                }

                // When either check returns true, the text reverts to the last accepted name.
                if (isAllowed)
                {
                    input = prevName;
                }
            }

            //未入力はボタンを押せないように
            nextButton.interactable = 0 < input.Length;

            // Writing the value back shows any truncation or reversion in the field, and nameText
            // carries the value shown on the confirmation screen.
            inputField.text = input;
            nameText.text = input;
            prevName = input;
        });
    }

    /// <summary> 登録画面を表示 </summary>
    public void Regist(Action<string> completedEvent)
    {
        this.gameObject.SetActive(true);
        
        this.window = PopupWindowManager.OpenCustom(this.gameObject, null, null, null, PopupWindow.ButtonSpriteType.Close);

        if (this.okSubscription != null) this.okSubscription.Dispose();
        // Take(1) completes after the first click, so each Regist call produces at most one
        // completion.
        this.okSubscription = this.okButton.OnClickAsObservable().Take(1).Subscribe(_ =>
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_decision_01);

            // Decision runs inside the close callback, so the caller receives the name only once
            // the popup has closed.
            this.window.Close(() =>
            {
                this.Decision(completedEvent);
            });
        }).AddTo(this.gameObject);

        // The text template receives the maximum nickname length as its placeholder.
        this.defaultText.text = string.Format(TextManager.Get(TextType.Top.NickNameInputField), MaxNicknameCount);
        // Clearing the field makes the frame observer disable the next button until something is
        // typed.
        this.inputField.text = string.Empty;
        this.SetInputUI();
    }

    /// <summary> 入力画面のUIをセット </summary>
    private void SetInputUI()
    {
        this.descriptionText.text = TextManager.Get(TextType.Top.NickNameInputMessage);
        // Uses the window stored by Regist, so Regist must run before either UI setter.
        this.window.SetTitleSprite(registTitleSprite);
        this.nextButton.gameObject.SetActive(true);
        this.okButton.gameObject.SetActive(false);
        this.noButton.gameObject.SetActive(false);
        this.nameText.gameObject.SetActive(false);
        this.inputField.gameObject.SetActive(true);
    }

    /// <summary> 確認画面のUIをセット </summary>
    private void SetConfirmUI()
    {
        this.descriptionText.text = TextManager.Get(TextType.Top.NickNameConfirmMessage);
        this.window.SetTitleSprite(confirmTitleSprite);
        this.nextButton.gameObject.SetActive(false);
        this.okButton.gameObject.SetActive(true);
        this.noButton.gameObject.SetActive(true);
        this.nameText.gameObject.SetActive(true);
        this.inputField.gameObject.SetActive(false);
    }

    /// <summary> 決定ボタン押下時の処理 </summary>
    private void Decision(Action<string> completedEvent)
    {
        // Encodes the confirmation label's text, which the frame observer keeps in step with the
        // input field.
        var name = InputStringUtility.EncodeString(this.nameText.text);
        completedEvent(name);
    }
}
