/*
 * Fills the detail popup for one goods entry and forwards its button taps. The two Init overloads
 * accept either a goods-list entry or a room entry and pass the same fields to SetData. SetData
 * sets the texts, image and rarity, builds the character names and picks which button group and
 * button image to show. SetButtonEvent connects OK to the caller's first action, while cancel and
 * close both run the second.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;
using GameUnit;
using UniRx;

public class GoodsInfoPopup : MonoBehaviour
{
    [SerializeField]
    private Text goodsName;
    [SerializeField]
    private RawImage goodsImage;
    [SerializeField]
    private RareRank rarityRank;
    [SerializeField]
    private Text apCount;
    [SerializeField]
    private Text possessionCount;
    [SerializeField]
    private Text correspondIdleName;
    [SerializeField]
    private Text seriesName;
    [SerializeField]
    private Text attentionText;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button voiceButton;
    [SerializeField]
    private GameObject twoButtonParent;
    [SerializeField]
    private GameObject oneButtonParent;
    [SerializeField]
    private GameObject selectButtonImg;
    [SerializeField]
    private GameObject changeButtonImg;

    /// <summary>
    /// Shown in the AP field when ap is 0.
    /// </summary>
    private const string noApText = "なし";
    private bool isOriginal;

    public void Init(Texture2D tex, NwDataMyroom.OutParameter.RoomInfo.Goods data, bool isOriginal, bool isChangeButton)
    {
        this.SetData(
          tex,
          data.goods_name,
          data.series_name,
          data.rare,
          data.oshimen_ids,
          data.ap,
          data.possession_count,
          isOriginal,
          isChangeButton);
    }

    public void Init(Texture2D tex, NwDataMyroomGoodsList.OutParameter.Goods data, bool isOriginal, bool isChangeButton)
    {
        this.SetData(
          tex,
          data.goods_name,
          data.series_name,
          data.rare,
          data.oshimen_ids,
          data.ap,
          data.possession_count,
          isOriginal,
          isChangeButton);
    }

    private void SetData(
      Texture2D tex,
      string goods_name,
      string series_name,
      int rare,
      string oshimen_ids,
      int ap,
      int possession_count,
      bool original,
      bool isChangeButton)
    {
        this.goodsName.text = goods_name;
        this.seriesName.text = series_name;
        this.goodsImage.texture = tex;
        this.goodsImage.enabled = true;
        this.rarityRank.SetRarityStars(rare, false);
        // The ids come from CSVExtentions.ToIntArray. A leading 0 hides attentionText and also
        // makes GetCharaName return "-".
        int[] oshimenIds = CSVExtentions.ToIntArray(oshimen_ids, 0);
        if (oshimenIds[0] == 0)
        {
            attentionText.gameObject.SetActive(false);
        }
        // The default is written first, so an ap of 0 keeps noApText.
        this.apCount.text = noApText;
        if (ap != 0)
        {
            this.apCount.text = string.Format(TextManager.Get(TextType.MyRoom.GoodsAddApFormat), ap);
        }
        this.possessionCount.text = possession_count.ToString();
        this.correspondIdleName.text = GetCharaName(oshimenIds);
        isOriginal = original;
        // Exactly one of the two button images is active, chosen by isChangeButton.
        selectButtonImg.SetActive(isChangeButton);
        changeButtonImg.SetActive(!isChangeButton);
        ChangeShowButton(original);
    }

    /// <summary>
    /// Joins character nicknames with "、" between entries, and any 0 id discards what has been
    /// built and returns "-". For example, ids [3, 5] give the two nicknames joined by "、", while
    /// [3, 0] and [0] both give "-".
    /// </summary>
    private string GetCharaName(int[] ids)
    {
        string result = string.Empty;
        for (int i = 0; i < ids.Length; i++)
        {
            if (ids[i] == 0)
            {
                result = "-";
                break;
            }
            result += SingletonClass<GameData>.Instance.GetCharacterInfo((GameUnit.Name)ids[i]).Nickname;
            if (ids.Length != 1 && i < ids.Length - 1) result += "、";
        }
        return result;
    }

    /// <summary>
    /// Original goods get the one-button group and all other goods the two-button group, and the
    /// other group is always hidden.
    /// </summary>
    private void ChangeShowButton(bool original)
    {
        if (!original)
        {
            this.twoButtonParent.SetActive(true);
            this.oneButtonParent.SetActive(false);
        }
        else
        {
            this.twoButtonParent.SetActive(false);
            this.oneButtonParent.SetActive(true);
        }
    }

    /// <summary>
    /// Each call adds a new set of subscriptions tied to this object, so calling it twice would run
    /// the actions twice per tap.
    /// </summary>
    public void SetButtonEvent(System.Action okEvent, System.Action cancelEvent)
    {
        LHDebug.Log("isOriginal :" + isOriginal);
        this.okButton.OnClickAsObservable().
          Subscribe(_ =>
          {
              okEvent();
          }).AddTo(this.gameObject);

        this.cancelButton.OnClickAsObservable().
          Subscribe(_ =>
          {
              cancelEvent();
          }).AddTo(this.gameObject);

        this.closeButton.OnClickAsObservable().
          Subscribe(_ =>
          {
              cancelEvent();
          }).AddTo(this.gameObject);
    }
}
