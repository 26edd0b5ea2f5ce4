/*
 * Draws one card as a tappable icon from a CardOverAllData: thumbnail, level and appeal-point
 * numbers, a pile-count badge, a back stamp, an animated outline for rare cards, and two style
 * icons in the dress deck editor. SetCardData is the entry point. It stores the data, subscribes
 * the tap handler, sets the stamp, and then lays out the icon in either collection-list mode or
 * normal mode depending on the current menu. Show, GrayShow and the tap handler read the stored
 * data afterwards. A tap passes a manager-wide check and an optional caller veto, plays a decision
 * sound, and asks CardDataManager to open a detail popup whose kind depends on the menu.
 */
using System;
using UniLinq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using CRI.Adx2;

/// <summary>
/// When iconButton is not assigned in the inspector, SetCardData falls back to GetComponent, and
/// this attribute guarantees that a Button is there to find.
/// </summary>
[RequireComponent(typeof(Button))]
public class CardIconController : MonoBehaviour
{
    private const string animationState = "Card_MaskAnim_A";
    private const string se_decision = "se_decision_01";

    /// <summary>
    /// Lets the owner of the icon refuse a tap. Returning false for the given card ID and pile
    /// index stops the detail popup from opening.
    /// </summary>
    public delegate bool CheckOpen(string cardId, int pileIndex);

    /// <summary>
    /// Set only by SetCardData with non-null data. Show, GrayShow and the tap handler dereference
    /// it without a null check.
    /// </summary>
    private CardOverAllData cardData;

    [SerializeField]
    private NumberSpriteController apealPointObject;

    [SerializeField]
    private NumberSpriteController levelNum;

    [SerializeField]
    private Button iconButton;

    [SerializeField]
    private Image boardImage;

    [SerializeField]
    private RawImage iconImage;

    [SerializeField]
    private Material uiChroma;

    [SerializeField]
    private Material grayScale;

    [SerializeField]
    private Text cardId;

    [SerializeField]
    private Image pileCountImage;
    [SerializeField]
    private Sprite[] pileSprites;

    [SerializeField]
    private Sprite[] limitBreakLevelSprites;
    [SerializeField]
    private Sprite[] limitBreakNumSprites;

    [SerializeField]
    private Image stampImage;

    [SerializeField]
    private GameObject styleBorad;

    [SerializeField]
    private Image style1Image;

    [SerializeField]
    private Image style2Image;

    private Animator outlineAnimation;

    private CheckOpen checkOpenDetail;

    private IDisposable clickSubscription;

    /// <summary>
    /// Returns an empty string, not null, when no data or no Values object has been set.
    /// </summary>
    public string CardId
    {
        get
        {
            return null != cardData && null != cardData.Values
                ? cardData.Values.CardId : string.Empty;
        }
    }

    /// <summary>
    /// Returns 0 unless both cardData and its DetailData are present.
    /// </summary>
    public int PileIndex
    {
        get
        {
            return null != cardData && null != cardData.DetailData
                ? cardData.PileIndex : 0;
        }
    }

    public int CodeId
    {
        get
        {
            return null != cardData && null != cardData.DetailData
                ? cardData.DetailData.CodeId : 0;
        }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the condition reads as "DressDeckEdit now, or
    /// CardTable reached from DressDeckEdit". Either case opens the dress detail popup.
    /// </summary>
    private Card.MenuPopUp PopUpType
    {
        get
        {
            if (MenuType.DressDeckEdit == Menu.CurMenuType ||
                MenuType.CardTable == Menu.CurMenuType && MenuType.DressDeckEdit == Menu.PrevSelectMenu)
                return Card.MenuPopUp.DressDetail;
            else
                return Card.MenuPopUp.Detail;
        }
    }

    public Vector2 IconSize
    {
        get
        {
            return iconImage.GetComponent<RectTransform>().sizeDelta;
        }
    }

    public CheckOpen CheckOpenDetail
    {
        get
        {
            return checkOpenDetail;
        }
        set
        {
            checkOpenDetail = value;
        }
    }

    /// <summary>
    /// Destroys the child objects this icon drives and clears its texture and sprite references.
    /// The outline exists only after a rare card was set, so it is checked for null first.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(apealPointObject.gameObject);

        boardImage.sprite = null;
        Destroy(boardImage.gameObject);
        iconImage.texture = null;
        Destroy(iconImage.gameObject);
        pileCountImage.sprite = null;
        Destroy(pileCountImage.gameObject);
        for (int i = 0; i < pileSprites.Length; ++i)
            pileSprites[i] = null;
        if (null != outlineAnimation)
            Destroy(outlineAnimation.gameObject);
    }


