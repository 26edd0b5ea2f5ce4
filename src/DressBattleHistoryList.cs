/*
 * Fills one history row from a server entry with the battle number, the result rank sprite, both
 * players' names and scores, and both character icons. Icons load asynchronously through
 * GetCharaIcon, either from a default asset chosen by character id or from the card's home data.
 * Each icon is shown only when its own texture arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX.Network;

public class DressBattleHistoryList : MonoBehaviour
{
    [SerializeField]
    private NumberSpriteController battleCountSprCtrl;
    [SerializeField]
    private Sprite[] resultRankSprites;
    [SerializeField]
    private Image resultRankImage;
    [SerializeField]
    private Text myNameText;
    [SerializeField]
    private RawImage myCharaIcon;
    [SerializeField]
    private Text myScore;
    [SerializeField]
    private Text opNameText;
    [SerializeField]
    private RawImage opCharaIcon;
    [SerializeField]
    private Text opScore;

    /// <summary>
    /// Kept so SetCharaIcon can read the opponent's icon card id and character id.
    /// </summary>
    private NwDataDressBattleHistory.OutParameter.History histData;

    public void SetData(int index, NwDataDressBattleHistory.OutParameter.History history)
    {
        this.histData = history;

        // The index is zero-based, so the first row shows 1.
        this.battleCountSprCtrl.SetSprite(index + 1, false, false);
        // Ranks are one-based but the sprite array is zero-based, so rank 1 uses element 0. A rank
        // of 0, or one above the array length, throws.
        this.resultRankImage.sprite = this.resultRankSprites[history.battle_result_rank - 1];

        //名前入れ替え
        this.myNameText.text = SingletonClass<GameData>.Instance.UserData.NickName;
        // The player's own name comes from local user data, not from the history entry.
        this.opNameText.text = history.opponent_data.name;
        //スコア
        this.myScore.text = history.my_score.ToString();
        this.opScore.text = history.opponent_data.score.ToString();
        //キャラアイコン生成用
        SetCharaIcon();
    }

    /// <summary>
    /// Both icons are hidden first and stay hidden until their own load finishes, so no prefab
    /// texture shows meanwhile. Each icon is then enabled on its own.
    /// </summary>
    private void SetCharaIcon()
    {
        //まずOFF
        this.myCharaIcon.enabled = false;
        this.opCharaIcon.enabled = false;

        //プレイヤーのカードID, CharaID
        string playerCardId = SingletonClass<GameData>.Instance.UserData.ShowHomeCardId;
        int playerCharaId = (int)SingletonClass<GameData>.Instance.UserData.OshimenType;

        //キャラアイコン生成
        this.GetCharaIcon(playerCardId, playerCharaId, (tex) =>
        {
            this.myCharaIcon.texture = tex;
            this.myCharaIcon.enabled = true;
        });
        //相手のキャラアイコン生成
        this.GetCharaIcon(histData.opponent_data.icon_card_id, histData.opponent_data.chara_id, (tex) =>
        {
            this.opCharaIcon.texture = tex;
            this.opCharaIcon.enabled = true;
        });
    }

    /// <summary>
    /// A null or empty card id loads the default icon named by formatting HomeDefaultIconFileFormat
    /// with charaId. Any other id takes the icon from the card's home data. On failure an error
    /// popup is shown, and closing it closes all popups. successedEvent is then never called, so
    /// the icon stays hidden.
    /// </summary>
    private void GetCharaIcon(string cardId, int charaId, Action<Texture> successedEvent)
    {
        //カードごと表紙画像が違う場合があるから、共通画像なら直接アセット読み込み
        if (string.IsNullOrEmpty(cardId))
        {
            string iconAssetName = string.Format(GameMaster.GetData<AssetName>().HomeDefaultIconFileFormat, charaId);
            LoaderManager.LoadData<Texture2D>(iconAssetName, (assetName, asset) =>
            {
                if (asset != null)
                {
                    successedEvent(asset);
                }
                else
                {
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                    {
                        PopupWindowManager.CloseAll();
                    });
                }
            });
        }
        else
        {
            //個別画像の場合はHomeData読み込み
            SingletonClass<CardDataManager>.Instance.GetHomeData(cardId, (assetName, data) =>
            {
                if (data != null)
                {
                    successedEvent(data.HomeIconTexture);
                }
                else
                {
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                    {
                        PopupWindowManager.CloseAll();
                    });
                }
            });
        }
    }
}
