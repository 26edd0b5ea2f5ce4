/*
 * Shows one card's detail popup from the card held in CardDataManager.DetailShowCard: its name,
 * ID, rarity stars, level, category, brand, genre, ride count, serial code, images, stamps, voice,
 * lock toggle and a per-menu action button. A subclass's start-up calls Init, which reads that
 * card into detailCard, fills the fields through Set, sets up the lock and action buttons and
 * subscribes the button handlers. The detailCard, isFront and isEvolution fields are shared
 * between the handlers. Flipping the card and opening the enlarged view both go through
 * ChangeStamp to decide which stamp images are visible. The action button sets OnClosed to
 * OnVariableButton before closing, so the menu-specific change is applied after the popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using VELBEVEX.Network;
using RichTextUtility;
using Enhance;
using UniRx;

public class DetailPopUpObject : BasePopUpController {

    /// <summary>
    /// The implicit values Select 0, Deselect 1 and Edit 2 are used as indexes into
    /// variableSprites.
    /// </summary>
    protected enum Variable {
        Select,
        Deselect,
        Edit,
    }

    /// <summary>
    /// The format groups thousands and drops decimals, so 1234567 becomes "1,234,567".
    /// </summary>
    protected const string digitPlaceHolder = "{0:#,0}";

    /// <summary>
    /// Keys for TextManager.Get; Set passes one of these category strings with a second key, such
    /// as curAndMax or an enum name from ToString().
    /// </summary>
    protected const string cardDetail = "CardDetail";
    protected const string curAndMax = "CurAndMax";
    protected const string partCategory = "Category";
    protected const string cardRarity = "Rarity";
    protected const string cardGenre = "Genre";
    protected const string cardIdol = "Idol";
    protected const string cardStyle = "Style";
    protected const string cardTheme = "Theme";

    /// <summary>
    /// False means the back is shown, which matches the back texture Set loads first; the change
    /// button flips it, and ChangeStamp and the enlarged view read it.
    /// </summary>
    protected bool isFront = false;

    /// <summary>
    /// Copied from CardDataManager.DetailShowCard in Init; every display step and handler reads the
    /// card from here.
    /// </summary>
    protected CardOverAllData detailCard;

    [SerializeField]
    protected Sprite titleSprite;

    [SerializeField]
    protected RawImage evolutionBgStamp;

    [SerializeField]
    protected RawImage cardImage;
    [SerializeField]
    protected Button cardButton;

    [SerializeField]
    protected Button changeButton;

    [SerializeField]
    protected Text cardName;
    [SerializeField]
    protected Text cardId;
    [SerializeField]
    protected Text rarity;
    /// <summary>
    /// Indexed by rarity ID minus the Rare ID, so it needs one entry for each ID from Rare up to
    /// UltraRareEvolutionDash.
    /// </summary>
    [SerializeField]
    protected Image[] rarityStars;

    [SerializeField]
    protected Image evolutionMark;

    [SerializeField]
    protected Sprite starOn;
    [SerializeField]
    protected Sprite starOff;

    [SerializeField]
    protected Text level;
    [SerializeField]
    protected Text category;
    [SerializeField]
    protected Text brand;
    [SerializeField]
    protected Text rideText;
    [SerializeField]
    protected Text genre;
    [SerializeField]
    protected Text serialCode;
    [SerializeField]
    protected Button voiceButton;

    [SerializeField]
    protected GameObject extentionObject;
    [SerializeField]
    protected Button extentionCard;
    [SerializeField]
    protected RawImage extentionCardImage;

    [SerializeField]
    protected Button variableButton;
    [SerializeField]
    protected Image variableButtonImage;
    /// <summary>
    /// Indexed by (int)Variable, so the sprites must be in Select, Deselect, Edit order.
    /// </summary>
    [SerializeField]
    protected Sprite[] variableSprites;

    [SerializeField]
    protected EnhanceMaterialController enhanceIconPrefab;

    [SerializeField]
    protected Button lockButton;
    [SerializeField]
    protected Sprite lockSprite;
    [SerializeField]
    protected Sprite unLockSprite;
    /// <summary>
    /// Flipped before the lock request is sent, then replaced by the value the server returns on
    /// success.
    /// </summary>
    protected bool isLock;

    [SerializeField]
    protected Image stampImage;
    [SerializeField]
    protected Image messageImage;
    [SerializeField]
    protected Image expandStampImage;
    [SerializeField]
    protected Image expandMessageImage;

    /// <summary>
    /// Set by SetStampImage; ChangeStamp does nothing while it is false.
    /// </summary>
    protected bool isEvolution;

    /// <summary>
    /// Created only for UltraRare and higher base rarities, and destroyed with this popup.
    /// </summary>
    protected Animator outlineAnimation;

    /// <summary>
    /// Four serial-code groups passed as the format arguments of the serial code text.
    /// </summary>
    protected string[] codeList = new string[4];

    protected List<EnhanceMaterialController> enhanceMaterialList = new List<EnhanceMaterialController>();

    /// <summary>
    /// Destroys the outline instance and each enhance material object, then empties the list and
    /// sets it to null.
    /// </summary>
    protected void OnDestroy() {
        if (outlineAnimation != null) {
            Destroy(outlineAnimation.gameObject);
        }

        if (enhanceMaterialList.Count > 0) {
            for (int i = 0; i < enhanceMaterialList.Count; i++) {
                Destroy(enhanceMaterialList[i].gameObject);
                enhanceMaterialList[i] = null;
            }
            enhanceMaterialList.Clear();
        }

        enhanceMaterialList = null;
    }

    protected void Init() {
        // DetailShowCard must be set before this popup starts; Set and all the handlers read
        // detailCard.
        detailCard = SingletonClass<CardDataManager>.Instance.DetailShowCard;
        Set();
        isLock = detailCard.Values.IsLock;
        lockButton.image.sprite = !isLock ? unLockSprite : lockSprite;
        // Hidden in CollectionList and Gacha; it can be clicked only in CardTable and is shown but
        // disabled in other menus.
        lockButton.gameObject.SetActive(Menu.CurMenuType != MenuType.CollectionList && Menu.CurMenuType != MenuType.Gacha);
        lockButton.interactable = Menu.CurMenuType == MenuType.CardTable;

        // AddTo(gameObject) disposes the subscription when this object is destroyed.
        lockButton.OnClickAsObservable().Subscribe((_) => {
            OnLockButton();
        }).AddTo(gameObject);

        // Runs before the menu checks below and may already hide the button when the release or
        // enhance selection is full.
        VariableButtonImageSetting();

        // Hides the action button in these menus, in CardTable when no changed card is pending, in
        // DressDeckEdit while the previous-deck popup is shown, and whenever this card is already
        // the deck's changed card.
        if ((Menu.CurMenuType == MenuType.SelectDeck)
            || (Menu.CurMenuType == MenuType.CollectionList)
            || (Menu.CurMenuType == MenuType.Gacha)
            || (Menu.CurMenuType == MenuType.CardSkillEnhance)
            || (Menu.CurMenuType == MenuType.CardEvolution)
            || ((Menu.CurMenuType == MenuType.CardTable && string.IsNullOrEmpty(SingletonClass<DeckDataManager>.Instance.ChangedCard)))
            || ((Menu.CurMenuType == MenuType.DressDeckEdit) && (SingletonMonoBehaviour<CardPopUpWindow>.Instance.CurrentPopUpType == Card.MenuPopUp.PrevDeck))
            || (SingletonClass<DeckDataManager>.Instance.ChangedCard == detailCard.Values.CardId)) {
            variableButton.gameObject.SetActive(false);
        }

        // activeInHierarchy is also false under an inactive parent; in that case no click handler
        // is attached.
        if (variableButton.gameObject.activeInHierarchy) {
            // Take(1) handles only the first click. The menu action is stored in OnClosed so it
            // runs after Close.
            variableButton.OnClickAsObservable()
                .Take(1)
                .Subscribe((_) => {
                    OnClosed = OnVariableButton;
                    Close();
                })
                .AddTo(gameObject);
        }

        isFront = false;
        // Both textures are captured once here, and the change button switches between them.
        Texture2D frontSprite = detailCard.Resource.NormalTexs.FrontTex;
        Texture2D backSprite = detailCard.Resource.NormalTexs.BackTex;

        SetStampImage();
        changeButton.OnClickAsObservable()
            .Subscribe((_) => {
                isFront = !isFront;
                cardImage.texture = isFront ? frontSprite : backSprite;
                ChangeStamp();
            }).AddTo(gameObject);
        // Passes the current face so the enlarged view opens showing the same side.
        cardButton.OnClickAsObservable().TakeUntilDestroy(gameObject).Subscribe((_) => {
            StartCoroutine(ShowExtentionCard(isFront));
        }).AddTo(gameObject);
        // TakeUntilDisable ends the subscription the first time the object is disabled, and
        // nothing subscribes it again.
        voiceButton.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe((_) => {
            SingletonClass<CardDataManager>.Instance.PlayCardVoice(detailCard.Values.CardId);
        }).AddTo(gameObject);

        SingletonMonoBehaviour<CardPopUpWindow>.Instance.SetTitleSprite(titleSprite);
    }

    private void Set() {
        cardName.text = detailCard.Values.CardName;
        // Starts on the back texture to match isFront being false.
        cardImage.texture = detailCard.Resource.NormalTexs.BackTex;

        string formatCardId = TextManager.Get(TextType.CardDetail.CardId);
        cardId.text = string.Format(formatCardId, detailCard.Values.CardId);

        string noData = "-";

        Card.Rarity baseRarity = detailCard.BaseRarity;
        int curRarityId = detailCard.RarityId;
        rarity.text = TextManager.Get(cardRarity, baseRarity.ToString());

        // Star index is the rarity ID minus the Rare ID. For example, if Rare had ID 2 and the
        // card had ID 4, stars 0 to 2 get starOn and the rest get starOff.
        int rarityOffset = SingletonClass<CardDataManager>.Instance.GetRarityId(Card.Rarity.Rare);
        for (int i = rarityOffset; i <= SingletonClass<CardDataManager>.Instance.GetRarityId(Card.Rarity.UltraRareEvolutionDash); i++) {
            if (curRarityId >= i) {
                rarityStars[i - rarityOffset].sprite = starOn;
            }
            else {
                rarityStars[i - rarityOffset].sprite = starOff;
            }
        }

        //レアリティボーダー
        if (baseRarity >= Card.Rarity.UltraRare) {
            // The outline is parented with worldPositionStays false so it keeps its local layout
            // on the card image.
            outlineAnimation = Instantiate(SingletonClass<CardDataManager>.Instance.CreateCardOutline(true));
            outlineAnimation.gameObject.transform.SetParent(cardImage.gameObject.transform, false);
        }

        voiceButton.gameObject.SetActive(detailCard.DetailData.HasVoice);

        //レベル
        string formatLevel = TextManager.Get(cardDetail, curAndMax);
        // CollectionList shows "-" for both values. Otherwise, Dash, EvolutionDash and
        // PersonalDash cards show their max level in red.
        if (Menu.CurMenuType != MenuType.CollectionList) {
            if (detailCard.Values.EvolutionType == (int)Card.Evolution.Dash
            || detailCard.Values.EvolutionType == (int)Card.Evolution.EvolutionDash
            || detailCard.Values.EvolutionType == (int)Card.Evolution.PersonalDash) {
                level.text = string.Format(formatLevel, detailCard.Values.Level.ToString(), detailCard.Values.MaxLevel.ToString().ChangeFontColor(Color.red));
            }
            else {
                level.text = string.Format(formatLevel, detailCard.Values.Level.ToString(), detailCard.Values.MaxLevel.ToString());
            }
        }
        else {
            level.text = string.Format(formatLevel, noData, noData);
        }

        //カテゴリ
        category.transform.localScale = (detailCard.Values.Category == (int)CategoryType.TopsBottoms) ? new Vector3(0.7f, 1f, 1f) : new Vector3(1f, 1f, 1f);
        // The scale set just before this squeezes TopsBottoms text to 70% width and resets other
        // categories to full size.
        category.text = TextManager.Get(partCategory, ((CategoryType)detailCard.Values.Category).ToString());

        // Brand IDs from 1 to BrandDataCount are looked up; 0 or anything higher shows "-".
        if (detailCard.Values.Brand == 0 || detailCard.Values.Brand > SingletonClass<BrandDataManager>.Instance.BrandDataCount)
            brand.text = noData;
        else
            brand.text = SingletonClass<BrandDataManager>.Instance.GetBrandData(detailCard.Values.Brand).BrandName;

        //ジャンル
        Card.Genre detailGenre = (Card.Genre)detailCard.Values.Genre;
        // Genre None shows "-" instead of a text lookup.
        genre.text = detailGenre != Card.Genre.None ? TextManager.Get(cardGenre, detailGenre.ToString()) : noData;

        //搭乗可能人数
        int ride = detailCard.Values.PileCount;
        // Uses the same current/max format as the level. A PileCount above MaxRide is drawn in
        // red; for example, 3 with MaxRide 2 shows a red 3 against 2.
        int basic_data_max_ride = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxRide;
        bool isTopsBottomType = false;

        if (ride > basic_data_max_ride) {
            isTopsBottomType = true;
        }

        // In CollectionList, the else branch also assigns rideText.text inside the expression, so
        // the text is set to "-" and "-".
        rideText.text = Menu.CurMenuType != MenuType.CollectionList ? string.Format(formatLevel, isTopsBottomType ? ride.ToString().ChangeFontColor(Color.red) : ride.ToString(), basic_data_max_ride) : rideText.text = string.Format(formatLevel, noData, noData);

        //シリアルコード
        string rowCodeFormat = TextManager.Get(TextType.CardDetail.SerialCodeFormat);
        // The serial code is shown only in CardRelease, and only when the card has a non-empty
        // code.
        bool setCode = Menu.CurMenuType == MenuType.CardRelease && !string.IsNullOrEmpty(detailCard.DetailData.Code);
        if (setCode) {
            string originalCode = detailCard.DetailData.Code;
            // partitionUnit (4) is both the group count and the group length. Groups 0 to 2 become
            // "xxxx", and group 3 is Substring(12, 4), so the code must have at least 16
            // characters.
            int partitionUnit = codeList.Length;
            for (int i = 0; i < partitionUnit; i++) {
                codeList[i] = string.Empty;
                if (i != partitionUnit - 1) {
                    codeList[i] = "xxxx";
                }
                else {
                    codeList[i] = originalCode.Substring(i * partitionUnit, partitionUnit);
                }
            }

            serialCode.text = string.Format(rowCodeFormat, codeList);
        }

        // Hidden whenever the code is not set.
        serialCode.gameObject.SetActive(setCode);
    }

    /// <summary>
    /// The success handler writes the server's lock state into the cached card and into isLock
    /// before the completion callback runs. On error only NwErrorProcess.Analyze runs, and the
    /// sprite is left unchanged.
    /// </summary>
    private void OnLockButton() {

        isLock = !isLock;
        NwCmdCardLock cmd = new NwCmdCardLock(detailCard.Values.CardId, isLock);
        cmd.SucceededEvent = (NwDataCardLock.OutParameter data) => {
            CardOverAllData cardData = SingletonClass<CardDataManager>.Instance.GetCardData(data.lock_card.card_id);
            cardData.Values.IsLock = data.lock_card.is_lock;
            isLock = data.lock_card.is_lock;
        };
        NetworkManager.ExecCmd(cmd, (NetworkError err) => {
            if (err != null) {
                NwErrorProcess.Analyze(err);
            }
            else {
                lockButton.image.sprite = !isLock ? unLockSprite : lockSprite;
            }
        });
    }

    /// <summary>
    /// Runs as OnClosed after the action button closes the popup. Deck menus record this card as
    /// the changed card. CardTable opened from a deck menu adds a candidate and goes back one menu.
    /// CardRelease toggles CodeId→CardId in CodeIdList. CardEnhanceTable copies this card into
    /// EnhanceCard.
    /// </summary>
    private void OnVariableButton() {
        if (Menu.CurMenuType == MenuType.CardDeck || Menu.CurMenuType == MenuType.DressDeckEdit) {
            SingletonClass<DeckDataManager>.Instance.ChangedCard = detailCard.Values.CardId;
        }
        else if ((Menu.CurMenuType == MenuType.CardTable && Menu.PrevSelectMenu == MenuType.CardDeck)
            || (Menu.CurMenuType == MenuType.CardTable && Menu.PrevSelectMenu == MenuType.DressDeckEdit)) {
            SingletonClass<DeckDataManager>.Instance.AddCandidateCard(detailCard.Values.CardId);
            SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
        }
        else if (Menu.CurMenuType == MenuType.CardRelease) {

            if (SingletonClass<CardDataManager>.Instance.CodeIdList.ContainsKey(detailCard.DetailData.CodeId)) {
                SingletonClass<CardDataManager>.Instance.CodeIdList.Remove(detailCard.DetailData.CodeId);
            }
            else {
                SingletonClass<CardDataManager>.Instance.CodeIdList.Add(detailCard.DetailData.CodeId, detailCard.DetailData.CardId);
            }
        }
        else if (Menu.CurMenuType == MenuType.CardEnhanceTable) {
            SingletonClass<CardDataManager>.Instance.EnhanceId = detailCard.Values.CardId;

            CardOverAllData cardData = SingletonClass<CardDataManager>.Instance.EnhanceCard;
            cardData.SetCopyData(detailCard);
        }
        else if (Menu.CurMenuType == MenuType.CardEnhance) {
            // The (CardId, PileIndex) pair identifies one copy. It is removed if already selected
            // and added otherwise; Remove relies on KeyValuePair value equality.
            KeyValuePair<string, int> keyValue = new KeyValuePair<string, int>(detailCard.DetailData.CardId, detailCard.PileIndex);

            if (SingletonClass<CardDataManager>.Instance.SelectCardList.Any(card => card.Key == keyValue.Key && card.Value == keyValue.Value)) {
                SingletonClass<CardDataManager>.Instance.SelectCardList.Remove(keyValue);
            }
            else {
                SingletonClass<CardDataManager>.Instance.SelectCardList.Add(keyValue);
            }
        }
    }

    /// <summary>
    /// For CardRelease and CardEnhance, a selected card shows Deselect. When the list is full
    /// (MaxReleaseCount or 5 entries), the button is hidden. Otherwise it shows Select; the deck
    /// menus show Edit. SetNativeSize then resizes the image to the chosen sprite.
    /// </summary>
    private void VariableButtonImageSetting() {
        switch (Menu.CurMenuType) {
            case MenuType.CardDeck:
            case MenuType.DressDeckEdit:
                variableButtonImage.sprite = variableSprites[(int)Variable.Edit];
                break;
            case MenuType.CardRelease:
                if (SingletonClass<CardDataManager>.Instance.CodeIdList.ContainsKey(detailCard.DetailData.CodeId)) {
                    variableButtonImage.sprite = variableSprites[(int)Variable.Deselect];
                }
                else if (SingletonClass<CardDataManager>.Instance.CodeIdList.Count == SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxReleaseCount) {
                    variableButton.gameObject.SetActive(false);
                }
                else {
                    variableButtonImage.sprite = variableSprites[(int)Variable.Select];
                }
                break;
            case MenuType.CardEnhance:
                KeyValuePair<string, int> keyValue = new KeyValuePair<string, int>(detailCard.DetailData.CardId, detailCard.PileIndex);

                if (SingletonClass<CardDataManager>.Instance.SelectCardList.Any(card => card.Key == keyValue.Key && card.Value == keyValue.Value)) {
                    variableButtonImage.sprite = variableSprites[(int)Variable.Deselect];
                }
                else if (SingletonClass<CardDataManager>.Instance.SelectCardList.Count == 5) {
                    variableButton.gameObject.SetActive(false);
                }
                else {
                    variableButtonImage.sprite = variableSprites[(int)Variable.Select];
                }
                break;
            default:
                variableButtonImage.sprite = variableSprites[(int)Variable.Select];
                break;
        }
        variableButtonImage.SetNativeSize();
    }

    private void SetStampImage() {

        // Evolution types up to Dash have no stamps: everything is hidden and isEvolution stays
        // false, so ChangeStamp does nothing later.
        if (detailCard.Values.EvolutionType <= (int)Card.Evolution.Dash) {

            stampImage.gameObject.SetActive(false);
            messageImage.gameObject.SetActive(false);
            expandStampImage.gameObject.SetActive(false);
            expandMessageImage.gameObject.SetActive(false);
            evolutionMark.gameObject.SetActive(false);
            evolutionBgStamp.gameObject.SetActive(false);
            isEvolution = false;

            return;
        }

        evolutionBgStamp.texture = SingletonClass<CardDataManager>.Instance.GetDetailBgStamp(detailCard);
        // The background stamp is shown only when the manager returns a texture for this card.
        if (evolutionBgStamp.texture == null) {
            evolutionBgStamp.gameObject.SetActive(false);
        }
        else {
            evolutionBgStamp.gameObject.SetActive(true);
        }

        evolutionMark.gameObject.SetActive(true);

        isEvolution = true;
        stampImage.sprite = SingletonClass<CardDataManager>.Instance.GetBackStamp(detailCard);
        messageImage.sprite = SingletonClass<CardDataManager>.Instance.GetFrontStamp(detailCard, Card.CardDataType.CardB);

        // For PersonalRare and higher, both message images are centred and sized to match their
        // parent rects.
        if(detailCard.BaseRarity >= Card.Rarity.PersonalRare) {
            messageImage.rectTransform.localPosition = Vector3.zero;
            messageImage.rectTransform.sizeDelta = messageImage.transform.parent.GetComponent<RectTransform>().sizeDelta;

            expandMessageImage.rectTransform.localPosition = Vector3.zero;
            expandMessageImage.rectTransform.localRotation = Quaternion.identity;
            Vector2 size = expandMessageImage.transform.parent.GetComponent<RectTransform>().sizeDelta;
            expandMessageImage.rectTransform.sizeDelta = new Vector2(size.x, size.y);
        }

        ChangeStamp();
    }

    /// <summary>
    /// The back face shows the stamp images and the front face shows the message images, each only
    /// if its sprite is set.
    /// </summary>
    private void ChangeStamp() {
        if (!isEvolution) {
            return;
        }
        stampImage.gameObject.SetActive(!isFront && stampImage.sprite != null);
        expandStampImage.gameObject.SetActive(!isFront && expandStampImage.sprite != null);
        messageImage.gameObject.SetActive(isFront && messageImage.sprite != null);
        expandMessageImage.gameObject.SetActive(isFront && expandMessageImage.sprite != null);
    }


    /// <summary>
    /// Loads the enlarged sprites and waits until LoaderManager stops loading. If the CardC
    /// resource is still empty, it shows a download error and stops. Otherwise it shows the
    /// enlarged card on the requested face, sets its stamps and subscribes a click that hides it
    /// again.
    /// </summary>
    private IEnumerator ShowExtentionCard(bool isFront) {

        CardOverAllData cardData = SingletonClass<CardDataManager>.Instance.DetailShowCard;

        SingletonClass<CardDataManager>.Instance.LoadExpandSprites(cardData);

        yield return new WaitUntil(() => !LoaderManager.IsLoading);

        if (cardData.Resource.IsEmpty(Card.CardDataType.CardC)) {
            PopupWindowManager.Error(SystemErrorType.DownloadAsset);
            yield break;
        }

        extentionObject.SetActive(true);

        Texture2D extentionFrontSprite = cardData.Resource.ExpandTexs.FrontTex;
        Texture2D extentionBackSprite = cardData.Resource.ExpandTexs.BackTex;

        extentionCardImage.texture = isFront ? extentionFrontSprite : extentionBackSprite;
        expandStampImage.sprite = SingletonClass<CardDataManager>.Instance.GetBackStamp(detailCard);
        expandMessageImage.sprite = SingletonClass<CardDataManager>.Instance.GetFrontStamp(detailCard, Card.CardDataType.CardC);

        ChangeStamp();
        extentionCard.OnClickAsObservable().Subscribe((_) => {
            extentionObject.SetActive(false);
        }).AddTo(gameObject);
    }
}
