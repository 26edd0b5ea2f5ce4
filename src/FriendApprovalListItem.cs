/*
 * Shows one row for a friend request the player has received, with accept, reject and visit
 * buttons. Accept and reject share one confirm-popup path that differs only in FriendActionType.
 * Confirming sends NwCmdFriendApproval with the isAccept flag. The returned status code goes to
 * FriendPopup.PopupApprovalStatus, whose callbacks open a result popup or, when remove is true,
 * call refresh(true). Network errors lead to refresh(false). Visiting works as in the sent-request
 * row.
 */
using System;
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class FriendApprovalListItem : MonoBehaviour
{
    #region -

    //切り抜いた画像
    [SerializeField]
    private RawImage iconImage;
    //名前
    [SerializeField]
    private Text nameText;
    //等級
    [SerializeField]
    private Text levelText;
    //承認ボタン
    [SerializeField]
    private Button acceptButton;
    //訪問ボタン
    [SerializeField]
    private Button visitButton;
    //拒否ボタン
    [SerializeField]
    private Button blockButton;

    //ポップアップ
    [SerializeField]
    private FriendCommonPopup commonPop;

    //ユーザーコード
    private string userCode;
    //ユーザー名
    private string userName;
    //ユーザーレベル
    private int userLevel;
    //更新イベント
    private Action<bool> refresh;
    #endregion

    //キャラクターのテクスチャ
    private Texture2D charaTex;

    /// <summary>
    /// 初期設定
    /// </summary>
    public void Init(int index, string code, string name, int level, Texture2D tex, Action<bool> refreshEvent)
    {
        // Stored for the popups and the approval command, which run after Init returns.
        userCode = code;
        userName = name;
        userLevel = level;

        refresh = refreshEvent;
        charaTex = tex;

        SetIconTexture();

        //名前をセット
        nameText.text = userName;

        //レベルをセット
        levelText.text = string.Format(TextManager.Get(TextType.Card.LevelFormat), userLevel);

        //承認ボタンが押された
        acceptButton.OnClickAsObservable().Subscribe(_ => OnAccept()).AddTo(gameObject);

        //訪問ボタンが押された
        visitButton.OnClickAsObservable().Subscribe(_ =>
        {
            // Keeps the friend list's scroll position and hands the visited user to
            // FriendRoomController before the menu changes.
            Friend.isRemainSetting = true;
            Friend.RemainScrollValue();
            FriendRoomController.UserCode = userCode;
            FriendRoomController.IconTex = charaTex;
            //フレンドルームへ飛ぶ
            Menu.Instance.ChangeMenu(MenuType.FriendRoom);
        }).AddTo(gameObject);

        //申請拒否ボタンが押された
        blockButton.OnClickAsObservable().Subscribe(_ => OnBlock()).AddTo(gameObject);
    }

    /// <summary>
    /// アイコン画像の作成
    /// </summary>
    private void SetIconTexture()
    {
        // Hidden unless a texture exists, so a row without an icon shows no image.
        iconImage.enabled = false;
        if (charaTex != null)
        {
            iconImage.texture = charaTex;
            iconImage.enabled = true;
        }
    }

    /// <summary>
    /// 承認ボタンが押された
    /// </summary>
    private void OnAccept()
    {
        OpenConfirmPop(true);
    }

    /// <summary>
    /// 拒否ボタンが押された
    /// </summary>
    private void OnBlock()
    {
        OpenConfirmPop(false);
    }

    /// <summary>
    /// 確認処理の開始
    /// </summary>
    private void OpenConfirmPop(bool isAccept)
    {
        // The action type picks the confirm text and the decide button sprites, whose arrays are
        // indexed by the enum value.
        var actionType = isAccept ? FriendCommonPopup.FriendActionType.Accept : FriendCommonPopup.FriendActionType.Deny;

        var popParent = Instantiate(commonPop);

        popParent.InitConfirm(charaTex, userName, userLevel, 0, actionType);

        var window = PopupWindowManager.OpenCustom(popParent.gameObject);
        // true shows decide and cancel. Decide runs ApprovalApi in the window's close callback;
        // cancel just closes.
        popParent.SetButton(window, true, actionType,
            completeEvent: () =>    //ポップアップの両開き演出開始時に発火
            {
                ApprovalApi(isAccept);
            },
            cancelEvent: null);
    }

    /// <summary>
    /// 承認、拒否のAPI
    /// </summary>
    private void ApprovalApi(bool isAccept)
    {
        var cmd = new VELBEVEX.Network.NwCmdFriendApproval(userCode, isAccept);
        // The success handler is empty. The status code is read from cmd.Data.OutParam once
        // ExecCmd reports no error.
        cmd.SucceededEvent = data =>
        {

        };

        VELBEVEX.Network.NetworkManager.ExecCmd(cmd, (err) =>
        {
            if (err == null)
            {
                // PopupApprovalStatus receives the status code, which it uses to choose between
                // the completion callback and the remove callback.
                var statusCode = cmd.Data.OutParam.status_code;

                //エラーチェックポップアップの表示
                FriendPopup.PopupApprovalStatus(statusCode, userName, () =>
                {

                    //承認であれば友達数を増やす,拒否であれば増やさない
                    var actionType = isAccept ?
                    FriendCommonPopup.FriendActionType.Accept : FriendCommonPopup.FriendActionType.Deny;

                    //ポップアップを開く
                    OpenCompletePop(actionType);
                }, (remove) =>
                {
                    //リストを更新する,削除の動作も含める
                    if (remove)
                    {
                        // The list is refreshed here only when remove is true; otherwise nothing
                        // reloads.
                        refresh(true);
                    }
                });
            }
            else
            {
                // On a network error the list reloads without counting this row as removed.
                VELBEVEX.Network.NwErrorProcess.Analyze(err, () =>
                {
                    refresh(false);
                });
            }
        });
    }

    /// <summary>
    /// 処理完了時呼び出し
    /// </summary>
    private void OpenCompletePop(FriendCommonPopup.FriendActionType actionType)
    {
        var popParent = Instantiate(commonPop);

        popParent.InitResult(charaTex, userName, userLevel, actionType);

        var window = PopupWindowManager.OpenCustom(popParent.gameObject);
        // With isSelectButton false, SetButton ignores buttonType, so Request here changes
        // nothing. The text comes from actionType in InitResult.
        popParent.SetButton(window, false, FriendCommonPopup.FriendActionType.Request,
            completeEvent: () => //ポップアップの両開き演出開始時に発火
            {
                // Closing the result popup reloads the list with this row counted as removed.
                refresh(true);
            },
            cancelEvent: null);
    }
}
