/*
 * Turns the integer status returned by the friend request and approval APIs into either a success
 * callback or a small closable popup with the matching localized message. Each status is cast
 * straight onto one of the two enums, whose members count up from Succeed = 1. On success no popup
 * opens. Approval errors also pass the popup a refresh callback that says whether the entry should
 * be removed.
 */
using VELBEVEX;
using System;
using UnityEngine;

/// <summary>
/// フレンドポップアップ
/// </summary>
public class FriendPopup
{
    /// <summary>
    /// リクエストエラー用
    /// </summary>
    public enum RequestStatusCode
    {
        /// <summary>
        /// Members count up from 1: RequestCountMax is 2 and so on through IsMe at 10; the status
        /// is cast directly onto these values, so their order matters.
        /// </summary>
        Succeed = 1,
        RequestCountMax,
        RequestUserFriendsMax,
        MyFriendsMax,
        TargetApprovalMax,
        AlreadyFriend,
        UserNone,
        AlreadyRequest,
        WaitApproval,
        IsMe
    }

    /// <summary>
    /// 承認エラー用
    /// </summary>
    public enum ApprovalStatusCode
    {
        /// <summary>
        /// Members count 1 to 5, so equal numbers differ from RequestStatusCode: status 3 is
        /// MyFriendsMax here but RequestUserFriendsMax there.
        /// </summary>
        Succeed = 1,
        RequestUserFriendsMax,
        MyFriendsMax,
        AlreadyFriend,
        UserNone
    }

    /// <summary>
    /// リクエストAPIのステータスでポップアップ表示を行う
    /// </summary>
    public static void PopupRequestStatus(int status, string userName, Action succeed = null)
    {
        string errorMessage = string.Empty;
        // Cases about the other user format userName into their message. A status with no matching
        // case leaves errorMessage empty, and the popup below still opens with it.
        switch ((RequestStatusCode)status)
        {
            case RequestStatusCode.Succeed:
                // Success returns early, so no popup appears, and succeed, when given, is the only
                // effect.
                if (succeed != null)
                {
                    succeed();
                }
                return; // リクエスト成功
            case RequestStatusCode.RequestCountMax:
                errorMessage = TextManager.Get(TextType.FriendException.RequestMax);
                break;
            case RequestStatusCode.RequestUserFriendsMax:
                errorMessage = string.Format(TextManager.Get(TextType.FriendException.RequestUserFriendsMax), userName);
                break;
            case RequestStatusCode.MyFriendsMax:
                errorMessage = TextManager.Get(TextType.FriendException.FriendMax);
                break;
            case RequestStatusCode.TargetApprovalMax:
                errorMessage = string.Format(TextManager.Get(TextType.FriendException.TargetApprovalMax), userName);
                break;
            case RequestStatusCode.AlreadyFriend:
                errorMessage = TextManager.Get(TextType.FriendException.AlreadyFriend);
                break;
            case RequestStatusCode.UserNone:
                errorMessage = TextManager.Get(TextType.FriendException.SearchCodeNone);
                break;
            case RequestStatusCode.AlreadyRequest:
                errorMessage = TextManager.Get(TextType.FriendException.AlreadyRequested); // 申請済み
                break;
            case RequestStatusCode.WaitApproval:
                errorMessage = string.Format(TextManager.Get(TextType.FriendException.AlreadyApproval), userName); // 承認待ち
                break;
            case RequestStatusCode.IsMe:
                errorMessage = TextManager.Get(TextType.FriendException.SearchIDMine);
                break;
        }
        PopupWindowManager.Open(errorMessage, null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
    }

    /// <summary>
    /// Same flow as PopupRequestStatus but for approval results, plus an optional refresh callback
    /// that receives whether the entry should be removed from the list.
    /// </summary>
    public static void PopupApprovalStatus(int status, string userName, Action succeed = null, Action<bool> refresh = null)
    {
        string errorMessage = string.Empty;
        // 関数実行で抜き取る場合
        // 最新のリストが表示されないのを防ぐ為にremoveリストに入れる
        bool removeFlag = false;
        switch ((ApprovalStatusCode)status)
        {
            case ApprovalStatusCode.Succeed:
                if (succeed != null)
                {
                    succeed();
                }
                return; // 承認成功
            case ApprovalStatusCode.RequestUserFriendsMax:
                errorMessage = string.Format(TextManager.Get(TextType.FriendException.RequestUserFriendsMax), userName);
                break;
            case ApprovalStatusCode.MyFriendsMax:
                errorMessage = TextManager.Get(TextType.FriendException.FriendMax);
                break;
            case ApprovalStatusCode.AlreadyFriend:
                errorMessage = TextManager.Get(TextType.FriendException.AlreadyFriend);
                break;
            case ApprovalStatusCode.UserNone:
                errorMessage = string.Format(TextManager.Get(TextType.FriendException.AlreadyNoApproval), userName); // 既に承認なし(リクエストキャンセル)
                // Only this case sets the flag, because the request no longer exists to be
                // approved.
                removeFlag = true;
                break;
        }
        // The lambda reads removeFlag after the switch has set it, so refresh receives true only
        // for UserNone and false for every other error; a null refresh is ignored.
        PopupWindowManager.Open(errorMessage, () => { if (refresh != null) refresh(removeFlag); }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
    }
}
