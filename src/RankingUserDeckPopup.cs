/*
 * Fills the popup for one ranked player: name, level, a points-or-score line and the character
 * texture, then hands the four deck cards to RankingUserDeckInfoController. isScoreRanking picks
 * both which header image is shown and which text format totalPt goes into.
 */
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RankingUserDeckPopup : MonoBehaviour
{
    [SerializeField]
    private RankingUserDeckInfoController deckInfo;

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text levelText;

    [SerializeField]
    private Text totalPtText;

    [SerializeField]
    private RawImage charaIcon;

    [SerializeField]
    private Image ptImage;

    [SerializeField]
    private Image scoreImage;

    public void Init(string name, int level, int totalPt, int oshimenId, bool isScoreRanking, Texture2D charaTex,
        CardOverAllData accessoryData, CardOverAllData topsData, CardOverAllData bottomsData, CardOverAllData shoesData)
    {
        this.ptImage.gameObject.SetActive(!isScoreRanking);
        this.scoreImage.gameObject.SetActive(isScoreRanking);

        this.nameText.text = name;
        this.levelText.text = string.Format(TextManager.Get(VELBEVEX.TextType.MyRoom.PlayerLevel), level);
        // In score rankings totalPt is shown as a best score; otherwise it is shown as total event
        // points.
        this.totalPtText.text = isScoreRanking ? string.Format(TextManager.Get(VELBEVEX.TextType.EventRanking.BestScore), totalPt) : string.Format(TextManager.Get(VELBEVEX.TextType.EventRanking.TotalEventPoint), totalPt); 
        this.charaIcon.texture = charaTex;

        this.deckInfo.Init(accessoryData, topsData, bottomsData, shoesData);
    }
}
