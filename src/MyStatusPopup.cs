/*
 * Fills a profile popup with the player's nickname, level, IDs, comment and per-difficulty clear
 * counts, and opens child popups to edit the name and the comment. Start wires the copy button.
 * Init must be called with the profile response to fill the texts, build the count lists and wire
 * the two edit buttons. Edits made in the child popups come back through callbacks that rewrite
 * nickName and messageText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;

public class MyStatusPopup : MonoBehaviour
{

    [SerializeField] Text nickName;
    [SerializeField] Text userLevel;
    [SerializeField] Text userId;
    [SerializeField] Text userCode;
    [SerializeField] Text[] clearTextList;
    [SerializeField] Text[] fullComboTextList;
    [SerializeField] Button copyIdButton;

    [SerializeField] Text messageText;
    [SerializeField] Button messageChangeButton;
    [SerializeField] Button nameChangeButton;

    [SerializeField] NameChange nameChangePop;
    [SerializeField] MessageChange messageChangePop;

    /// <summary>
    /// Each Init call appends three counts in the order easy, normal, hard, and SetCountData maps
    /// index i of a list onto element i of the matching Text array.
    /// </summary>
    List<int> sRankClearCountList = new List<int>();
    List<int> fullComboCountList = new List<int>();

    void Start()
    {
        // クリック系の登録

        copyIdButton.OnClickAsObservable()
        .Subscribe(_ =>
        {
            OnCopyBoard();
        })
        .AddTo(this.gameObject);
    }

    public void Init(NwDataMyroomProfile.OutParameter data)
    {
        nickName.text = GameData.Instance.UserData.NickName;
        // The level number is inserted into a localized template from TextManager.
        userLevel.text = string.Format(TextManager.Get(TextType.MyRoom.PlayerLevel), GameData.Instance.UserData.Level.ToString());
        userId.text = VELBEVEX.Network.NetworkSetting.Instance.Auth.UserId;

        userCode.text = GameData.Instance.UserData.UserCode;

        messageText.text = data.user_comment;
        // 楽曲のクリア回数を格納

        CreateCountList(data);
        // Must follow CreateCountList, because SetCountData only writes as many Texts as the lists
        // hold.
        SetCountData();

        // 名称変更ボタンを押した際にポップを開く

        nameChangeButton.OnClickAsObservable()
        .Subscribe(x => 
        {
            // A fresh editor instance is created on each click, and its success callback writes
            // the confirmed name back into nickName.
            NameChange changePop = Instantiate(nameChangePop);

            // ポップアップ枠を作る
            var window = PopupWindowManager.OpenCustom(changePop.gameObject, null, null, null, PopupWindow.ButtonSpriteType.Close);
            changePop.Init(window, (changedName) =>
            {
                nickName.text = changedName;
            });

        })
        .AddTo(this.gameObject);

        messageChangeButton.OnClickAsObservable()
       .Subscribe(x => 
        { 
            MessageChange changePop = Instantiate(messageChangePop);
            var window = PopupWindowManager.OpenCustom(changePop.gameObject, null, null, null, PopupWindow.ButtonSpriteType.Close);
            // The current comment is passed in so the editor starts from it, and the callback
            // replaces messageText with the changed text.
            changePop.Init(window, messageText.text, (changedMessage) => {
                messageText.text = changedMessage;
            });

        })
        .AddTo(this.gameObject);
    }

    // 楽曲のS評価クリアした数を渡す
    void CreateCountList(NwDataMyroomProfile.OutParameter data)
    {
        sRankClearCountList.Add(data.s_rank_clear_data.easy_count);
        sRankClearCountList.Add(data.s_rank_clear_data.normal_count);
        sRankClearCountList.Add(data.s_rank_clear_data.hard_count);

        fullComboCountList.Add(data.full_combo_data.easy_count);
        fullComboCountList.Add(data.full_combo_data.normal_count);
        fullComboCountList.Add(data.full_combo_data.hard_count);
    }


    void SetCountData()
    {
        for(int i = 0; i < sRankClearCountList.Count; ++i)
        {
            // Both Text arrays need at least as many elements as the lists. For example, counts
            // easy 5, normal 2 and hard 0 give the three Texts 5, 2 and 0, in that order, through
            // the MusicCount template.
            clearTextList[i].text = string.Format(TextManager.Get(TextType.MyRoom.MusicCount), sRankClearCountList[i].ToString());
        }
        for(int i = 0; i < fullComboCountList.Count; ++i)
        {
            fullComboTextList[i].text = string.Format(TextManager.Get(TextType.MyRoom.MusicCount), fullComboCountList[i].ToString());
        }
    }

    void OnCopyBoard()
    {
        // クリップボードにユーザーコードをコピー
        PluginManager.SetClipBoard(userCode.text);

        PopupWindowManager.Open(TextManager.Get(TextType.MyRoom.CopyCode));
    }
}
