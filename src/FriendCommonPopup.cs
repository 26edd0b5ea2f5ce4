/*
 * Provides a popup shared by the friend screens. One of the Init methods fills the message, name,
 * icon and level and hides both button groups. SetButton then shows either a decide/cancel pair or
 * a single close button. Each button closes the PopupWindow; the close callback runs the supplied
 * event, then destroys this popup's GameObject. Confirm and result messages come from TextManager
 * templates chosen by FriendActionType. The name, resized by ChangeFontSize, is put in as format
 * argument 0. Because the message is built from nameText, the name must be set before the message.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using VELBEVEX;
using RichTextUtility;

/// <summary>
/// フレンド機能で使用されるポップアップ
/// </summary>
public class FriendCommonPopup : MonoBehaviour
{
    //メッセージテキスト
    [SerializeField]
    private Text messageText;

    //キャラの画像
    [SerializeField]
    private RawImage iconImage;

    [SerializeField]
    private Sprite[] oshimenSprites;

    //キャラの名前
    [SerializeField]
    private Text nameText;

    //キャラレベル
    [SerializeField]
    private Text levelText;

    //決定、キャンセルボタンの親
    [SerializeField]
    private GameObject selectButtonObj;

    //OKボタンの親
    [SerializeField]
    private GameObject oneButtonObj;

    //基準のボタン画像
    [SerializeField]
    private Sprite[] baseButtonSprites;

    //決定ボタン用の文章画像
    [SerializeField]
    private Sprite[] buttonTextSprites;

    //決定ボタンにセットする画像
    [SerializeField]
    private Image decideBaseImage;

    [SerializeField]
    private Image decideTextImage;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private Button decideButton;

    [SerializeField]
    private Button closeButton;

    //挨拶用の献灯文章
    [SerializeField]
    private GameObject greetDescObj;

    [SerializeField]
    private Text greetDescription;

    /// <summary>
    /// The size given to ChangeFontSize for the name inside messages only. The name label itself is
    /// not resized.
    /// </summary>
    [SerializeField]
    private int fontSize = 36;

    /// <summary>
    /// 釣書き用ポップアップの設定
    /// </summary>
    public void Init(string message, Texture2D charaTex, string name, int level)
    {
        //ボタンごと最初の状態では表示させない
        selectButtonObj.SetActive(false);
        // In this version the caller supplies the message text directly and no action type is
        // involved.
        oneButtonObj.SetActive(false);

        //メッセージを表示
        messageText.text = message;
        //名前のセット
        nameText.text = name;
        //アイコンのセット
        iconImage.texture = charaTex;
        //レベル
        levelText.text = string.Format(TextManager.Get(TextType.Card.LevelFormat), level);

        //献灯情報を非表示
        greetDescObj.SetActive(false);
    }

    /// <summary>
    /// 確認用ポップアップの作成
    /// アクションタイプによってテキストが変わる,選択ボタンは非表示になる
    /// </summary>
    public void InitConfirm(Texture2D charaTex, string name, int level, int addFp = 0, FriendActionType actionType = FriendActionType.None)
    {
        // Both button groups start hidden, and only SetButton shows one of them.
        selectButtonObj.SetActive(false);
        oneButtonObj.SetActive(false);

        // Set before GetConfirmMessage because that method reads nameText.text to build the
        // message. The later assignment repeats the same value.
        nameText.text = name;

        messageText.text = GetConfirmMessage(actionType);

        //アイコンのセット
        iconImage.texture = charaTex;

        //名前のセット
        nameText.text = name;

        //レベルのセット
        levelText.text = string.Format(TextManager.Get(TextType.Card.LevelFormat), level);

        //献灯のアクションであれば、献灯文章を変更する
        if (actionType == FriendActionType.Greet)
        {
            // addFp fills the greet template; for example, addFp 10 puts 10 into the text.
            greetDescription.text = string.Format(TextManager.Get(TextType.Friend.GreetFpDescription), addFp);
            greetDescObj.gameObject.SetActive(true);
        }
        else
        {
            greetDescObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 完了時用ポップアップの作成処理
    /// </summary>
    public void InitResult(Texture2D charaTex, string name, int level, FriendActionType actionType = FriendActionType.None)
    {
        selectButtonObj.SetActive(false);
        oneButtonObj.SetActive(false);

        // Must come before GetResultMessage, which reads the name from nameText.
        nameText.text = name;

        //アクションのタイプに応じた文言を取得する
        messageText.text = GetResultMessage(actionType);

        //アイコン用
        iconImage.texture = charaTex;

        //名前のセット
        nameText.text = name;

        //レベルのセット
        levelText.text = string.Format(TextManager.Get(TextType.Card.LevelFormat), level);

        //献灯情報を非表示
        greetDescObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// ボタン用の画像設定
    /// </summary>
    public void SetButton(PopupWindow window, bool isSelectButton = false, FriendActionType buttonType = FriendActionType.Request, Action completeEvent = null, Action cancelEvent = null)
    {
        //選択ボタン有りの設定
        if (isSelectButton)
        {
            // Both sprite arrays are indexed by enum value minus one, so Request uses 0 and
            // Deselect uses 5, and entries must follow the enum order from Request. None would
            // give -1, so it is not valid when decide and cancel are shown.
            decideBaseImage.sprite = baseButtonSprites[(int)buttonType - 1];
            decideTextImage.sprite = buttonTextSprites[(int)buttonType - 1];
            selectButtonObj.SetActive(true);
            //決定ボタン
            decideButton.OnClickAsObservable().Subscribe(x =>
            {
                // completeEvent runs inside Close's callback before this GameObject is destroyed.
                // Destroying it also disposes the button subscriptions made with AddTo.
                window.Close(() =>
                {
                    if (completeEvent != null)
                    {
                        //演出再生中に処理を走らせる
                        completeEvent();
                    }
                    Destroy(gameObject);
                });
            }).AddTo(gameObject);

            //キャンセルボタン
            cancelButton.OnClickAsObservable().Subscribe(x =>
            {
                // A null cancelEvent only closes the window and destroys the popup.
                window.Close(() =>
                {
                    if (cancelEvent != null)
                    {
                        cancelEvent();
                    }
                    Destroy(gameObject);
                });
            }).AddTo(gameObject);
        }
        //閉じる用ボタンの設定
        else
        {
            // buttonType is not used here; only the close button is shown, and it runs
            // completeEvent.
            oneButtonObj.SetActive(true);

            closeButton.OnClickAsObservable().Subscribe(x =>
            {
                window.Close(() =>
                {
                    if (completeEvent != null)
                    {
                        completeEvent();
                    }
                    Destroy(gameObject);
                });
            }).AddTo(gameObject);
        }
    }

    #region -

    /// <summary>
    /// 文言の種類
    /// </summary>
    public enum FriendActionType
    {
        /// <summary>
        /// The values run from 0 to 6 in this order. SetButton uses them, minus one, as sprite
        /// indexes, so reordering would change which sprites are shown.
        /// </summary>
        None,
        Request,        //二重申請
        Greet,          //あいさつ
        Accept,         //承認
        Delete,         //friend削除
        Deny,           //拒否
        Deselect,       //申請解除
    }

    /// <summary>
    /// 確認用
    /// ポップアップ用キャラ名の特殊なフォントサイズ変更処理
    /// </summary>
    private string GetConfirmMessage(FriendActionType actionType)
    {
        // The resized name goes into the template as argument 0, so the name's size differs from
        // the rest of the message.
        string name = nameText.text;
        name = name.ChangeFontSize(fontSize);

        string message = string.Empty;

        // None, or any value without a case, leaves the message empty, so Format returns an empty
        // string.
        switch (actionType)
        {
            case FriendActionType.Request:
                message = TextManager.Get(TextType.Friend.RequestConfirm);
                break;
            case FriendActionType.Greet:
                message = TextManager.Get(TextType.Friend.GreetConfirm);
                break;
            case FriendActionType.Accept:
                message = TextManager.Get(TextType.Friend.ApprovalConfirm);
                break;
            case FriendActionType.Deny:
                message = TextManager.Get(TextType.Friend.ApprovalDenyConfirm);
                break;
            case FriendActionType.Deselect:
                message = TextManager.Get(TextType.Friend.RequestDeleteConfirm);
                break;
            case FriendActionType.Delete:
                message = TextManager.Get(TextType.Friend.FriendDeleteConfirm);
                break;
            default:
                break;
        }

        return string.Format(message, name);
    }

    /// <summary>
    /// 完了時用
    /// ポップアップ用キャラ名の特殊なフォントサイズ変更処理
    /// </summary>
    private string GetResultMessage(FriendActionType actionType)
    {
        // This uses the same mapping as the confirm messages, but with the completion templates.
        string name = nameText.text;
        name = name.ChangeFontSize(fontSize);

        string message = string.Empty;

        switch (actionType)
        {
            case FriendActionType.Request:
                message = TextManager.Get(TextType.Friend.RequestFinished);
                break;
            case FriendActionType.Greet:
                message = TextManager.Get(TextType.Friend.GreetFinished);
                break;
            case FriendActionType.Accept:
                message = TextManager.Get(TextType.Friend.ApprovalFinished);
                break;
            case FriendActionType.Deny:
                message = TextManager.Get(TextType.Friend.ApprovalDenyFinished);
                break;
            case FriendActionType.Deselect:
                message = TextManager.Get(TextType.Friend.RequestDeleteFinished);
                break;
            case FriendActionType.Delete:
                message = TextManager.Get(TextType.Friend.FriendDeleteFinished);
                break;
            default:
                break;
        }

        return string.Format(message, name);
    }

    #endregion
}
