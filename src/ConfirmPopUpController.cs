using System;
using VELBEVEX;
using VELBEVEX.Network;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using Card;

public class ConfirmPopUpController : BasePopUpController
{
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button noButton;
    [SerializeField]
    private Text mainText;

    private Action succeededEvent;

    private int cardDassId = -1;
    private int cardCount = -1;

    // Use this for initialization
    void Start()
    {
        // The popup destroys itself on close, so each instance is used once.
        OnClosed = () => Destroy(gameObject);

        noButton.OnClickAsObservable()
            .Take(1)
            .Subscribe(_ => Close())
            .AddTo(gameObject);

        yesButton.OnClickAsObservable()
            .Take(1)
            .Subscribe(_ => GetCardExe())
            .AddTo(gameObject);
    }

    /// <summary>
    /// 数値のクリア
    /// </summary>
    void OnEnable()
    {
        // Resets to -1 when enabled, so Set must be called after enabling or the draw is sent with
        // -1 values.
        cardDassId = -1;
        cardCount = -1;
    }

    /// <summary>
    /// 購入確認メニュー設定
    /// </summary>
    public void Set(int cardDassId, int cardCount, int ticket, Action succeededEvent)
    {
        //最後に購入したカードの情報を削除
        SingletonClass<CardDataManager>.Instance.GetCardList.Clear();

        // Stored for GetCardExe, which sends these values when Yes is pressed.
        this.cardDassId = cardDassId;
        this.cardCount = cardCount;

        string purchaseConfirmInfo = TextManager.Get(VELBEVEX.TextType.CardDass.PurchaseConfirmInfo);
        mainText.text = string.Format(purchaseConfirmInfo, ticket, cardCount);

        this.succeededEvent = succeededEvent;
    }

    /// <summary>
    /// ガチャ実行
    /// </summary>
    private void GetCardExe()
    {
        // A new command is created on every call, including the retry after an error.
        var cmd = new NwCmdGachaPlay(cardDassId, cardCount);
        var isStartLoading = false;

        // Runs before the error callback; isStartLoading tells the update watcher that card
        // downloads have been queued.
        cmd.SucceededEvent = (data) =>
        {
            SingletonClass<GameData>.Instance.UserData.Set(data.user_data);
            foreach (var rec in data.get_card_list)
            {
                //カード情報追加
                SingletonClass<CardDataManager>.Instance.AddValueData(rec);
                // Builds the list that CardDassGetPopUpController counts to show its summary.
                SingletonClass<CardDataManager>.Instance.GetCardList.Add(SingletonClass<CardDataManager>.Instance.GetCardData(rec.card_id));

                //取得カード情報のファイルパスが入っていない場合はファイルパスを入れ込む
                if (SingletonClass<CardDataManager>.Instance.GetCardData(rec.card_id).Resource.IsEmpty(CardDataType.CardA) ||
                    SingletonClass<CardDataManager>.Instance.GetCardData(rec.card_id).Resource.IsEmpty(CardDataType.CardB))
                {
                    // Loads base data and sprites when either card image path is empty.
                    SingletonClass<CardDataManager>.Instance.LoadBaseData(rec.card_id);
                    SingletonClass<CardDataManager>.Instance.LoadNormalSprites(rec.card_id);
                }

                //カードロード
                if (rec.rare != Card.Rarity.Normal.GetHashCode())
                {
                    // Only non-normal rarities download extra card data.
                    SingletonClass<CardDataManager>.Instance.DownLoadCpkData(rec.card_id);
                }
            }
            isStartLoading = true;
        };

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                // Waits until the results are applied and every loader is idle, then runs the
                // callback once and closes.
                this.UpdateAsObservable()
                    .Where(unit => isStartLoading && !LoaderManager.IsLoading)
                    .First()
                    .Subscribe(unit =>
                    {
                        if (succeededEvent != null)
                        {
                            succeededEvent();
                        }

                        Close();
                    })
                    .AddTo(gameObject);
            }
            else
            {
                // On error, the draw is tried again only while the user holds at least 5 tickets;
                // otherwise the popup closes.
                NwErrorProcess.Analyze(error, () => 
                {
                    //購入可能な場合はもう一度、購入アプローチ
                    if(SingletonClass<GameData>.Instance.UserData.CarddassTicket >= 5)
                    {
                        GetCardExe();
                    }
                    else
                    {
                        //購入できない場合は強制的に終了
                        Close();
                    }
                });
            }
        });
    }
}
