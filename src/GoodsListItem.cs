/*
 * Draws one grid cell for a goods entry: its thumbnail, a rarity image, a possession-count badge
 * capped by the maximum for the list type, and the original mark. A tap is forwarded to the
 * caller's action. Init reads the cap from BasicData before Initialize shows the badge, because
 * ShowPossessionCount compares the count against it.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GoodsListItem : MonoBehaviour
{
    [SerializeField]
    private RawImage image;
    [SerializeField]
    private Button button;
    [SerializeField]
    private GameObject originalMark;
    [SerializeField]
    private Image possessionCountImage;
    [SerializeField]
    private Sprite[] possessionCountSprites;
    [SerializeField]
    private GameObject[] rareImages;

    private float width;
    private float height;
    private int maxPossessionCount;

    public void Init(bool original, Texture2D list_tex, NwDataMyroomGoodsList.OutParameter.Goods data, System.Action buttonTapEvent)
    {
        this.SetMaxRide();
        Initialize(list_tex, data.possession_count, data.rare, original, buttonTapEvent);
    }

    /// <summary>
    /// For any list type other than Poster, Badge or Doll, the cap stays 0, so every count above 1
    /// takes the last sprite.
    /// </summary>
    private void SetMaxRide()
    {
        switch (SingletonClass<MyroomDataManager>.Instance.ListType)
        {
            case Icon.IconType.Poster:
                this.maxPossessionCount = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxPosterRide;
                break;
            case Icon.IconType.Badge:
                this.maxPossessionCount = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxBadgeRide;
                break;
            case Icon.IconType.Doll:
                this.maxPossessionCount = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxDollRide;
                break;
        }
    }

    private void Initialize(Texture2D tex, int possession_count, int rarity, bool original, System.Action buttonEvent)
    {
        image.texture = tex;
        image.enabled = true;
        image.gameObject.SetActive(true);
        this.ShowPossessionCount(possession_count);
        this.ShowRarityImage(rarity);
        this.button.OnClickAsObservable().Subscribe(_ =>
        {
            buttonEvent();
        }).AddTo(this.gameObject);
        originalMark.SetActive(original);
    }

    private void ShowRarityImage(int rarity)
    {
        if (rarity == 0) return;

        // rarity is one-based into rareImages, so rarity 1 activates element 0, and 0 activates
        // nothing.
        this.rareImages[rarity - 1].SetActive(true);
    }

    private void ShowPossessionCount(int possession_count)
    {
        // Counts of 0 or 1 show no badge. Below the cap, sprites are indexed from a count of 2.
        // With a cap of 5, a count of 3 uses sprite 1, and a count of 5 or more uses the last
        // sprite.
        if (possession_count <= 1) return;

        this.possessionCountImage.gameObject.SetActive(true);
        if (possession_count < this.maxPossessionCount)
        {
            this.possessionCountImage.sprite = possessionCountSprites[possession_count - 2];
        }
        else if (possession_count >= this.maxPossessionCount)
        {
            this.possessionCountImage.sprite = possessionCountSprites[possessionCountSprites.Length - 1];
        }
    }
}