    /// <summary>
    /// The pile badge follows PileCount &gt; 1 whenever data is set, whatever isActive is. In the
    /// dress deck editor the style board is forced on and the appeal point forced off after
    /// isActive is applied.
    /// </summary>
    public void AllShow(bool isActive)
    {
        if (cardData != null)
        {
            PileShow(cardData.Values.PileCount > 1);
        }
        
        apealPointObject.gameObject.SetActive(isActive);
        iconImage.gameObject.SetActive(isActive);
        boardImage.gameObject.SetActive(isActive);
    
        if (Menu.CurMenuType == MenuType.DressDeckEdit 
            || Menu.SelectMenu == MenuType.DressDeckEdit)
        {
            styleBorad.gameObject.SetActive(true);
            apealPointObject.gameObject.SetActive(false);
        }
    }
    
    public void ShowSetting(bool isShowThumbnail = true, bool isShowBackBoard = true, bool isShowPile = true, bool isShowAppealPoint = true)
    {
        iconImage.gameObject.SetActive(isShowThumbnail);
        boardImage.gameObject.SetActive(isShowBackBoard);
        PileShow(isShowPile);
        apealPointObject.gameObject.SetActive(isShowAppealPoint);
    }

    public void PileShow(bool isActive)
    {
        pileCountImage.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Needs SetCardData to have run first. For limit-broken cards, the appeal-point digits switch
    /// to the limit-break sprite set before the value is drawn.
    /// </summary>
    public void Show()
    {
        iconImage.color = Color.white;
        iconImage.material = uiChroma;

        if ( cardData.IsLimitBreak)
        {
            apealPointObject.SetChangeSprite( limitBreakNumSprites.ToList(), null );
        }

        levelNum.SetSprite(cardData.Values.Level);
        var levelImage = levelNum.GetComponent<Image>();
        levelImage.color = Color.white;

        apealPointObject.SetSprite(cardData.Values.AppealPoint);
        stampImage.color = Color.white;

    }

    /// <summary>
    /// This is the greyed counterpart of Show, used in the collection list for possession type 1.
    /// It swaps the icon material and tints the level image and stamp gray.
    /// </summary>
    public void GrayShow()
    {
        iconImage.material = grayScale;
        if (cardData.IsLimitBreak)
        {
            apealPointObject.SetChangeSprite( limitBreakNumSprites.ToList(), null );
        }

        levelNum.SetSprite(cardData.Values.Level, false, true);
        var levelImage = levelNum.GetComponent<Image>();
        levelImage.color = Color.gray;

        apealPointObject.SetSprite(cardData.Values.AppealPoint, false, true);
        stampImage.color = Color.gray;
    }

    public void SetCardData(CardOverAllData data, bool isUseNormalImage = false, bool isTapShowDetail = true)
    {
        // With null data, only the appeal point is hidden and the texture cleared. cardData keeps
        // its earlier value, so the properties and the tap handler still see the previous card.
        if (null == data)
        {
            apealPointObject.gameObject.SetActive(false);

            iconImage.texture = null;
            return;
        }

        cardData = data;

        // The click handler is subscribed on each call with isTapShowDetail, replacing any
        // previous handler on this icon.
        if (isTapShowDetail)
        {
            iconButton = iconButton ?? GetComponent<Button>();
            PushThisIcon();
        }

        // The stamp is set before the layout step because SetCollectionCard hides it for unowned
        // cards. Reversing the two calls would make it visible again.
        SetEvolutionCard();

        if (Menu.SelectMenu == MenuType.CollectionList)
        {
            SetCollectionCard();
        }
        else
        {
            SetCard(isUseNormalImage);
        }
        gameObject.SetActive(true);

        // 怪しげなボーダーの設定
        if (this.cardData.Values.Rare >= Card.Rarity.SuperRare.GetHashCode() &&
            (Menu.SelectMenu != MenuType.CollectionList || 1 < cardData.Values.PossesionType))
        {
            // A new outline is created on each call, and the earlier one is destroyed here.
            if (null != outlineAnimation)
                Destroy(outlineAnimation.gameObject);
            // This line is reached only when the rarity is at or above SuperRare's underlying
            // value (an enum's GetHashCode returns that value). In the collection list it also
            // requires possession type above 1.
            outlineAnimation = Instantiate<Animator>(SingletonClass<CardDataManager>.Instance.CreateCardOutline(false));
            // Parenting with worldPositionStays false keeps the outline's local layout relative to
            // the icon.
            outlineAnimation.transform.SetParent(gameObject.transform, false);
            outlineAnimation.Play(animationState);
        }

        // スタイル設定
        if (Menu.CurMenuType == MenuType.DressDeckEdit 
            || Menu.SelectMenu == MenuType.DressDeckEdit)
        {
            // A style ID of n reads StyleDatas[n - 1]; for example, StyleId1 = 3 uses entry 2.
            if (this.cardData.Values.DressData.StyleId1 != 0)
            {
                this.style1Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[this.cardData.Values.DressData.StyleId1 - 1].StyleSprite;
            }
            else
            {
                // A zero StyleId1 falls back to entry 1, and a zero StyleId2 falls back to entry
                // 2.
                this.style1Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[1].StyleSprite;
            }
            
            if (this.cardData.Values.DressData.StyleId2 != 0)
            {
                this.style2Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[this.cardData.Values.DressData.StyleId2 - 1].StyleSprite;
            }
            else
            {
                this.style2Image.sprite = Dress.DressTop.StyleDataList.StyleDatas[2].StyleSprite;
            }
        }
    }

    /// <summary>
    /// Does nothing when no outline exists. Playing toggles the Animator off and on and then
    /// restarts the state on layer 0 at normalized time 0.
    /// </summary>
    public void PlayOutlineAnim(bool isPlay = true)
    {
        if (null != outlineAnimation)
        {
            if (isPlay)
            {
                outlineAnimation.enabled = false;
                outlineAnimation.enabled = true;
                outlineAnimation.Play(animationState, 0, 0);
            }
            else if (!isPlay)
            {
                outlineAnimation.Stop();
            }
        }
    }

    public void EnableIconButton(bool isEnable)
    {
        // Only this method sets iconButton.enabled. A button disabled for an unowned collection
        // card stays disabled until it is called with true.
        iconButton.enabled = isEnable;
    }

    /// <summary>
    /// CardDataManager chooses the stamp sprite. A null sprite hides the stamp object instead of
    /// showing an empty image.
    /// </summary>
    private void SetEvolutionCard()
    {
        this.stampImage.sprite = SingletonClass<CardDataManager>.Instance.GetBackStamp(this.cardData);
        
        if (this.stampImage.sprite == null)
        {
            this.stampImage.gameObject.SetActive(false);
        }
        else
        {
            this.stampImage.gameObject.SetActive(true);
        }
    }

    private void SetCard(bool isUseNormalImage = false)
    {
        // The thumbnail is used unless the normal image is requested. The normal image shows the
        // back texture and hides the level and appeal point. If the chosen texture is missing, the
        // icon is cleared.
        if (!isUseNormalImage &&
            null != cardData.Resource.BaseData &&
            null != cardData.Resource.BaseData.Thumbnail)
        {
            iconImage.texture = cardData.Resource.BaseData.Thumbnail;
        }
        else if (isUseNormalImage &&
            null != cardData.Resource.NormalTexs &&
            null != cardData.Resource.NormalTexs.BackTex)
        {
            iconImage.texture = cardData.Resource.NormalTexs.BackTex;
            levelNum.gameObject.SetActive(false);
            apealPointObject.gameObject.SetActive(false);
        }
        else
        {
            iconImage.texture = null;
        }

        // The dress deck editor shows battle points; every other menu shows appeal points.
        int point = ((Menu.SelectMenu == MenuType.DressDeckEdit) ? cardData.Values.BattlePoint : cardData.Values.AppealPoint);
        int pileCount = cardData.Values.PileCount;
        // The pile count is clamped to MaxRide from the basic game data. pileSprites therefore
        // needs at least MaxRide entries for the index below to stay in range.
        int maxRide = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxRide;
        if (pileCount > maxRide)
        {
            pileCount = maxRide;
        }
        if ( cardData.IsLimitBreak)
        {
            apealPointObject.SetChangeSprite( limitBreakNumSprites.ToList(), null ); 
        }

        levelNum.SetSprite(cardData.Values.Level);
        apealPointObject.SetSprite(point);

        // A pile of 3 uses pileSprites[2]. A pile of 1 or less hides the badge.
        if (pileCount - 1 > 0)
        {
            pileCountImage.sprite = pileSprites[pileCount - 1];
            PileShow(true);
        }
        else
        {
            pileCountImage.gameObject.SetActive(false);
            PileShow(false);
        }
    }

    /// <summary>
    /// Collection-list layout: the pile badge and the level are always hidden. Possession type 0
    /// shows the card ID text over a black thumbnail with the button disabled. Type 1 uses
    /// GrayShow, and any other type uses Show.
    /// </summary>
    private void SetCollectionCard()
    {
        pileCountImage.gameObject.SetActive(false);

        // サムネイル
        iconImage.texture = cardData.Resource.BaseData.Thumbnail;

        // 所持タイプ
        if (cardData.Values.PossesionType == 0)
        {
            // 未取得
            levelNum.gameObject.SetActive(false);
            apealPointObject.gameObject.SetActive(false);
            stampImage.gameObject.SetActive(false);
            cardId.gameObject.SetActive(true);
            // カードID
            cardId.text = cardData.Values.CardId;
            // サムネイルを黒くする
            iconImage.color = Color.black;
            // ボタンを押さない
            EnableIconButton(false);
        }
        else
        {
            // From here the card is owned, so the appeal point is turned back on before Show or
            // GrayShow draws it.
            levelNum.gameObject.SetActive(false);
            apealPointObject.gameObject.SetActive(true);
            if (cardData.Values.PossesionType == 1)
            {
                GrayShow();
            }
            else
            {
                Show();
            }
        }
        PileShow(false);
    }

    /// <summary>
    /// The previous subscription is disposed first, so repeated SetCardData calls keep a single tap
    /// handler.
    /// </summary>
    private void PushThisIcon()
    {
        if (null != clickSubscription)
            clickSubscription.Dispose();
        // The stream ends when the button is destroyed, and AddTo also disposes it together with
        // this GameObject.
        clickSubscription = iconButton.OnClickAsObservable()
        .Where(_ =>
            {
                // Taps are dropped while CardDataManager disallows detail popups or the menu is
                // busy.
                return SingletonClass<CardDataManager>.Instance.CanShowDetail && !Menu.IsBusy;
            })
        .TakeUntilDestroy(iconButton)
        .Subscribe(_ =>
        {
            // The caller's veto receives the card ID and pile index at the moment of the tap.
            if (null != CheckOpenDetail && !CheckOpenDetail(CardId, PileIndex))
            {
                return;
            }
            try
            {
                // Enum.Parse throws when the name is not a SoundSe member. The catch only logs a
                // warning, so the detail popup still opens without a sound.
                var se = (SoundSe)Enum.Parse(typeof(SoundSe), se_decision);
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(se, false);
            }
            catch
            {
                Debug.LogWarning(String.Format("SoundSe not found: {0}", se_decision));
            }
            // The popup receives the data stored when the tap happens, and its kind is read from
            // PopUpType at that same moment.
            SingletonClass<CardDataManager>.Instance.ShowDetail(cardData, PopUpType);
        }).AddTo(gameObject);
    }
}
