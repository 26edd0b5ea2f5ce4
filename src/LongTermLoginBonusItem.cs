/*
 * A single reward cell in the long-term login bonus boards. Init builds the reward icon, picks the
 * base and day sprites by rarity for cards, places the count board and draws the day number.
 * SetStatus changes only the objects tied to the requested state and leaves the rest as they were.
 * PlayGetAnime blinks the cell, enters Getting, holds for a moment and then calls the supplied
 * callback so the owner can continue.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Icon;
using Card;

public class LongTermLoginBonusItem : MonoBehaviour
{
    [SerializeField]
    private Transform IconRoot = null;
    [SerializeField]
    private IconBoard iconBoard = null;

    [SerializeField]
    private Image bonusBaseImg = null;
    /// <summary>
    /// Indexed by the card's rarity id minus one, like dayBaseSprs and cardRaritySprites.
    /// </summary>
    [SerializeField]
    private Sprite[] bonusBaseSprs = null;

    [SerializeField]
    private GameObject cardEffectObj = null;

    [SerializeField]
    private Image cardRarityImage = null;
    [SerializeField]
    private Sprite[] cardRaritySprites = null;

    [SerializeField]
    private Image dayBaseImg = null;
    [SerializeField]
    private Sprite[] dayBaseSprs = null;
    [SerializeField]
    private NumberSpriteController daySprCtrl = null;

    [SerializeField]
    private GameObject currentFrame = null;

    [System.NonSerialized]
    private float waitChangeStateTime = 0.2f;

    [SerializeField]
    private Animator getAnime = null;
    /// <summary>
    /// Pause after the get animation so the result stays on screen before endEvent runs.
    /// </summary>
    private float waitShowGetAfterTime = 1.5f;
    [SerializeField]
    private GameObject getImage = null;

    /// <summary>
    /// Count board positions by count type; the point and sheet types share one position.
    /// </summary>
    private readonly Vector3 countNumberPos = new Vector3(28, -29, 0);
    private readonly Vector3 countPtPos = new Vector3(39.3f, -38f, 0);
    private readonly Vector3 countSheetPos = new Vector3(39.3f, -38f, 0);

    public void Init(int bonusId, int itemType, string itemId, int itemCount, int cardRarity)
    {
        var iconObj = Instantiate(iconBoard);
        iconObj.transform.SetParent(IconRoot);
        iconObj.transform.localPosition = Vector3.zero;
        iconObj.transform.localScale = Vector3.one;

        //数量を優先する
        iconObj.SetData(itemType, itemId, itemCount);
        // Taken from the icon after SetData; for cards it is overridden below.
        CountType countType = iconObj.IconData.CountType;

        //カードの場合はレアリティ、数量ボードは非表示
        dayBaseImg.gameObject.SetActive(true);
        if (itemType == (int)Icon.IconType.Card)
        {
            // The rarity id becomes a zero-based index into three sprite arrays, so each array
            // needs an entry for every rarity id the data can carry.
            var rarity = CardDataManager.Instance.GetRarityId((Rarity)cardRarity) - 1;
            bonusBaseImg.sprite = bonusBaseSprs[rarity];
            dayBaseImg.sprite = dayBaseSprs[rarity];

            // Index 0, that is rarity id 1, shows no rarity badge.
            if (rarity != 0)
            {
                cardRarityImage.sprite = cardRaritySprites[rarity];
                cardRarityImage.gameObject.SetActive(true);
            }

            //数量が入ってた場合は数量
            countType = CountType.Number;
            // Cards always get a numeric count board with itemCount.
            iconObj.ShowCountBoard(countType, itemCount);
        }
        // A count type not handled in GetCountPos gets Vector3.zero.
        iconObj.SetPositionCountBoard(countType, GetCountPos(countType));

        // The day number shown is the bonus_id itself.
        daySprCtrl.SetSprite(bonusId, false);
    }

    private Vector3 GetCountPos(CountType type)
    {
        var pos = Vector3.zero;
        switch (type)
        {
            case CountType.Number:
                {
                    pos = countNumberPos;
                    break;
                }
            case CountType.Point:
                {
                    pos = countPtPos;
                    break;
                }
            case CountType.Sheet:
                {
                    pos = countSheetPos;
                    break;
                }
        }
        return pos;
    }

    public void PlayGetAnime(System.Action endEvent)
    {
        StartCoroutine(GetAnime(endEvent));
    }

    /// <summary>
    /// 4 × (0.2 s + 0.2 s) = 1.6 s of blinking, then Getting, then a 1.5 s hold before endEvent.
    /// </summary>
    private IEnumerator GetAnime(System.Action endEvent)
    {
        this.SetStatus(LoginBonusItem.State.NotGet);
        for (int i = 0; i < 4; i++)
        {
            this.SetStatus(LoginBonusItem.State.Current);
            yield return new WaitForSeconds(waitChangeStateTime);
            this.SetStatus(LoginBonusItem.State.NotGet);
            yield return new WaitForSeconds(waitChangeStateTime);
        }
        this.SetStatus(LoginBonusItem.State.Getting);

        while (1f < getAnime.GetCurrentAnimatorStateInfo(0).normalizedTime)
        {
            yield return null;
        }

        //チラ見せ
        yield return new WaitForSeconds(waitShowGetAfterTime);

        endEvent();
    }

    //状態を設定
    public void SetStatus(LoginBonusItem.State status)
    {
        // Each state touches only its own objects: Current shows the frame without hiding the get
        // image, and NotGet hides both the frame and the get image.
        switch (status)
        {
            case LoginBonusItem.State.NotGet:
                this.getImage.SetActive(false);
                this.currentFrame.gameObject.SetActive(false);
                break;
            case LoginBonusItem.State.Geted:
                // A received card no longer shows the card effect.
                this.cardEffectObj.SetActive(false);
                this.getImage.SetActive(true);
                break;
            case LoginBonusItem.State.Current:
                this.currentFrame.gameObject.SetActive(true);
                break;
            case LoginBonusItem.State.Getting:
                this.getAnime.gameObject.SetActive(true);
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_loginbonus_01);
                break;
        }
    }


    /// <summary>
    /// Lets callers turn the card effect on or off independently of the state.
    /// </summary>
    public void DisplayCardEffect(bool isShow)
    {
        this.cardEffectObj.SetActive(isShow);
    }
}
