/*
 * Runs a two-stage popup for editing the room comment: an input stage that filters text as it is
 * typed, and a confirm stage that shows the text with yes and no buttons. Init wires every button
 * once and starts in the input stage. Decide and no switch between stages by toggling objects and
 * the window title sprite. Yes sends the confirmed text to the server, and on success a completion
 * popup calls successEvent, then closes the window and destroys this object.
 */
using VELBEVEX;
using VELBEVEX.Network;
using RichTextUtility;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MessageChange : MonoBehaviour
{
    [SerializeField]
    private InputField messageField;
    [SerializeField]
    private Button decideButton;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button noButton;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Sprite inputTitleSpr;
    [SerializeField]
    private Sprite confirmTitleSpr;
    [SerializeField]
    private Text placeholder;

    /// <summary>
    /// Read from BasicData on every access instead of being cached.
    /// </summary>
    private int MaxMessageCount
    {
        get
        {
            return SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxMessageCount;
        }
    }

    /// <summary>
    /// 前回入力されたメッセージ
    /// </summary>
    private string prevName = string.Empty;
    /// <summary>
    /// Color codes passed to ChangeFontColor for the description text, one for each stage.
    /// </summary>
    private string inputDescriptionColor = "#FF0000";
    private string confirmDescriptionColor = "#002A44";

    private PopupWindow popWindow;

    public void Init(PopupWindow window, string nowMessage, Action<string> successEvent)
    {
        // Stored before SetInputUI runs at the end of Init, because both stage methods set the
        // title through popWindow.
        this.popWindow = window;
        this.placeholder.text = string.Format(TextManager.Get(TextType.Top.NickNameInputField), MaxMessageCount);
        this.messageField.text = nowMessage;
        this.messageField.OnValueChangedAsObservable().
            Subscribe(
                (string message) =>
            {
                // Each edit is trimmed to MaxMessageCount and then checked. If CheckPattern or
                // CheckSurrogate flags it, prevName, the last accepted text, is restored. For
                // example, with a limit of 20, pasting 25 characters keeps the first 20.
                if (0 < message.Length)
                {
                    if (MaxMessageCount < message.Length)
                    {
                        message = message.Substring(0, MaxMessageCount);
                    }

                    bool isNgMessage = false;
                    if (InputStringUtility.CheckPattern(message))
                    {
                        isNgMessage = true;
                    }
                    else if (InputStringUtility.CheckSurrogate(message))
                    {
                        isNgMessage = true;
                    }

                    if (isNgMessage)
                    {
                        message = this.prevName;
                    }
                }
                // Empty text disables decide. The field and the confirm label both receive the
                // accepted value, so messageText always matches what yes will send.
                this.decideButton.interactable = 0 < message.Length;
                this.messageField.text = message;
                this.messageText.text = message;
                this.prevName = message;
            }
            ).AddTo(this.gameObject);

        this.decideButton.OnClickAsObservable().
            Subscribe(_ => { this.SetConfirmUI(); }).AddTo(this.gameObject);

        // Cancel closes the window and destroys this object without sending anything.
        this.cancelButton.OnClickAsObservable().Subscribe(
            _ => { window.Close(() => Destroy(this.gameObject)); }
        ).AddTo(this.gameObject);

        this.yesButton.OnClickAsObservable().
            Subscribe(_ =>
            {
                // Sends the confirm label's text, which the input handler keeps equal to the last
                // accepted input.
                this.ExecMessageChangeApi(this.messageText.text, () =>
                {
                    string popMessage = string.Format(TextManager.Get(TextType.MyRoom.CompleteTextChange));
                    PopupWindowManager.Open(popMessage, () =>
                    {
                        // successEvent receives the new text only after the player closes the
                        // completion popup.
                        successEvent(this.messageText.text);
                        this.popWindow.Close(() => Destroy(this.gameObject));
                    }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                });
            }
        ).AddTo(this.gameObject);

        this.noButton.OnClickAsObservable().
            Subscribe(_ => { this.SetInputUI(); }).AddTo(this.gameObject);

        this.SetInputUI();
    }

    private void SetInputUI()
    {
        this.yesButton.gameObject.SetActive(false);
        this.noButton.gameObject.SetActive(false);
        this.messageText.gameObject.SetActive(false);
        this.decideButton.gameObject.SetActive(true);
        this.cancelButton.gameObject.SetActive(true);
        this.messageField.gameObject.SetActive(true);
        this.titleText.gameObject.SetActive(true);
        this.popWindow.SetTitleSprite(this.inputTitleSpr);
        string description = string.Format(TextManager.Get(TextType.MyRoom.MessageInputDescription));
        this.descriptionText.text = description.ChangeFontColor(this.inputDescriptionColor);
    }

    private void SetConfirmUI()
    {
        this.decideButton.gameObject.SetActive(false);
        this.cancelButton.gameObject.SetActive(false);
        this.messageField.gameObject.SetActive(false);
        this.titleText.gameObject.SetActive(false);
        this.yesButton.gameObject.SetActive(true);
        this.noButton.gameObject.SetActive(true);
        this.messageText.gameObject.SetActive(true);
        this.popWindow.SetTitleSprite(this.confirmTitleSpr);
        string description = string.Format(TextManager.Get(TextType.MyRoom.MessageConfirmDescription));
        this.descriptionText.text = description.ChangeFontColor(this.confirmDescriptionColor);
    }

    private void ExecMessageChangeApi(string inputName, Action completeEvent)
    {
        // The text is passed through InputStringUtility.EncodeString before it goes into the
        // request.
        string utf8InputName = InputStringUtility.EncodeString(inputName);
        var cmd = new NwCmdMyroomUpdateComment(utf8InputName);
        cmd.SucceededEvent = (NwDataMyroomUpdateComment.OutParameter data) =>
        {
        };
        // There are four outcomes. No error with status_code 0 completes; no error with any other
        // status shows InvalidMessageRegist and leaves the confirm stage up.
        // MSG_USER_COMMENT_IS_INIQUITY shows the server's message and returns to the input stage
        // once that popup closes, and any other error goes to NwErrorProcess.
        NetworkManager.ExecCmd(cmd, delegate (NetworkError err)
        {
            if (err == null)
            {
                if (cmd.Data.OutParam.status_code == 0)
                {
                    completeEvent();
                }
                else
                {
                    string message = TextManager.Get(TextType.MyRoom.InvalidMessageRegist);
                    PopupWindowManager.Open(message, () =>
                    {
                    }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                }
            }
            else if (err.ServerErrorType == NetworkError.OtherErrorType.MSG_USER_COMMENT_IS_INIQUITY)
            {
                PopupWindowManager.Open(err.ErrorMessage, () =>
                {
                    this.SetInputUI();
                }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
            }
            else
            {
                NwErrorProcess.Analyze(err, null);
            }
        });
    }
}
