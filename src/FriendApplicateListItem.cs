/*
 * Shows one row for a friend request the player has sent. Init copies the user's code, name, level
 * and icon into fields, fills the labels, and subscribes the release and visit buttons. Releasing
 * takes two popups built from commonPop. Confirming sends a cancel request; on success a result
 * popup follows, and closing it calls refresh(true). On a network error, refresh(false) is given
 * to the error handler. Visiting stores the scroll state and hands the user code and icon to
 * FriendRoomController before the menu changes.
 */
using System;
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class FriendApplicateListItem : MonoBehaviour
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
    //申請リリースボタン
    [SerializeField]
    private Button releaseButton;
    //訪問ボタン
    [SerializeField]
    private Button visitButton;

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
        // These fields outlive Init, because the button callbacks, popups and cancel request all
        // read them later.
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


        //釣書きのリリースボタンが押された
        releaseButton.OnClickAsObservable().Subscribe(_ => OnRelease()).AddTo(gameObject);

        //訪問ボタンが押された
        visitButton.OnClickAsObservable().Subscribe(_ =>
       {
           // Flags the friend screen to keep its scroll position and records it before leaving.
           // The visited user's code and icon go to FriendRoomController through static members.
           Friend.isRemainSetting = true;
           Friend.RemainScrollValue();
           FriendRoomController.UserCode = userCode;
           FriendRoomController.IconTex = charaTex;
           //フレンドルームへ飛ぶ
           Menu.Instance.ChangeMenu(MenuType.FriendRoom);
       }).AddTo(gameObject);
    }

    /// <summary>
    /// アイコン画像の作成
    /// </summary>
    private void SetIconTexture()
    {
        // The image is hidden first, so a null texture shows nothing. It is enabled again only
        // when a texture was given.
        iconImage.enabled = false;
        if (charaTex != null)
        {
            iconImage.texture = charaTex;
            iconImage.enabled = true;
        }
    }

    /// <summary>
    /// 釣書きのリリース
    /// ポップアップを開く
    /// </summary>
    private void OnRelease()
    {
        // Each popup is a new copy of the commonPop prefab. SetButton destroys it once its window
        // has closed.
        var popParent = Instantiate(commonPop);

        // addFp is 0 because the extra greeting text is shown only for Greet, not Deselect.
        popParent.InitConfirm(charaTex, userName, userLevel, 0, FriendCommonPopup.FriendActionType.Deselect);
        
        var window = PopupWindowManager.OpenCustom(popParent.gameObject);
        // true shows the decide/cancel pair with Deselect button sprites. Decide calls Release
        // from the window's close callback; cancel only closes, because cancelEvent is null.
        popParent.SetButton(window, true, FriendCommonPopup.FriendActionType.Deselect,
            completeEvent: () =>    //ポップアップの両開き演出開始時に発火
            {
                Release();
            },
            cancelEvent: null);
    }

    /// <summary>
    ///  ポップアップの演出再生中に通信
    /// 解除完了のポップアップを呼びだす
    /// </summary>
    private void Release()
    {
        VELBEVEX.Network.NwCmdFriendCancelRequest cmd = new VELBEVEX.Network.NwCmdFriendCancelRequest(userCode);
        // The success handler is empty. The outcome is judged only by whether ExecCmd reports an
        // error.
        cmd.SucceededEvent = (e) => { };

        VELBEVEX.Network.NetworkManager.ExecCmd(cmd, (err) =>
        {
            if (err == null)
            {
                ReleaseComplete();
            }
            else
            {
                VELBEVEX.Network.NwErrorProcess.Analyze(err, () =>
                {
                    // refresh(false) reloads without counting this row as removed. It is passed to
                    // NwErrorProcess.Analyze as its callback.
                    refresh(false);
                });
            }
        });
    }

    /// <summary>
    /// 完了のポップアップ
    /// </summary>
    private void ReleaseComplete()
    {
        var popParent = Instantiate(commonPop);

        popParent.InitResult(charaTex, userName, userLevel, FriendCommonPopup.FriendActionType.Deselect);

        var window = PopupWindowManager.OpenCustom(popParent.gameObject);
        // false gives a single close button. Closing calls refresh(true), so the list reloads with
        // this row counted as removed.
        popParent.SetButton(window, false, FriendCommonPopup.FriendActionType.Deselect,
            completeEvent: () => //ポップアップの両開き演出開始時に発火
            {
                refresh(true);
            },
            cancelEvent: null);
    }
}
