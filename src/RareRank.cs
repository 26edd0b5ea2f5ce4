/*
 * Shows a rarity as a row of star images plus an optional label. The first rarity stars get the
 * rare sprite, and the label text is looked up in TextManager by rarity tier.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

public class RareRank : MonoBehaviour
{
    [SerializeField] Image[] stars;
    [SerializeField] Text rarityText;
    [SerializeField] Sprite rareStar;
    
    /// <summary>
    /// Stars at index rarity and above are left as they were, so a rarity of 2 changes stars[0] and
    /// stars[1] only; the label text is set even when it is hidden.
    /// </summary>
    public void SetRarityStars(int rarity, bool showRareText)
    {
        for (int i = 0; i < rarity; i++)
        {
            stars[i].sprite = rareStar;
        }

        rarityText.text = GetRarityText(rarity);
        
        rarityText.gameObject.SetActive(showRareText);

    }

    string GetRarityText(int rarity)
    {
        // Values other than Bronze, Silver and Gold keep this Bronze default.
        TextType.Rarity rarityDatail = TextType.Rarity.Bronze;
        switch ((MyroomDataManager.GoodsRarity)rarity)
        {
            case MyroomDataManager.GoodsRarity.Bronze:
                rarityDatail = TextType.Rarity.Bronze;
                break;
            case MyroomDataManager.GoodsRarity.Silver:
                rarityDatail = TextType.Rarity.Silver;
                break;
            case MyroomDataManager.GoodsRarity.Gold:
                rarityDatail = TextType.Rarity.Gold;
                break;
        }
        return TextManager.Get(rarityDatail);
    }
}
