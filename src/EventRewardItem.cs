/*
 * Displays one point-reward row with its icon, required points, item name and received mark. The
 * public InitSet either switches the row to an attention-text layout or copies the reward fields
 * and builds the icon. For cards it first builds cardData from the option JSON, because CreateIcon
 * and the detail popup both use it. Rewards not yet received get a click handler that opens a
 * detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;
using Icon;

public class EventRewardItem : MonoBehaviour
{
    [SerializeField]
    private GameObject rewardIconRes;
    [SerializeField]
    private IconBoard rewardIcon;
    [SerializeField]
    private Text needPoint;
    [SerializeField]
    private Text rewardItemName;
    [SerializeField]
    private GameObject receivedObject;
    [SerializeField]
    private IconDetailPopup detailPopPrefab;
    [SerializeField]
    private Button iconButton;
    [SerializeField]
    private Text attentionText;
    [SerializeField]
    private GameObject separator;

    private int needValue;
    private string itemName;
    private string itemId;
    private int itemType;
    private int itemCount;
    private CardOverAllData cardData;
    private bool isCard;

    private IconBoard iconBoard;

    /// <summary>
    /// 報酬情報をセット
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="isReceived">受け取り済みか</param>
    public void InitSet(NwDataLiveEventInfo.OutParameter.EventData.PointReward reward, bool isReceived, bool isAttentionList = false)
    {
        if (isAttentionList)
            InitAttentionList();
        else
            InitSet(reward.event_point, reward.item_name, reward.item_id, reward.item_type, reward.item_count, reward.option_json, isReceived);
    }

    /// <summary>
    /// 報酬情報をセット 
    /// </summary>
    private void InitSet(int needValue, string itemName, string itemId, int itemType, int itemCount, string optionJson, bool isReceived)
    {
        // GetHashCode on an enum returns its underlying value, so this compares itemType with the
        // Card type number.
        if (itemType == Icon.IconType.Card.GetHashCode())
        {
            CreateCardData(itemId, optionJson);
        }

        this.needValue = needValue;
        this.itemName = itemName;
        this.itemId = itemId;
        this.itemType = itemType;
        this.itemCount = itemCount;

        needPoint.text = string.Format(TextManager.Get(TextType.EventTop.RewardNeedPoint), this.needValue.ToString());
        rewardItemName.text = this.itemName;

        if (isReceived)
        {
            iconButton.interactable = false;
            receivedObject.SetActive(true);
        }
        else
        {
            iconButton.interactable = true;
            // An item id of "0" never opens the detail popup.
            bool isHideItem = itemId == "0";
            // && binds tighter than ||, so a click passes for any card, or for other items only
            // when icon data exists and IsShowBig is set; isCard is read at click time, after
            // CreateIcon has set it.
            iconButton.OnClickAsObservable().Where(_ => isHideItem == false && (isCard || iconBoard.IconData != null && iconBoard.IconData.IsShowBig)).Subscribe(x =>
            {
                // Each click makes a new popup, and its close callback destroys it.
                var popup = Instantiate(detailPopPrefab);
                popup.Init(itemType, itemId, delegate
                {
                    PopupWindowManager.OpenCustom(popup.gameObject, delegate
                    {
                        Destroy(popup.gameObject);
                    }, null, null, PopupWindow.ButtonSpriteType.Close);

                }, cardData);
            }).AddTo(gameObject);


        }

        // Runs for received and unreceived rows alike, after cardData is ready.
        CreateIcon();
    }

    /// <summary>
    /// アイコンの作成
    /// </summary>
    private void CreateIcon()
    {
        //アイコンの生成
        iconBoard = UnityEngine.Object.Instantiate(rewardIcon);
        // Passing false keeps the prefab's local layout under the parent.
        iconBoard.transform.SetParent(rewardIconRes.transform, false);

        //カードかどうかの判定
        isCard = itemType == Icon.IconType.Card.GetHashCode();
        if (!isCard)
        {//カードじゃないのでデータセット
            iconBoard.SetData(itemType, itemId, itemCount);
        }
        else
        {//カードデータセット
            iconBoard.SetCardData(cardData);
        }
    }

    /// <summary>
    /// カード情報作成
    /// </summary>
    /// <param name="cardId">カードID</param>
    /// <param name="optionJson">カードデータJson</param>
    private void CreateCardData(string cardId, string optionJson)
    {
        cardData = new CardOverAllData();
        // Without option JSON the card gets zero for its three extra values through the shorter
        // SetValueData overload.
        if (!string.IsNullOrEmpty(optionJson))
        {
            var overallData = JsonUtility.FromJson<Card.CardOption>(optionJson);
            cardData.SetValueData(cardId, overallData.rare, overallData.brand, overallData.evolution_type, overallData.compatibility);
        }
        else
        {
            cardData.SetValueData(cardId,0 ,0 ,0);
        }
    }

    /// <summary>
    /// 注意事項の項目表示時の設定
    /// </summary>
    private void InitAttentionList()
    {
        // Only attentionText stays visible, and no reward fields are read in this layout.
        rewardIconRes.gameObject.SetActive(false);
        needPoint.gameObject.SetActive(false);
        rewardItemName.gameObject.SetActive(false);
        separator.SetActive(false);
        attentionText.gameObject.SetActive(true);
    }
}
