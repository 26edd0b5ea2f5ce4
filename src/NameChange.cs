/*
 * Runs a two-step nickname change inside a popup window: an input step that filters typing and a
 * confirm step that sends the name to the server. Init must be called once with the window hosting
 * this object, because the step switches set that window's title sprite. On success the
 * server-returned name is stored in GameData and passed to the caller's callback after the
 * completion popup closes, and then the window closes and this object is destroyed.
 */
using System.Text;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;

public class NameChange : MonoBehaviour
{
    [SerializeField] InputField nameField;

    [SerializeField] Button cancelButton;
    [SerializeField] Button decideButton;

    [SerializeField] Button yesButton;
    [SerializeField] Button noButton;

    [SerializeField] Text nameText;
    [SerializeField] Text descriptionText;
    [SerializeField] Sprite inputTitleSpr;
    [SerializeField] Sprite confirmTitleSpr;

    [SerializeField] Text placeholder;

    private int MaxNicknameCount
    {
        // Read anew on each access from the default asset's basic data, and used both to cut typed
        // text and in the placeholder.
        get { return SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxNicknameCount; }
    }

    string prevName = string.Empty;

    PopupWindow popWindow;
    Action<string> changeSuccessEvent;

    string changedName = string.Empty;

    public void Init(PopupWindow window, Action<string> successEvent)
    {
        popWindow = window;
        changeSuccessEvent = successEvent;
        placeholder.text = string.Format(TextManager.Get(TextType.Top.NickNameInputField), MaxNicknameCount);

        // 決定ボタンを押した際に入力確認後のポップに変える

        nameField.text = GameData.Instance.UserData.NickName;
        nameField.OnValueChangedAsObservable()
        .Subscribe(nickname => {
            // Example: with a limit of 10, an 11-character input is cut to its first 10 characters
            // before the pattern and surrogate checks.
            if (0 < nickname.Length) {
                if (MaxNicknameCount < nickname.Length){
                    nickname = nickname.Substring(0, MaxNicknameCount);
                }

                var invalidInput = false;

                if (InputStringUtility.CheckPattern(nickname))
                {
                    invalidInput = true;
                }
                else if (InputStringUtility.CheckSurrogate(nickname))
                {
                    invalidInput = true;
                }

                if (invalidInput)
                {
                    // A name that fails either InputStringUtility check is replaced by the last
                    // accepted value.
                    nickname = prevName;
                }
            }

            // Decide is enabled only for non-empty text. The filtered value is written back to the
            // field and mirrored into nameText, which the confirm step shows and sends.
            decideButton.interactable = (0 < nickname.Length);
            nameField.text = nickname;
            nameText.text = nickname;
            prevName = nickname;
        })
        .AddTo(this.gameObject);

        decideButton.OnClickAsObservable()
        .Subscribe(x => { 
            // 確認に変更する
            SetConfirmUI();
        })
        .AddTo(this.gameObject);

        cancelButton.OnClickAsObservable()
        .Subscribe(x => 
        {
            window.Close(() => 
            {
                // Destroy runs in the close callback, so this object stays alive until the window
                // finishes closing.
                Destroy(this.gameObject);
            });
        })
        .AddTo(this.gameObject);

        yesButton.OnClickAsObservable()
        .Subscribe(x =>
        {
            ExecNameChangeApi(nameText.text, () => {
                // 完了したものをポップアップで表示
                OpenChangeSuccessWindow();
            });
        })
        .AddTo(this.gameObject);

        noButton.OnClickAsObservable()
        .Subscribe(x =>
        {
            // 同じポップで戻す
            SetInputUI();
        })
        .AddTo(this.gameObject);

        SetInputUI();
    }

    void OpenChangeSuccessWindow()
    {
        string message = string.Format(TextManager.Get(TextType.MyRoom.CompleteTextChange));
        PopupWindowManager.Open(message, () =>
        {
            // 名前を変更したことを親に連絡
            changeSuccessEvent.Invoke(changedName);
            // The caller's callback runs only after the completion popup is dismissed, and it
            // receives the name that the server returned.
            popWindow.Close(() => 
            {
                Destroy(this.gameObject);
            });
        });
    }

    void SetInputUI()
    {
        // Yesボタンとnoボタンを非表示
        yesButton.gameObject.SetActive(false);
        noButton.gameObject.SetActive(false);
        nameText.gameObject.SetActive(false);

        decideButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
        nameField.gameObject.SetActive(true);

        popWindow.SetTitleSprite(inputTitleSpr);

        descriptionText.text = string.Format(TextManager.Get(TextType.MyRoom.NameInputDescription));
    }

    /// <summary>
    /// Toggles the same six objects as SetInputUI, in the opposite direction.
    /// </summary>
    void SetConfirmUI()
    {
        // 確認時に非表示にするものを消す
        decideButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        nameField.gameObject.SetActive(false);

        yesButton.gameObject.SetActive(true);
        noButton.gameObject.SetActive(true);
        nameText.gameObject.SetActive(true);

        popWindow.SetTitleSprite(confirmTitleSpr);

        descriptionText.text = string.Format(TextManager.Get(TextType.MyRoom.NameConfirmDescription));
    }

    void ExecNameChangeApi(string inputName, Action completeEvent)
    {
        // The name is sent as Base64 of its UTF-8 bytes; for example, "ab" becomes bytes 0x61 0x62
        // and then the string "YWI=".
        var nickNameBytes = Encoding.UTF8.GetBytes(nameText.text);
        string base64EncodedStr = Convert.ToBase64String(nickNameBytes);
        VELBEVEX.Network.NwCmdMyroomChangeUserName cmd = new VELBEVEX.Network.NwCmdMyroomChangeUserName(base64EncodedStr);

        cmd.SucceededEvent = (data) =>
        {
            // changedName comes from the server response rather than the local input, and
            // OpenChangeSuccessWindow reports it to the caller.
            changedName = data.new_user_name;

            // データを書き換える
            GameData.Instance.UserData.NickName = data.new_user_name;
        };

        VELBEVEX.Network.NetworkManager.ExecCmd(cmd,
        (VELBEVEX.Network.NetworkError err) =>
        {
            if (err == null)
            {
                // A call with no network error still needs status_code 0. Any other code shows the
                // invalid-name message and leaves the confirm step open.
                if (cmd.Data.OutParam.status_code == 0)
                {
                    completeEvent();
                }
                else
                {
                    // 名称が使用不可のものに設定している（不正な文字列）*エラーメッセージ
                    string invalidMessage = TextManager.Get(TextType.MyRoom.InvalidNameRegist);
                    PopupWindowManager.Open(invalidMessage);
                }
            }
            else if (err.ServerErrorType == VELBEVEX.Network.NetworkError.OtherErrorType.NICKNAME_IS_INIQUITY)
            {
                // For the server's nickname rejection, the message is shown and closing it returns
                // to the input step. All other errors go to NwErrorProcess.Analyze.
                PopupWindowManager.Open(err.ErrorMessage, () =>
                {
                    // 入力画面に戻す
                    SetInputUI();
                }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
            }
            else
            {
                VELBEVEX.Network.NwErrorProcess.Analyze(err);
            }
        });
    }
}
