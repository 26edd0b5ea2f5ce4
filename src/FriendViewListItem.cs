/*
 * One friend row with icon, name, level, and greeting, visit and remove buttons. Greeting and
 * removal call the server; on error, NwErrorProcess.Analyze gets a callback that calls
 * refresh(false), and closing a removal's result popup calls refresh(true), which the owning list
 * uses to refetch a page. Visit places the row's user code and icon in FriendRoomController
 * statics, sets Friend.isRemainSetting and switches menus.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FriendViewListItem : MonoBehaviour
{
    [SerializeField]
    private RawImage iconImage;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Button greetingButton;
    [SerializeField]
    private Button visitButton;
    [SerializeField]
    private Button removeButton;
    [SerializeField]
    private FriendCommonPopup commonPop;
    [SerializeField]
    private FriendGreetingComplete greetingCompPop;
    [SerializeField]
    private Balloon.OnceBalloon onceBalloon;
    [SerializeField]
    private Balloon.BalloonData balloonData;

    private string userCode;
    private string userName;
    private int userLevel;
    private Action<bool> refresh;
    private Texture2D charaTex;

    //////////////////////////////////////////////////////////////

    public void Init(int index, string code, string name, int level, Texture2D tex, Action<bool> refreshEvent)
    {
        this.userCode = code;
        this.userName = name;
        this.userLevel = level;
        this.refresh = refreshEvent;
        this.charaTex = tex;

        SetIconTexture();
        this.nameText.text = this.userName;
        this.levelText.text = string.Format(TextManager.Get(TextType.Card.LevelFormat), userLevel);

        this.greetingButton.OnClickAsObservable().Subscribe(_ => OnGreeting()).AddTo(gameObject);
        this.visitButton.OnClickAsObservable().Subscribe(_ =>
        {
            // Marks the friend screens to be restored when the player comes back from the room.
            Friend.isRemainSetting = true;
            Friend.RemainScrollValue();
            FriendRoomController.UserCode = userCode;
            FriendRoomController.IconTex = this.charaTex;
            SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.FriendRoom);
        })
        .AddTo(gameObject);
        this.removeButton.OnClickAsObservable().Subscribe(_ => OnRemove()).AddTo(gameObject);
    }

    public void SetGreetingInteractable(bool isActive)
    {
        this.greetingButton.interactable = isActive;
    }

    private void SetIconTexture()
    {
        // The icon stays hidden when no texture was loaded for this friend.
        this.iconImage.enabled = false;

        if(this.charaTex != null)
        {
            this.iconImage.texture = this.charaTex;
            this.iconImage.enabled = true;
        }
    }

    private void OnGreeting()
    {
        // RemainGreetNum comes from the last list response and is not decremented here; at 0 or
        // below, only the limit popup opens.
        if(FriendViewController.RemainGreetNum > 0)
        {
            Greeting();
        }
        else
        {
            string errMsg = string.Format(TextManager.Get(TextType.FriendException.LimitGreetCount));
            PopupWindowManager.Open(errMsg, () => { }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
        }
    }

    private void Greeting()
    {
        var beforeFp = SingletonClass<GameData>.Instance.UserData.FanClubPoint;

        NwCmdFriendGreeting greetApi = new NwCmdFriendGreeting(userCode);

        // Updates the player's data and GreetingFp before the completion callback, so the balloon
        // shows the points from this greeting.
        greetApi.SucceededEvent = data =>
        {
            SingletonClass<GameData>.Instance.UserData.Set(data.user_data);
            FriendViewController.GreetingFp = data.get_fan_club_point;
        };

        NetworkManager.ExecCmd(greetApi, (err) =>
        {
            if (err == null)
            {
                GreetingComplete(beforeFp);
            }
            else
            {
                NwErrorProcess.Analyze(err, () =>
                {
                    this.refresh(false);
                });
            }
        });
    }

    private void GreetingComplete(int beforeFp)
    {
        // Parented with worldPositionStays false so the balloon keeps its prefab layout relative
        // to the greeting button.
        Balloon.OnceBalloon ob = Instantiate(this.onceBalloon);
        ob.transform.SetParent(this.greetingButton.transform, false);

        // Instantiate makes a copy, so setting ShowText leaves the serialized balloonData
        // unchanged. Example: GreetingFp 10 shows "FP +10".
        Balloon.BalloonData data = Instantiate(this.balloonData);
        data.ShowText = string.Format("FP +{0}", FriendViewController.GreetingFp);
        ob.Set(data);
        ob.Show();

        // Disabled after success so the same friend cannot be greeted again from this row.
        SetGreetingInteractable(false);
    }

    /// <summary>
    /// Shows a delete confirmation; Remove runs only from the confirm button.
    /// </summary>
    private void OnRemove()
    {
        FriendCommonPopup obj = Instantiate(this.commonPop);
        obj.InitConfirm(this.charaTex, this.userName, this.userLevel, 0, FriendCommonPopup.FriendActionType.Delete);
        var customPopup = PopupWindowManager.OpenCustom(obj.gameObject, null, null, null, PopupWindow.ButtonSpriteType.Close);
        obj.SetButton(customPopup, true, FriendCommonPopup.FriendActionType.Delete, () => { Remove(); }, null);
    }

    private void Remove()
    {
        NwCmdFriendDelete cmd = new NwCmdFriendDelete(userCode);

        // The delete response carries nothing this item uses.
        cmd.SucceededEvent = data =>
        {

        };

        NetworkManager.ExecCmd(cmd, (err) => 
        {
            if (err == null)
            {
                RemoveComplete();
            }
            else
            {
                NwErrorProcess.Analyze(err, () =>
                {
                    this.refresh(false);
                });
            }
        });
    }

    private void RemoveComplete()
    {
        FriendCommonPopup obj = Instantiate(this.commonPop);
        obj.InitResult(this.charaTex, this.userName, this.userLevel, FriendCommonPopup.FriendActionType.Delete);
        var customPopup = PopupWindowManager.OpenCustom(obj.gameObject, null, null, null, PopupWindow.ButtonSpriteType.Close);
        // refresh(true) tells the list that this row's friend is gone, so it counts one item fewer
        // when choosing the page to reload.
        obj.SetButton(customPopup, false, FriendCommonPopup.FriendActionType.Request, () => { this.refresh(true); }, null);
    }
}
