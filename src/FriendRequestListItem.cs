/*
 * One row of the friend list. Init stores the user's code, name, level and icon, shows them and
 * wires two buttons. The request button opens a confirm popup whose action sends the friend
 * request; if the status is Succeed, a result popup follows, and its action disables the button
 * and marks the user as requested in FriendRecommendController's saved list. The transit button
 * flags the friend list for restoring and switches to the friend room menu for this user.
 */
using VELBEVEX;
using VELBEVEX.Network;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using MsgPack;

/// <summary>
/// 申請者一覧用アイテムクラス
/// </summary>
public class FriendRequestListItem : MonoBehaviour
{
    /// <summary>
    /// アイコン画像
    /// </summary>
    [SerializeField]
    private RawImage iconImage;

    /// <summary>
    /// ユーザー名
    /// </summary>
    [SerializeField]
    private Text nameText;

    /// <summary>
    /// プレイヤーレベル
    /// </summary>
    [SerializeField]
    private Text levelText;

    /// <summary>
    /// 申請ボタン
    /// </summary>
    [SerializeField]
    private Button requestButton;

    /// <summary>
    /// 遷移ボタン
    /// </summary>
    [SerializeField]
    private Button transitButton;

    /// <summary>
    /// フレンド共通ポップアップのプレハブ
    /// </summary>
    [SerializeField]
    private FriendCommonPopup commonPopupPrefs;

    /// <summary>
    /// ユーザーコード
    /// </summary>
    private string userCode = string.Empty;

    /// <summary>
    /// ユーザーの名前
    /// </summary>
    private string userName = string.Empty;

    /// <summary>
    /// ユーザーのレベル
    /// </summary>
    private int userLevel = default(int);

    /// <summary>
    /// ユーザーのカードのテクスチャ
    /// </summary>
    private Texture2D charaTex;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="code">ユーザーコード</param>
    /// <param name="name">ユーザーの名前</param>
    /// <param name="level">ユーザーのレベル</param>
    /// <param name="tex">ユーザーのカードのテクスチャ</param>
    public void Init(string code, string name, int level, Texture2D tex)
    {
        // セット
        userCode = code;
        userName = name;
        userLevel = level;
        charaTex = tex;

        // 名前
        nameText.text = userName;
        // レベル
        levelText.text = string.Format(TextManager.Get(TextType.Card.LevelFormat), userLevel);

        // 画像設定
        SetIconTexture();

        // 押下処理
        requestButton.OnClickAsObservable().Subscribe(_ =>
        {
            // フレンド確認用共通ポップアップを開く
            FriendCommonPopup commonPopupObj = Instantiate(commonPopupPrefs);
            commonPopupObj.InitConfirm(charaTex, userName, userLevel, 0, FriendCommonPopup.FriendActionType.Request);
            PopupWindow commonPopup = PopupWindowManager.OpenCustom(commonPopupObj.gameObject, null, null, null, PopupWindow.ButtonSpriteType.Close);
            // The request is sent only from this confirm action, not when the request button
            // itself is pressed.
            commonPopupObj.SetButton(commonPopup, true, FriendCommonPopup.FriendActionType.Request, () => { OnFriendRequestExe(); });
        }).AddTo(gameObject);

        // 部屋遷移ボタン押下
        transitButton.OnClickAsObservable().Subscribe(_ =>
        {
            // 他フレンドに遷移するのでフレンドリスト情報を残しておく
            Friend.isRemainSetting = true;
            // With isRemainSetting set, FriendRecommendController later rebuilds from its saved
            // list instead of calling the API again.
            Friend.RemainScrollValue();

            // 部屋遷移専用のFriendRoomControllerを用意
            FriendRoomController.UserCode = userCode;
            // These static fields hand the target user and icon to the room menu, so they must be
            // set before ChangeMenu.
            FriendRoomController.IconTex = charaTex;
            SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.FriendRoom);
        }).AddTo(gameObject);
    }

    /// <summary>
    /// 申請ボタン押下可能フラグを設定する
    /// </summary>
    /// <param name="interactable">押下可否</param>
    public void SetRequestButtonInteractable(bool interactable)
    {
        requestButton.interactable = interactable;
    }

    /// <summary>
    /// 表示iconの画像のセットアップ
    /// </summary>
    private void SetIconTexture()
    {
        // Hidden first, so a null texture leaves no icon shown.
        iconImage.enabled = false;
        if (charaTex != null)
        {
            iconImage.texture = charaTex;
            iconImage.enabled = true;
        }
    }

    /// <summary>
    /// フレンドのリクエスト実行
    /// </summary>
    private void OnFriendRequestExe()
    {
        var cmd = new NwCmdFriendRequest(userCode);

        NetworkManager.ExecCmd(cmd, err =>
        {
            if (err == null)
            {
                // status_code is read only when the call had no network error;
                // FriendPopup.RequestStatusCode gives its meaning.
                int statusCode = cmd.Data.OutParam.status_code;
                FriendPopup.PopupRequestStatus(statusCode, userName, () => // リクエスト成功行動
                {
                    // フレンド確認用共通ポップアップを開く
                    FriendCommonPopup commonPopupObj = Instantiate(commonPopupPrefs);
                    commonPopupObj.InitResult(charaTex, userName, userLevel, FriendCommonPopup.FriendActionType.Request);
                    PopupWindow commonPopup = PopupWindowManager.OpenCustom(commonPopupObj.gameObject, null, null, null, PopupWindow.ButtonSpriteType.Close);
                    commonPopupObj.SetButton(commonPopup, false, FriendCommonPopup.FriendActionType.Request, () =>
                    {
                        // Runs from the result popup's button, so the row and the saved list
                        // change only after a successful request.
                        SetRequestButtonInteractable(false);
                        FriendRecommendController.ChangeRequest(userCode, true); // 検索画面を離れる際のリストの整合性をとる
                    });
                });

            }
            else
            {
                // Network failures go to NwErrorProcess.Analyze and show no status popup.
                NwErrorProcess.Analyze(err);
            }
        });
    }
}
