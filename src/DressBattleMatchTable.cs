/*
 * Shows the player and opponent names and character icons for a dress battle match, then closes
 * itself once a set time has passed. Create fills both names and starts the icon loads. Start runs
 * a per-frame timer that closes the popup and has the card popup window destroy it. Each icon
 * stays hidden until its texture arrives, either from the card's home data or from a default icon
 * for the character.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class DressBattleMatchTable : BasePopUpController
{
    [SerializeField]
    private RawImage myCharaIcon;

    [SerializeField]
    private Text myNameText;

    [SerializeField]
    private RawImage opCharaIcon;

    [SerializeField]
    private Text opNameText;

    /// <summary>
    /// Seconds the popup stays open; the timer must strictly exceed this value.
    /// </summary>
    [SerializeField]
    private float closeTime = 2f;

    private float time;
    private NwDataDressBattle.OutParameter.UnitInfo.UserData myData;
    private NwDataDressBattle.OutParameter.UnitInfo.UserData opData;

    void Start()
    {
        // The subscription is bound to this game object, so the timer stops ticking once the
        // object is destroyed.
        this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                this.time += Time.deltaTime;
                if (this.time > this.closeTime)
                {
                    this.Close();
                    SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
                }
            })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Create(NwDataDressBattle.OutParameter data)
    {
        // Entry 0 is treated as the player's side and entry 1 as the opponent's, so the list needs
        // at least two entries.
        this.myData = data.unit_info_list[0].user_data;
        this.opData = data.unit_info_list[1].user_data;
        this.myNameText.text = this.myData.user_name;
        this.opNameText.text = this.opData.user_name;

        this.SetCharaIcon();
    }

    private void SetCharaIcon()
    {
        // Both icons stay hidden until their loads succeed, so no blank or leftover texture is
        // shown.
        this.myCharaIcon.enabled = false;
        this.opCharaIcon.enabled = false;

        // The player's icon comes from local game data, not from the battle response.
        var homeCardId = SingletonClass<GameData>.Instance.UserData.ShowHomeCardId;
        var oshiId = (int)SingletonClass<GameData>.Instance.UserData.OshimenType;
        this.GetCharaIcon(homeCardId, oshiId, tex =>
        {
            this.myCharaIcon.texture = tex;
            this.myCharaIcon.enabled = true;
        });

        var opCardId = this.opData.icon_card_id;
        var opOshiId = this.opData.oshimen_id;
        this.GetCharaIcon(opCardId, opOshiId, tex =>
        {
            this.opCharaIcon.texture = tex;
            this.opCharaIcon.enabled = true;
        });
    }

    private void GetCharaIcon(string cardId, int charaId, Action<Texture> successedEvent)
    {
        // With a null or empty card id, the default icon name is built by formatting the character
        // id into the asset name format.
        if (string.IsNullOrEmpty(cardId))
        {
            var name = string.Format(GameMaster.GetData<AssetName>().HomeDefaultIconFileFormat, charaId);
            LoaderManager.LoadData<Texture2D>(name, (assetName, asset) =>
            {
                if (asset != null)
                {
                    successedEvent.Invoke(asset);
                }
                else
                {
                    // On a failed load the callback never runs, so that icon stays hidden behind
                    // an error popup whose action closes every popup.
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () => { PopupWindowManager.CloseAll(); }, PopupWindow.SizeType.Small);
                }
            });
        }
        else
        {
            SingletonClass<CardDataManager>.Instance.GetHomeData(cardId, (assetName, data) =>
            {
                if (data != null)
                {
                    successedEvent.Invoke(data.HomeIconTexture);
                }
                else
                {
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () => { PopupWindowManager.CloseAll(); }, PopupWindow.SizeType.Small);
                }
            });
        }
    }
}
