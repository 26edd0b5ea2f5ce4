/*
 * One row of an event ranking list that shows rank, name, level, points or score and the player's
 * card icon, and can open that player's deck. Init stores the row data, sets titles and texts,
 * starts the icon load and subscribes the deck button. A press sends a deck request for the stored
 * user code. On success, the coroutine OpenUserDeck converts the response into four card slots,
 * starts their loads, waits for the loader and opens a deck popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using UniRx;
using UniRx.Triggers;

/// <summary>
/// イベントランキング閾値情報リストアイテム
/// </summary>
public class RankingList : MonoBehaviour
{

    /// <summary>デッキ情報表示ボタン</summary>
    [SerializeField]
    private Button deckButton;
    /// <summary>リスト背景</summary>
    [SerializeField]
    private Image listBaseImage;
    /// <summary>メダルリザルト背景オブジェクト</summary>
    [SerializeField]
    private GameObject rankTopImageObj;
    /// <summary>順位文言オブジェクト</summary>
    [SerializeField]
    private GameObject rankDefaultTextObj;
    /// <summary>メダルリザルト背景</summary>
    [SerializeField]
    private Image rankTopImage;
    /// <summary>メダルリザルト</summary>
    [SerializeField]
    private Sprite[] rankTopSprite;
    /// <summary>順位文言</summary>
    [SerializeField]
    private Text rankText;
    /// <summary>名前文言</summary>
    [SerializeField]
    private Text nameText;
    /// <summary>レベル文言</summary>
    [SerializeField]
    private Text levelText;
    /// <summary>獲得ポイント文言</summary>
    [SerializeField]
    private Text totlaPtText;


    /// <summary>推し別カードアイコン</summary>
    [SerializeField]
    private RawImage oshimenIcon;


    /// <summary>ポイント表示タイトル</summary>
    [SerializeField]
    private GameObject ptTitle;
    /// <summary>スコア表示タイトル</summary>
    [SerializeField]
    private GameObject scoreTitle;
    /// <summary>自分のリスト枠</summary>
    [SerializeField]
    private Sprite myListBase;

    /// <summary>デッキ情報</summary>
    [SerializeField]
    private RankingUserDeckPopup deckPopObj;

    /// <summary>デッキ情報 - アクセサリー</summary>
    CardOverAllData acceCardData;
    /// <summary>デッキ情報 - TOPS</summary>
    CardOverAllData topsCardData;
    /// <summary>デッキ情報 - BOTTOM</summary>
    CardOverAllData bottomsCardData;
    /// <summary>デッキ情報 - シューズ</summary>
    CardOverAllData shoesCardData;
    /// <summary>デッキ情報 - 生データ</summary>
    NwDataLiveEventRankingDeck.OutParameter nwDeckData = null;
    /// <summary>推し別カード - 生データ</summary>
    Texture2D charaTex = null;

    /// <summary>順位</summary>
    int ranking;
    /// <summary>ユーザーコード</summary>
    string userCode;
    /// <summary>ユーザー名</summary>
    string userName;
    /// <summary>レベル</summary>
    int userLevel;
    /// <summary>獲得ポイント or スコア</summary>
    int point;
    /// <summary>推しキャラID</summary>
    int charaId;
    /// <summary>イベントランキングフラグ</summary>
    bool isScoreRanking;

    Outline testOutline;

    /// <summary>自分のボーダー文言色</summary>
    string changeColor = "#ff042d";
    /// <summary>
    /// ランキング情報を設定する
    /// </summary>
    public void Init(
    int ranking,
        string code,
        string name,
        int level,
        int eventPoint,
        int oshimenId,
        string cardId,
        bool isMyAccount,
        bool isScoreRanking
        )
    {
        // Scale and position are reset after the caller has set the parent, so the row sits at its
        // parent's origin at unit scale.
        this.gameObject.transform.localScale = Vector3.one;
        this.gameObject.transform.localPosition = Vector3.zero;
        // 自分の情報の設定
        this.ranking = ranking;
        this.userCode = code;
        this.userName = name;
        this.userLevel = level;
        this.point = eventPoint;
        // charaId must be set before SetCharaIcon, which uses it to build the default icon path.
        this.charaId = oshimenId;
        this.isScoreRanking = isScoreRanking;

        // Only one of the two column titles is active: points for border lists, score for score
        // rankings.
        ptTitle.SetActive(!isScoreRanking);
        scoreTitle.SetActive(isScoreRanking);

        //順位設定
        SetRank();

        nameText.text = name;
        levelText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MyRoom.PlayerLevel), level);
        // The value is shown as a plain integer string without separators.
        totlaPtText.text = eventPoint.ToString();

        //カード画設定
        SetCharaIcon(cardId);

        // ChangeMyLayout must run after SetRank, because it checks whether the rank text object is
        // active.
        if (isMyAccount)
        {
            ChangeMyLayout();
        }

        // Every press sends a new deck request, and the popup opens only after that request
        // succeeds.
        deckButton.OnClickAsObservable().Subscribe(_ =>
        {
            // デッキ情報を確認
            this.ExecRankingUserDeckApi(() =>
                {
                    this.StartCoroutine(OpenUserDeck());
                });
        }).AddTo(gameObject);
    }
    /// <summary>
    /// 順位に応じて表示するものを変更する
    /// </summary>
    private void SetRank()
    {
        switch (ranking)
        {
            // Ranks 1 to 3 show a medal sprite chosen by rank minus one (rank 2 uses
            // rankTopSprite[1]), so the array needs at least three sprites; any other rank,
            // including zero or negative, shows the formatted rank text.
            case 1:
            case 2:
            case 3:
                rankDefaultTextObj.SetActive(false);
                rankTopImageObj.SetActive(true);
                rankTopImage.sprite = rankTopSprite[ranking - 1];
                break;
            default:
                rankDefaultTextObj.SetActive(true);
                rankTopImageObj.SetActive(false);
                rankText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.RankingListRank), ranking);
                break;
        }

    }

    /// <summary>
    /// 自分の情報のレイアウト変更
    /// </summary>
    private void ChangeMyLayout()
    {
        //背景
        listBaseImage.sprite = myListBase;
        // If changeColor does not parse, only the background sprite changes and the texts keep
        // their colors.
        Color color = new Color();

        // 色の変換に成功したら
        if (ColorUtility.TryParseHtmlString(changeColor, out color))
        {
            // 順位文言表示時
            if (rankDefaultTextObj.activeSelf)
            {
                // The rank text is recolored only for ranks other than 1 to 3, because those ranks
                // hide it and show the medal image instead.
                rankText.color = color;
                // Each recolored text gets a new Outline component with a white effect color.
                rankText.gameObject.AddComponent<Outline>().effectColor = new Color(1f, 1f, 1f);
            }
            nameText.color = color;
            nameText.gameObject.AddComponent<Outline>().effectColor = new Color(1f, 1f, 1f);
            levelText.color = color;
            levelText.gameObject.AddComponent<Outline>().effectColor = new Color(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// 走者カード情報を設定する
    /// </summary>
    /// <param name="cardId">カードID</param>
    private void SetCharaIcon(string cardId)
    {
        // アイコンの非表示
        oshimenIcon.enabled = false;

        // The icon stays hidden until a texture arrives; a null or empty card id loads the default
        // icon for charaId, and any other id asks CardDataManager for that card's home data.
        if (string.IsNullOrEmpty(cardId))
        {
            // 設定しているカードがない場合は、初期カードを表示する
            string path = string.Format(GameMaster.GetData<AssetName>().HomeDefaultIconFileFormat, charaId);
            LoaderManager.LoadData<Texture2D>(path, (assetName, asset) =>
            {
                if (asset != null)
                {
                    charaTex = asset;
                    oshimenIcon.texture = asset;
                    oshimenIcon.enabled = true;
                }
                else
                {
                    // A failed load opens an error popup whose close callback closes all popup
                    // windows.
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                    {
                        PopupWindowManager.CloseAll();
                    }, PopupWindow.SizeType.Small);
                }
            });
        }
        else
        {
            // 通常の走者カードを表示する
            SingletonClass<CardDataManager>.Instance.GetHomeData(cardId, (assetName, data) =>
            {
                if (data != null)
                {
                    // charaTex keeps the loaded texture so the deck popup can reuse it.
                    charaTex = data.HomeIconTexture;
                    oshimenIcon.texture = data.HomeIconTexture;
                    oshimenIcon.enabled = true;
                }
                else
                {
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                    {
                        PopupWindowManager.CloseAll();
                    }, PopupWindow.SizeType.Small);
                }
            });
        }
    }

    /// <summary>
    /// ユーザー詳細の表示
    /// </summary>
    private IEnumerator OpenUserDeck()
    {
        // 生データの変換と読み込み
        this.CreateDeckData();

        // The popup is created before LoadDeckData starts the card loads and is filled only after
        // loading has stopped.
        RankingUserDeckPopup deckView = Instantiate(deckPopObj);
        deckView.transform.localScale = Vector3.one;
        deckView.transform.localPosition = Vector3.zero;

        this.LoadDeckData();

        // 読み込み待ち
        while (LoaderManager.IsLoading)
        {
            // Waits one frame at a time while LoaderManager is still loading.
            yield return null;
        }
        // セットアップ
        deckView.Init(userName, userLevel, point, charaId, isScoreRanking, charaTex, acceCardData, topsCardData, bottomsCardData, shoesCardData);

        // The popup opens with an empty close callback.
        PopupWindowManager.OpenCustom(deckView.gameObject, () =>
        {
        });
    }

    /// <summary>
    /// ユーザーのデッキ情報を取得する
    /// </summary>
    /// <param name="completedEvent">成功時の処理</param>
    private void ExecRankingUserDeckApi(Action completedEvent)
    {
        // The request is keyed by this row's userCode; the success handler stores the response in
        // nwDeckData, which CreateDeckData reads.
        var api = new VELBEVEX.Network.NwCmdLiveEventRankingDeck(this.userCode);

        api.SucceededEvent = (data) =>
        {
            nwDeckData = data;
        };

        VELBEVEX.Network.NetworkManager.ExecCmd(api, (err) =>
        {
            if (err == null)
            {
                completedEvent();
            }
            else
            {
                // On error, completedEvent is not called, so no deck popup opens.
                VELBEVEX.Network.NwErrorProcess.Analyze(err, null);
            }
        });
    }

    /// <summary>
    /// デッキ情報の生データの変換
    /// </summary>
    private void CreateDeckData()
    {
        // New CardOverAllData objects are created on every call, so data from an earlier deck does
        // not carry over.
        this.acceCardData = new CardOverAllData();
        this.topsCardData = new CardOverAllData();
        this.bottomsCardData = new CardOverAllData();
        this.shoesCardData = new CardOverAllData();

        // カテゴリーは1-Accessory, 2-Tops, 3-TopsBottoms, 4-Bottoms, 5-Shoes　が存在する　

        // サーバーから帰ってくる配列をカテゴリー順に入れ替える
        NwDataLiveEventRankingDeck.OutParameter.DeckData.CardData[] checkSortCardList = new NwDataLiveEventRankingDeck.OutParameter.DeckData.CardData[5];
        // Each card goes to index category minus one (category 4, Bottoms, goes to index 3);
        // categories must lie in 1 to 5, a later card with the same category overwrites an earlier
        // one, and missing categories stay null.
        var list = nwDeckData.deck_data.card_data_list;
        for (int i = 0; i < list.Length; i++)
        {
            checkSortCardList[list[i].category.GetHashCode() - 1] = list[i];
        }

        // アクセサリー
        acceCardData.SetValueData(checkSortCardList[CategoryType.Accessory.GetHashCode() - 1]);

        //トップス  レスポンス上、下どちらか片方がnullになる、nullでないほうを取得する
        var Top = checkSortCardList[CategoryType.Tops.GetHashCode() - 1] == null ? checkSortCardList[CategoryType.TopsBottoms.GetHashCode() - 1] : checkSortCardList[CategoryType.Tops.GetHashCode() - 1];

        // When Tops is absent, the TopsBottoms card is used; if the resulting card is a
        // TopsBottoms one, the bottoms slot stays empty because that card covers both.
        topsCardData.SetValueData(Top);
        if (topsCardData.Values.Category != CategoryType.TopsBottoms.GetHashCode())
        {
            // ボトムス
            bottomsCardData.SetValueData(checkSortCardList[CategoryType.Bottoms.GetHashCode() - 1]);
        }

        // シューズ
        shoesCardData.SetValueData(checkSortCardList[CategoryType.Shoes.GetHashCode() - 1]);
    }

    /// <summary>
    /// デッキ情報の生データの読み込み
    /// </summary>
    private void LoadDeckData()
    {
        // These calls only start the loads; OpenUserDeck then waits until LoaderManager is no
        // longer loading.
        SingletonClass<CardDataManager>.Instance.LoadBaseData(acceCardData);
        SingletonClass<CardDataManager>.Instance.LoadBaseData(topsCardData);
        // Bottoms are loaded under the same condition CreateDeckData used to fill them.
        if (topsCardData.Values.Category != CategoryType.TopsBottoms.GetHashCode())
        {
            SingletonClass<CardDataManager>.Instance.LoadBaseData(bottomsCardData);
        }
        SingletonClass<CardDataManager>.Instance.LoadBaseData(shoesCardData);
    }
}
