/*
 * Holds the player's owned cards in memory as CardOverAllData entries, and handles the assets,
 * stamps and UI state built around them. Server data comes in three ways: InitSettingDatas
 * rebuilds the list from scratch, the AddValueData overloads update or append by card id, and
 * RefreshAllCards and RefreshCards re-request card lists. Asset and voice names come from the card
 * id with any evolution suffix removed by ParseEvolutionCardId, then put into AssetName path
 * formats; LoadCardResources starts loads and polls until LoaderManager is idle before handing
 * cards on. Stamp getters pick sprites from OptionGraphicData by evolution type, rarity,
 * compatibility and brand. The singleton also keeps detail-popup, enhance, sort-setting and
 * voice-playback state, which AllReset clears.
 */
using System;
using CRI.Adx2;
using VELBEVEX;
using VELBEVEX.Network;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UniRx;
using Card;

/// <summary>
/// A singleton reached through SingletonClass&lt;CardDataManager&gt;.Instance; its card list and
/// settings outlive any one screen until AllReset or ReleaseAllCard runs.
/// </summary>
public class CardDataManager : SingletonClass<CardDataManager>
{
    /// <summary>
    /// Resource names passed to ResourceManager.LoadObject: baseCardPath by CreateBaseCardIcon, and
    /// cardOutline or cardOutlineA by CreateCardOutline.
    /// </summary>
    private const string baseCardPath = "BaseCard";
    private const string cardPlaceDataPath = "CardPlaceData";
    private const string cardOutlineA = "CardOutlineA";
    private const string cardOutline = "CardOutline";
    private const string cardOptionGraphicPath = "CardOptionGraphicData";

    /// <summary>
    /// Backing store for CardList. Reach it through the property, which creates it on first use;
    /// ReMove is the only member here that reads the field directly.
    /// </summary>
    private List<CardOverAllData> cardList;

    // 進化のサフィックス
    private readonly System.Collections.ObjectModel.ReadOnlyCollection<string> evolutionLastIndexs = Array.AsReadOnly(new string[] { "a", "b", "c" });
    // オプショングラフィック情報
    private CardOptionGraphicData optionGraphicData;
    // スキル表示中のCardID
    private string skillDetailShowId = string.Empty;
    // カードコードの一覧
    private Dictionary<int, string> codeIdList = new Dictionary<int, string>();
    // 合成するカードのID
    private string enhanceId = string.Empty;
    // 楽屋で選択しているカード
    private List<KeyValuePair<string, int>> selectCardList = new List<KeyValuePair<string, int>>();
    private CardSortSetting defaultSortSetting;
    private CardSortSetting tableSortSetting;
    private CardSortSetting selectSynthesisSortSetting;

    /// <summary>
    /// Source of the card voice now playing. PlayCardVoice stops it and unbinds prevAtomSourceName
    /// (its cue sheet) before starting another voice.
    /// </summary>
    private CriAtomSource atomSource;
    private string prevAtomSourceName = string.Empty;

    /// <summary>
    /// Detail popups start out allowed; ShowDetail turns the flag off while a popup is being
    /// prepared.
    /// </summary>
    public CardDataManager()
    {
        this.CanShowDetail = true;
    }
    // 手持ちのカード情報リスト
    public List<CardOverAllData> CardList
    {
        get
        {
            // Lazy creation: the first read stores a new empty list, and later reads return that
            // same instance, so callers may add to it directly.
            List<CardOverAllData> list = this.cardList ?? new List<CardOverAllData>();
            List<CardOverAllData> ret = list;
            this.cardList = list;
            return ret;
        }
    }
    // 最新のカードバージョン
    public int LatestCardVersion { get; private set; }
    // オプショングラフィック情報
    public CardOptionGraphicData OptionGraphicData
    {
        get
        {
            // Loads from the default asset only while the cached value is null, so a null result
            // is retried on the next read instead of being cached.
            CardOptionGraphicData cardOptionGraphicData = this.optionGraphicData ?? SingletonClass<GameData>.Instance.DefaultAsset.GetData<CardOptionGraphicData>();
            CardOptionGraphicData ret = cardOptionGraphicData;
            this.optionGraphicData = cardOptionGraphicData;
            return ret;
        }
    }
    // カード詳細を表示できるかどうか
    public bool CanShowDetail { get; set; }
    // スキル表示中のカードID
    public string SkillDetailShowId { set { this.skillDetailShowId = value; } }
    // カードコードから Card List の Id を特定する
    public Dictionary<int, string> CodeIdList { get { return codeIdList; } }
    // 合成するカードのID
    public string EnhanceId
    {
        get { return this.enhanceId; }
        set { this.enhanceId = value; }
    }
    // 楽屋で選択しているカード
    public List<KeyValuePair<string, int>> SelectCardList { get { return this.selectCardList; } }
    // デフォルトの絞り込み･並び替えの値
    private CardSortSetting DefaultSortSetting
    {
        get
        {
            // Same lazy pattern as CardList; AllReset nulls these fields, so the next read gets a
            // fresh CardSortSetting.
            CardSortSetting cardSortSetting = this.defaultSortSetting ?? new CardSortSetting();
            CardSortSetting ret = cardSortSetting;
            this.defaultSortSetting = cardSortSetting;
            return ret;
        }
    }
    // テーブルのカード絞り込み･並び替えの値
    private CardSortSetting TableSortSetting
    {
        get
        {
            CardSortSetting cardSortSetting = this.tableSortSetting ?? new CardSortSetting();
            CardSortSetting ret = cardSortSetting;
            this.tableSortSetting = cardSortSetting;
            return ret;
        }
    }
    // 強化ベースカード選択の絞り込み･並び替えの値
    private CardSortSetting SelectSynthesisSortSetting
    {
        get
        {
            CardSortSetting cardSortSetting = this.selectSynthesisSortSetting ?? new CardSortSetting();
            CardSortSetting ret = cardSortSetting;
            this.selectSynthesisSortSetting = cardSortSetting;
            return ret;
        }
    }

    /// <summary>
    /// Picks the sort/filter state for the current menu. The card table (when no deck card change
    /// is pending) and the enhance base selection (when EnhanceType is None) each keep their own
    /// persistent setting; every other case gets the shared default, which is re-initialised on
    /// every read.
    /// </summary>
    public CardSortSetting SortSetting
    {
        get
        {
            var ret = this.DefaultSortSetting;
            if (Menu.Instance != null)
            {
                // Both checks need Menu.Instance, so outside the menu scene the default setting is
                // always returned.
                if (Menu.SelectMenu == MenuType.CardTable && string.IsNullOrEmpty(DeckDataManager.Instance.ChangedCard))
                {
                    return this.TableSortSetting;
                }
                if (Menu.SelectMenu == MenuType.CardEnhanceTable && Enhance.EnhanceTableController.EnhanceType == Enhance.EnhanceType.None)
                {
                    return this.SelectSynthesisSortSetting;
                }
            }

            // Init runs only on the default path, so filter choices made there do not survive the
            // next SortSetting read, unlike the table and synthesis settings.
            ret.Init();
            return ret;
        }
    }
    // カードボイス再生機能で利用するAtomSource
    public CriAtomSource AtomSource { get { return atomSource; } }

    /// <summary>
    /// Set by CreateDetailPopUp just before the popup opens, so the popup window can read which
    /// card to show.
    /// </summary>
    public CardOverAllData DetailShowCard
    {
        get;
        set;
    }

    public CardOverAllData SkillDetailShowCard
    {
        get
        {
            // Looks the card up by id on every read; an empty id or an id not in CardList gives
            // null.
            return (!string.IsNullOrEmpty(this.skillDetailShowId)) ? this.GetCardData(this.skillDetailShowId) : null;
        }
    }

    public CardOverAllData EnhanceCard
    {
        get
        {
            // Resolved by id on each read, so it follows whichever CardOverAllData instance
            // currently holds that id after refreshes.
            return (!string.IsNullOrEmpty(this.enhanceId)) ? this.GetCardData(this.enhanceId) : null;
        }
    }

    /// <summary>
    /// レアリティからどの情報を参照すればよいか特定用関数
    /// </summary>
    public int GetRarityId(Card.Rarity rare)
    {
        // Returns the index of the last BaseRarities entry whose enum value is not above rare's
        // value. For example, a rarity between the second and third entries gives 1. The final
        // entry is never compared, so the result is at most Length - 2, and anything below the
        // first entry gives 0.
        int rarityId = 0;
        for (int i = 0; i < CardOverAllData.BaseRarities.Length - 1; i++)
        {
            // GetHashCode on these enums yields their underlying integer values, so this is a
            // numeric order comparison.
            if (rare.GetHashCode() >= CardOverAllData.BaseRarities[i].GetHashCode())
            {
                rarityId = i;
            }
            else
            {
                // Stops at the first larger entry; this relies on BaseRarities being in ascending
                // order.
                break;
            }
        }
        return rarityId;
    }

    /// <summary>
    /// True as soon as any owned card reports IsLineage for illustCardId; false for an empty card
    /// list.
    /// </summary>
    public bool HasLineageCard(string illustCardId)
    {
        bool has = false;
        foreach (var card in this.CardList)
        {
            if (card.IsLineage(illustCardId))
            {
                has = true;
                break;
            }
        }
        return has;
    }

    /// <summary>
    /// A personal stamp is tried only when the card's first compatibility entry is non-zero and its
    /// evolution type is Personal or PersonalDash. If that lookup finds nothing, and in every other
    /// case, the brand stamp is used. Returns null only when no option graphic data could be
    /// loaded.
    /// </summary>
    public CardPlaceSetting.CardPlace GetClothStamp(CardOverAllData cardData)
    {
        if (this.OptionGraphicData == null)
        {
            return null;
        }
        // Compatibility is a string turned into an int array; a leading 0 skips the personal stamp
        // lookup.
        if (cardData.Values.Compatibility.ToIntArray()[0] != 0)
        {
            if (cardData.Values.EvolutionType == Card.Evolution.Personal.GetHashCode() || cardData.Values.EvolutionType == Card.Evolution.PersonalDash.GetHashCode())
            {
                var personalStamp = this.OptionGraphicData.GetPersonalStamp(cardData.Values.Compatibility);

                if (personalStamp != null)
                {
                    return personalStamp;
                }
                return this.OptionGraphicData.GetBrandStamp(cardData.Values.Brand);
            }
        }
        return this.OptionGraphicData.GetBrandStamp(cardData.Values.Brand);
    }

    /// <summary>
    /// Same selection as the CardOverAllData overload, for callers that have only the raw brand,
    /// evolution type and compatibility values.
    /// </summary>
    public CardPlaceSetting.CardPlace GetClothStamp(int brandId, int evolutionType, string compatibility)
    {
        if (this.OptionGraphicData == null)
        {
            return null;
        }
        if (compatibility.ToIntArray()[0] != 0)
        {
            if (evolutionType == Card.Evolution.Personal.GetHashCode() || evolutionType == Card.Evolution.PersonalDash.GetHashCode())
            {
                var personalStamp = this.OptionGraphicData.GetPersonalStamp(compatibility);

                if (personalStamp != null)
                {
                    return personalStamp;
                }
                else
                {
                    return this.OptionGraphicData.GetBrandStamp(brandId);
                }
            }
        }
        return this.OptionGraphicData.GetBrandStamp(brandId);
    }

    /// <summary>
    /// Picks the illustration message for personal and evolution cards; other evolution types get
    /// null. Cards with several compatibility entries look up the personal message by
    /// illustCharaId, and single-idol cards look it up by their compatibility string. Both fall
    /// back to the evolution message for illustCharaId.
    /// </summary>
    public CardPlaceSetting.CardPlace GetIllustStamp(CardOverAllData cardData)
    {
        CardPlaceSetting.CardPlace message = null;
        var compatibility = cardData.Values.Compatibility;
        var illustCharaId = cardData.Values.IllustCharaId;
        // More than one entry means the card belongs to several idols, so the compatibility string
        // cannot serve as a single lookup key.
        bool isMultiCompatibility = compatibility.ToIntArray().Length > 1;

        if (cardData.Values.EvolutionType == Card.Evolution.Personal.GetHashCode() || cardData.Values.EvolutionType == Card.Evolution.PersonalDash.GetHashCode())
        {
            if (isMultiCompatibility)
            {
                message = this.OptionGraphicData.GetPersonalMessage(illustCharaId, cardData.RarityId);
                if (message == null)
                {
                    message = this.OptionGraphicData.GetEvolutionMessage(illustCharaId);
                }
            }
            else
            {
                message = this.OptionGraphicData.GetPersonalMessage(compatibility, cardData.RarityId);
                if (message == null)
                {
                    message = this.OptionGraphicData.GetEvolutionMessage(illustCharaId);
                }
            }
        }
        else if (cardData.Values.EvolutionType == Card.Evolution.Evolution.GetHashCode() || cardData.Values.EvolutionType == Card.Evolution.EvolutionDash.GetHashCode())
        {
            // Evolution and EvolutionDash cards skip the personal message entirely.
            message = this.OptionGraphicData.GetEvolutionMessage(illustCharaId);
        }

        return message;
    }

    /// <summary>
    /// Front stamp: none for evolution types at or below Dash. UltraRare and above use the poem
    /// sprite from the normal (CardB) or expanded (CardC) textures, so those textures must already
    /// be loaded. Lower rarities use the illustration stamp from GetIllustStamp.
    /// </summary>
    public Sprite GetFrontStamp(CardOverAllData cardData, Card.CardDataType cardType = Card.CardDataType.CardB)
    {
        if (cardData.Values.EvolutionType <= Card.Evolution.Dash.GetHashCode())
        {
            return null;
        }
        // Compares the stored rarity number with UltraRare's enum value, so every rarity ordered
        // after UltraRare also takes this branch.
        if (cardData.Values.Rare >= Card.Rarity.UltraRare.GetHashCode())
        {
            if (cardType == Card.CardDataType.CardB)
            {
                return cardData.Resource.NormalTexs.FrontPoemSprite;
            }
            else if (cardType == Card.CardDataType.CardC)
            {
                return cardData.Resource.ExpandTexs.FrontPoemSprite;
            }
            else
            {
                return null;
            }
        }
        // Null when GetIllustStamp finds nothing, for example when the evolution type is neither
        // personal nor evolution.
        var message = this.GetIllustStamp(cardData);
        return message == null ? null : message.Sprite;
    }

    /// <summary>
    /// The back of a card shows the cloth stamp, but only for evolution types above Dash.
    /// </summary>
    public Sprite GetBackStamp(CardOverAllData cardData)
    {
        if (cardData.Values.EvolutionType <= Card.Evolution.Dash.GetHashCode())
        {
            return null;
        }
        var cloth = this.GetClothStamp(cardData);
        return cloth == null ? null : cloth.Sprite;
    }

    /// <summary>
    /// Raw-value version of GetBackStamp with the same Dash cutoff; it returns null when no stamp
    /// can be found.
    /// </summary>
    public Sprite GetBackStamp(int brandId, int evolutionType, string compatibility)
    {
        if (evolutionType <= Card.Evolution.Dash.GetHashCode())
        {
            return null;
        }
        var cloth = this.GetClothStamp(brandId, evolutionType, compatibility);

        if (cloth != null)
        {
            return cloth.Sprite;
        }

        return null;
    }

    /// <summary>
    /// The detail-screen background stamp exists only for personal or PersonalDash cards with a
    /// non-zero first compatibility entry; every other case, and a failed lookup, returns null.
    /// </summary>
    public Texture GetDetailBgStamp(CardOverAllData cardData)
    {
        if (cardData.Values.Compatibility.ToIntArray()[0] != 0)
        {
            if (cardData.Values.EvolutionType == Card.Evolution.Personal.GetHashCode() || cardData.Values.EvolutionType == Card.Evolution.PersonalDash.GetHashCode())
            {
                var bg = this.OptionGraphicData.GetDetailStamp(cardData.Values.Compatibility);

                if (bg != null)
                {
                    return bg.Texture;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Resource急に解放された場合用関数
    /// </summary>
    public bool CheckEmptyResources(CardOverAllData card, bool isAlsoExpandTex = false, bool isAlsoSound = false)
    {
        // True when any required texture asset is missing; expanded textures count only when
        // isAlsoExpandTex is set.
        var emptyAssets = card.Resource.IsEmpty(Card.CardDataType.All, isAlsoExpandTex);

        if (!emptyAssets)
        {
            // Sound is checked only when the textures are present, since missing textures already
            // make the result true.
            if (isAlsoSound)
            {
                emptyAssets = !IsDownLoadedCpkData(card.Values.CardId);
            }
        }

        return emptyAssets;
    }

    /// <summary>
    /// Returns true as soon as one card has missing resources, and false only when every card is
    /// complete. An empty array returns true because the loop never runs.
    /// </summary>
    public bool CheckEmptyResources(string[] cardIds, bool isAlsoExpandTex = false, bool isAlsoSound = false)
    {
        bool emptyAll = true;

        foreach (var cardId in cardIds)
        {
            // Each id is resolved through GetCardData, so the ids are expected to be in CardList.
            emptyAll = CheckEmptyResources(GetCardData(cardId), isAlsoExpandTex, isAlsoSound);
            if (emptyAll)
            {
                break;
            }
        }

        return emptyAll;
    }

    /// <summary>
    /// Same any-missing rule as the id overload, except that the voice check is applied only to
    /// cards whose detail data says they have a voice.
    /// </summary>
    public bool CheckEmptyResources(CardOverAllData[] cards, bool isAlsoExpandTex = false, bool isAlsoSound = false)
    {
        bool emptyAll = true;

        foreach (var card in cards)
        {
            emptyAll = CheckEmptyResources(card, isAlsoExpandTex, isAlsoSound && card.DetailData.HasVoice);
            if (emptyAll)
            {
                break;
            }
        }

        return emptyAll;
    }

    /// <summary>
    /// カードのデータを取得
    /// </summary>
    public CardOverAllData GetCardData(string cardId)
    {
        // Linear search by exact, case-sensitive id; returns null when the id is not owned.
        return CardList.FirstOrDefault(x => x.Values.CardId == cardId);
    }

    public CardIconController CreateBaseCardIcon()
    {
        return ResourceManager.LoadObject<CardIconController>(CardDataManager.baseCardPath);
    }

    public Animator CreateCardOutline(bool isNormal = false)
    {
        // isNormal chooses the CardOutline animator; otherwise the CardOutlineA variant is loaded.
        return isNormal ? ResourceManager.LoadObject<Animator>(cardOutline) : ResourceManager.LoadObject<Animator>(cardOutlineA);
    }

    /// <summary>
    /// Sums PileCount, so duplicate copies count: two entries with piles of 3 and 1 give 4.
    /// </summary>
    public int TotalCardCount()
    {
        var cardCount = 0;
        foreach (var card in this.CardList)
        {
            cardCount += card.Values.PileCount;
        }
        return cardCount;
    }

    /// <summary>
    /// CanShowDetail is cleared at once, before any network request, and comes back in
    /// CreateDetailPopUp or when the detail request fails.
    /// </summary>
    public void ShowDetail(CardOverAllData cardData, Card.MenuPopUp popUpType, Action onClose = null)
    {
        this.CanShowDetail = false;

        // 該当カードの表示に必要なデータを追加でサーバから取得して表示
        if (Menu.CurMenuType == MenuType.CardRelease || Menu.CurMenuType == MenuType.CollectionList || Menu.CurMenuType == MenuType.Home || Menu.CurMenuType == MenuType.Gacha)
        {
            this.CreateDetailPopUp(cardData, popUpType, onClose);
        }
        else
        {
            this.SetDetailData(cardData, () =>
            {
                this.CreateDetailPopUp(cardData, popUpType, onClose);
            });
        }
    }

    /// <summary>
    /// Sets CanShowDetail back to true before the sprite load starts, so the flag is restored even
    /// if the load fails and no popup opens.
    /// </summary>
    private void CreateDetailPopUp(CardOverAllData cardData, Card.MenuPopUp popUpType, Action onClose)
    {
        this.CanShowDetail = true;
        // Normalリソースがない場合ロードする
        this.LoadNormalSprites(cardData, isSucceeded =>
        {
            // Without the normal textures the popup cannot draw the card, so a download error is
            // shown and nothing opens.
            if (!isSucceeded)
            {
                PopupWindowManager.Error(SystemErrorType.DownloadAsset);
                return;
            }

            this.DetailShowCard = cardData;
            // A new popup replaces the current one unless the open popup is DeckSelectRecommend or
            // PrevDeck; over those two, the detail is stacked with PopUpAdd so returning leaves
            // them intact.
            if (CardPopUpWindow.Instance.CurrentPopUpType == Card.MenuPopUp.None || (CardPopUpWindow.Instance.CurrentPopUpType != Card.MenuPopUp.DeckSelectRecommend && CardPopUpWindow.Instance.CurrentPopUpType != Card.MenuPopUp.PrevDeck))
            {
                //新規作成
                CardPopUpWindow.Instance.PopUp(popUpType, onClose);
            }
            else
            {
                // 重ねて作成
                CardPopUpWindow.Instance.PopUpAdd(popUpType, onClose);
            }
        });
    }

    /// <summary>
    /// Update-or-insert by card_id. An existing entry is updated in place, so references held by
    /// other screens stay valid; an unknown id is appended at the end of CardList. Every
    /// AddValueData overload below follows this same rule for its own response type.
    /// </summary>
    public CardOverAllData AddValueData(NwDataCardEntry.OutParameter.GetCard data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);
        // 同じカードIdのCardOverAllDataがあった場合は新しくCardOverAllDataをnewしない
        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }

        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    public CardOverAllData AddValueData(NwDataGachaPlay.OutParameter.UpdateCard data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);

        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }
        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    public CardOverAllData AddValueData(NwDataPurchasePlayGacha.OutParameter.UpdateCard data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);

        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }
        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }
    public CardOverAllData AddValueData(NwDataPresentGetAll.OutParameter.GetCard data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);

        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }
        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    public CardOverAllData AddValueData(NwDataPresentGet.OutParameter.GetCardData data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);

        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }
        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    public CardOverAllData AddValueData(NwDataCardEnhancePlay.OutParameter.UpdateCard data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);

        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }
        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    public CardOverAllData AddValueData(NwDataCardEvolutionPlay.OutParameter.EvolutionCardData data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);

        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }
        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    public CardOverAllData AddValueData(NwDataLiveResult.OutParameter.ResultData.GetCard data)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);

        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }
        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    /// <summary>
    /// Builds the list from the login response after a full AllReset, so anything held before,
    /// including sort settings and voice source, is discarded.
    /// </summary>
    public void InitSettingDatas(int latestCardVersion, NwDataTitleGetUser.OutParameter.Card[] cardDatas)
    {
        AllReset();
        LatestCardVersion = latestCardVersion;

        // Entries with a pile count of 0 are dropped, so only cards actually held end up in
        // CardList.
        var outCards = cardDatas.Where(x => x.pile_count != 0).ToArray();
        foreach (var card in outCards)
        {
            // Cards are appended without an id lookup, so this relies on AllReset having emptied
            // the list and on the response holding each card id once.
            var newCard = new CardOverAllData();
            newCard.SetValueData(card);
            CardList.Add(newCard);
        }
    }

    /// <summary>
    /// カードのデータを追加して
    /// 重複するIdがあった場合は、
    /// list内にあったデータに対してパラメータを編集する。
    /// </summary>
    private CardOverAllData AddValueData(NwDataCardList.OutParameter.Card data)
    {
        // Used by RefreshCards and SetRefreshAllData for entries in the card list response.
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == data.card_id);
        // 同じカードIdのCardOverAllDataがあった場合は新しくCardOverAllDataをnewしない
        if (card != null)
        {
            card.SetValueData(data);
            return card;
        }

        card = new CardOverAllData();
        card.SetValueData(data);
        this.CardList.Add(card);
        return card;
    }

    /// <summary>
    /// An id not in CardList returns at once, with no request made and finished not invoked.
    /// </summary>
    private void SetDetailData(string cardId, Action finished = null)
    {
        var card = this.CardList.FirstOrDefault(x => x.Values.CardId == cardId);

        if (card == null)
        {
            return;
        }

        NwCmdCardDetail cmdCardDetail = new NwCmdCardDetail(cardId);
        // On success the card's name and detail data are overwritten from the response on the same
        // object, so existing references see the update.
        cmdCardDetail.SucceededEvent = (data) =>
        {
            card.Values.CardName = data.card_data.card_name;
            card.SetDetailData(data.card_data);
        };
        NetworkManager.ExecCmd<NwCmdCardDetail>(cmdCardDetail, (err) =>
        {
            if (err == null)
            {
                if (finished != null)
                {
                    finished.Invoke();
                }

                return;
            }

            // On failure finished is skipped, so the detail popup never opens; CanShowDetail is
            // restored here so the user can try again.
            SingletonClass<CardDataManager>.Instance.CanShowDetail = true;
            NwErrorProcess.Analyze(err);
        });
    }

    /// <summary>
    /// Same request and error handling as the id overload, but works on the given card object even
    /// if it is not in CardList.
    /// </summary>
    private void SetDetailData(CardOverAllData card, Action finished = null)
    {
        NwCmdCardDetail cmdCardDetail = new NwCmdCardDetail(card.Values.CardId);
        cmdCardDetail.SucceededEvent = (data) =>
        {
            card.Values.CardName = data.card_data.card_name;
            card.SetDetailData(data.card_data);
        };
        NetworkManager.ExecCmd<NwCmdCardDetail>(cmdCardDetail, (err) =>
        {
            if (err == null)
            {
                if (finished != null)
                {
                    finished.Invoke();
                }

                return;
            }

            SingletonClass<CardDataManager>.Instance.CanShowDetail = true;
            NwErrorProcess.Analyze(err);
        });
    }

    /// <summary>
    /// Re-requests the card list and, on success, replaces the whole list. A network error retries
    /// the full call through NwErrorProcess.Analyze, and finished runs only when the command
    /// completes without an error.
    /// </summary>
    public void RefreshAllCards(Action finished)
    {
        // Sends the command with an empty id list, unlike RefreshCards, which names the cards to
        // fetch.
        var cmd = new NwCmdCardList(new List<string>());
        cmd.SucceededEvent = (data) =>
        {
            // If the server's card count disagrees with the stored user data, nothing is applied
            // and the user is sent back to the title after the error popup.
            if (GameData.Instance.UserData.CardCount != data.user_data.card_count)
            {
                PopupWindowManager.Error(SystemErrorType.InvalidCardCount, ()=>
                {
                    LoginController.Instance.ReturnTop();
                });
                return;
            }

            SetRefreshAllData(data);
        };
        NetworkManager.ExecCmd(cmd, err =>
        {
            if (err != null)
            {
                NwErrorProcess.Analyze(err, () =>
                {
                    RefreshAllCards(finished);
                });
            }
            else
            {
                finished();
            }
        });
    }

    /// <summary>
    /// Updates only the returned cards through AddValueData, so cards not in the response,
    /// including ones the server no longer lists, stay in CardList unchanged.
    /// </summary>
    public void RefreshCards(string[] cardIds, Action finished)
    {
        var cmd = new NwCmdCardList(cardIds.ToList());
        cmd.SucceededEvent = (data) =>
        {
            if (GameData.Instance.UserData.CardCount != data.user_data.card_count)
            {
                PopupWindowManager.Error(SystemErrorType.InvalidCardCount, ()=>
                {
                    LoginController.Instance.ReturnTop();
                });
                return;
            }

            // Each entry either updates the existing object for its id or appends a new one.
            var outCards = data.card_list;
            foreach (var card in outCards)
            {
                AddValueData(card);
            }
        };
        NetworkManager.ExecCmd(cmd, err =>
        {
            if (err != null)
            {
                NwErrorProcess.Analyze(err, () =>
                {
                    RefreshCards(cardIds, finished);
                });
            }
            else
            {
                finished();
            }
        });
    }

    private void SetRefreshAllData(NwDataCardList.OutParameter outParam)
    {
        // Every existing entry is released and removed first, so each AddValueData call below
        // creates a new CardOverAllData; references taken before the refresh become stale.
        ReleaseAllCard();
        var outCards = outParam.card_list;
        foreach (var card in outCards)
        {
            AddValueData(card);
        }
    }


    #region ロード

    /// <summary>
    /// Fire-and-forget load: a null result is ignored, and the data is stored on the CardList entry
    /// whose id matches assetName exactly.
    /// </summary>
    public void LoadBaseData(string assetName)
    {
        GetBaseData(assetName, (name, data) =>
        {
            if (data == null)
            {
                return;
            }
            // First() throws if no card with this id is in the list when the load finishes.
            var card = this.CardList.Where(x => x.Values.CardId == assetName).First();
            card.Resource.BaseData.Set(data);
        });
    }

    /// <summary>
    /// Stores the loaded base data on the given card and reports success (data not null) to
    /// finishedEvent when one is given.
    /// </summary>
    public void LoadBaseData(CardOverAllData card, Action<bool> finishedEvent = null)
    {
        GetBaseData(card.Values.CardId, (name, data) =>
        {
            if (data != null)
            {
                card.Resource.BaseData.Set(data);
                LHDebug.Log(card.Values.CardId + "BaseData isSet Start");
            }
            if (finishedEvent != null)
            {
                finishedEvent.Invoke(data != null);
            }
        });
    }

    /// <summary>
    /// Evolution suffixes are stripped first, so every evolution of a card shares one asset. For
    /// example, an id ending in "b" loads the file for the id without that last letter. An empty
    /// name returns at once, and finishedEvent is never invoked.
    /// </summary>
    public void GetBaseData(string assetName, Action<string, CardData> finishedEvent)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }

        var path = this.ParseEvolutionCardId(assetName).Item1;
        var newAssetName = string.Format(GameMaster.GetData<AssetName>().CardAPathFormat, path);
        LoaderManager.LoadData<CardData>(newAssetName, path, finishedEvent);
    }

    /// <summary>
    /// Same pattern as LoadBaseData(string), for the normal (CardB) textures.
    /// </summary>
    public void LoadNormalSprites(string assetName)
    {
        GetNormalSprites(assetName, (name, data) =>
        {
            if (data == null)
            {
                return;
            }
            var card = this.CardList.Where(x => x.Values.CardId == assetName).First();
            card.Resource.NormalTexs.Set(data);
        });
    }

    /// <summary>
    /// ShowDetail uses this overload through CreateDetailPopUp; its callback decides whether the
    /// detail popup opens.
    /// </summary>
    public void LoadNormalSprites(CardOverAllData card, Action<bool> finishedEvent = null)
    {
        GetNormalSprites(card.Values.CardId, (name, data) =>
        {
            if (data != null)
            {
                card.Resource.NormalTexs.Set(data);
            }
            if (finishedEvent != null)
            {
                finishedEvent.Invoke(data != null);
            }
        });
    }

    /// <summary>
    /// Like GetBaseData: suffix stripped, CardBPathFormat applied, and nothing is called back for
    /// an empty name.
    /// </summary>
    public void GetNormalSprites(string assetName, Action<string, CardNormalTexturesData> finishedEvent)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }

        var path = this.ParseEvolutionCardId(assetName).Item1;
        var newAssetName = string.Format(GameMaster.GetData<AssetName>().CardBPathFormat, path);
        LoaderManager.LoadData<CardNormalTexturesData>(newAssetName, path, finishedEvent);
    }

    /// <summary>
    /// Unlike the Get methods, there is no empty-name check here; a null result is only logged.
    /// </summary>
    public void LoadExpandSprites(string assetName)
    {
        var fileName = string.Empty;
        var path = this.ParseEvolutionCardId(assetName).Item1;

        fileName = string.Format(GameMaster.GetData<AssetName>().CardCPathFormat, path);
        // The loaded data is stored on the CardList entry with the full, unstripped id, so the
        // card must still be in the list when loading finishes.
        LoaderManager.LoadData<CardExpandTexturesData>(fileName, path, (name, data) =>
        {
            if (data == null)
            {
                LHDebug.Log("AssetBundle is Null.");
                return;
            }

            var card = this.CardList.Where(x => x.Values.CardId == assetName).First();
            card.Resource.ExpandTexs.Set(data);
        });
    }

    /// <summary>
    /// Stores expanded textures on the given card instance directly, with no lookup in CardList.
    /// </summary>
    public void LoadExpandSprites(CardOverAllData card)
    {
        var fileName = string.Empty;
        var path = this.ParseEvolutionCardId(card.Values.CardId).Item1;

        fileName = string.Format(GameMaster.GetData<AssetName>().CardCPathFormat, path);
        LoaderManager.LoadData<CardExpandTexturesData>(fileName, path, (name, data) =>
        {
            if (data == null)
            {
                LHDebug.Log("AssetBundle is Null.");
                return;
            }

            card.Resource.ExpandTexs.Set(data);
        });
    }

    /// <summary>
    /// Callback version of the expanded texture load; an empty name returns without calling
    /// finishedEvent.
    /// </summary>
    public void GetExpandSprites(string assetName, Action<string, CardExpandTexturesData> finishedEvent)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }

        var path = this.ParseEvolutionCardId(assetName).Item1;
        var newAssetName = string.Format(GameMaster.GetData<AssetName>().CardCPathFormat, path);
        LoaderManager.LoadData<CardExpandTexturesData>(newAssetName, path, finishedEvent);
    }

    /// <summary>
    /// Loads home-screen card data through CardHomePathFormat using the suffix-stripped id; an
    /// empty name returns without calling finishedEvent.
    /// </summary>
    public void GetHomeData(string assetName, Action<string,CardDataHome> finishedEvent)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }

        var path = this.ParseEvolutionCardId(assetName).Item1;
        var newAssetName = string.Format(GameMaster.GetData<AssetName>().CardHomePathFormat, path);
        LoaderManager.LoadData<CardDataHome>(newAssetName, path, finishedEvent);
    }
    #endregion

    /// <summary>
    /// If any card lacks base or normal textures, or a voice card lacks its voice data, loading
    /// starts and getAction runs only once everything is present. Otherwise getAction runs at once
    /// in the same call.
    /// </summary>
    public void LoadCardResources(List<CardOverAllData> getCardList, Action<CardOverAllData[]> getAction)
    {
        if (SingletonClass<CardDataManager>.Instance.CheckEmptyResources(getCardList.ToArray(), isAlsoSound: true))
        {
            LoadResources(getCardList);

            // Waits one frame before polling, so the loads started by LoadResources are reflected
            // in LoaderManager.IsLoading before the first check.
            Observable.NextFrame().Subscribe(_ =>
            {
                // Take(1) fires on the first frame the loader is idle, then ends the subscription.
                Observable.EveryUpdate().Where(unit => !LoaderManager.IsLoading).Take(1).Subscribe(unit =>
                {
                    if (!SingletonClass<CardDataManager>.Instance.CheckEmptyResources(getCardList.ToArray(), isAlsoSound: true))
                    {
                        getAction.Invoke(getCardList.ToArray());
                    }
                    else
                    {
                        // Closing the download error popup repeats the whole check-and-load cycle,
                        // with no retry limit.
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                        {
                            LoadCardResources(getCardList, getAction);
                        });
                    }
                });
            });
        }
        else
        {
            getAction.Invoke(getCardList.ToArray());
        }
    }

    public void LoadCardResources(List<GetCardData> getCardList, Action<GetCardData[]> getAction)
    {
        // Resources are checked on the wrapped CardData objects, but getAction receives the
        // original GetCardData entries in their original order.
        var cardList = getCardList.Select(getCard => getCard.CardData).ToList();
        if (SingletonClass<CardDataManager>.Instance.CheckEmptyResources(cardList.ToArray(), isAlsoSound: true))
        {
            LoadResources(cardList);

            Observable.NextFrame().Subscribe(_ =>
            {
                Observable.EveryUpdate().Where(unit => !LoaderManager.IsLoading).Take(1).Subscribe(unit =>
                {
                    if (!SingletonClass<CardDataManager>.Instance.CheckEmptyResources(cardList.ToArray(), isAlsoSound: true))
                    {
                        getAction.Invoke(getCardList.ToArray());
                    }
                    else
                    {
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                        {
                            LoadCardResources(getCardList, getAction);
                        });

                    }
                });
            });
        }
        else
        {
            getAction.Invoke(getCardList.ToArray());
        }
    }

    #region カードリソースをロードする
    /// <summary>
    /// Only cards with missing resources are loaded; for those, base data and normal textures are
    /// both requested even if just one is missing. Expanded textures are never loaded here.
    /// </summary>
    public void LoadResources(List<CardOverAllData> cardList)
    {
        foreach (var card in cardList)
        {
            // Voice cards also have their voice data checked. Expanded textures are not part of
            // this check.
            if (this.CheckEmptyResources(card, isAlsoSound: card.DetailData.HasVoice))
            {
                // These calls return before loading finishes, which is why LoadCardResources polls
                // LoaderManager.IsLoading afterwards.
                this.LoadBaseData(card);
                this.LoadNormalSprites(card);

                if (card.DetailData.HasVoice)
                {
                    DownLoadCpkData(card.Values.CardId);
                }
            }
        }
    }
    #endregion 

    #region カードボイス再生
    /// <summary>
    /// カードボイスのCPKをダウンロードする
    /// </summary>
    public void DownLoadCpkData(string cardId)
    {
        // The voice asset name is the suffix-stripped id, lowercased, put into CardVoiceFormat.
        // IsDownLoadedCpkData and PlayCardVoice build the same name, so all three always refer to
        // the same voice file.
        cardId = ParseEvolutionCardId(cardId).Item1;
        var lowerId = cardId.ToLower();
        var assetName = string.Format(GameMaster.GetData<AssetName>().CardVoiceFormat, lowerId);

        LoaderManager.DownloadCpkData(assetName);
    }

    /// <summary>
    /// Used by CheckEmptyResources for voice cards; every evolution of a card shares the same voice
    /// file.
    /// </summary>
    public bool IsDownLoadedCpkData(string cardId)
    {
        cardId = ParseEvolutionCardId(cardId).Item1;
        var lowerId = cardId.ToLower();
        var assetName = string.Format(GameMaster.GetData<AssetName>().CardVoiceFormat, lowerId);

        return LoaderManager.IsLoadedCpkData(assetName);
    }

    /// <summary>
    /// カードボイス再生
    /// </summary>
    /// <param name="cardId">再生したいカードID</param>
    public void PlayCardVoice(string cardId)
    {
        // The lowercased, suffix-stripped id is both part of the CPK asset name and the cue name
        // that gets played.
        cardId = ParseEvolutionCardId(cardId).Item1;
        var musicName = cardId.ToLower();
        var assetName = string.Format(GameMaster.GetData<AssetName>().CardVoiceFormat, musicName);

        // Only one card voice plays at a time: the previous source is stopped and its cue sheet
        // unbound from the Menu binder before the next one loads.
        if (atomSource != null)
        {
            atomSource.Stop();
            LoaderManager.UnbindCpkSafe(BinderType.Menu, prevAtomSourceName);
            atomSource = null;
            prevAtomSourceName = string.Empty;
        }
        LoaderManager.LoadCpkData(BinderType.Menu, assetName, musicName, isSucceeded =>
        {
            atomSource = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.VOICE, musicName, false);
            atomSource.volume = CriAtom.GetCategoryVolume(SoundCategory.VOICE.ToString());
            // The cue sheet is saved so the next call, which starts another voice, can unbind it.
            prevAtomSourceName = atomSource.cueSheet;
        });
    }
    #endregion

    #region setting
    /// <summary>
    /// Splits a card id into its base id and evolution suffix. Only one trailing character is
    /// removed, and the match ignores case: an id ending in "B" gives the base id plus suffix "b",
    /// taken from the list rather than the input. An id with no suffix, or an empty id, comes back
    /// unchanged with an empty suffix.
    /// </summary>
    public UniRx.Tuple<string, string> ParseEvolutionCardId(string cardId)
    {
        string suffix = string.Empty;
        foreach (var evolutionLastIndex in this.evolutionLastIndexs)
        {
            if (cardId.EndsWith(evolutionLastIndex, StringComparison.OrdinalIgnoreCase))
            {
                suffix = evolutionLastIndex;
                // Removes exactly one character, which assumes every suffix in evolutionLastIndexs
                // is one letter long.
                cardId = cardId.Remove(cardId.Length - 1);
                break;
            }
        }
        return new UniRx.Tuple<string, string>(cardId, suffix);
    }
    #region 並び替え方法
    /// <summary>
    /// 取得日時で並び替える
    /// </summary>
    public void OrderByGetDate(List<CardOverAllData> showCardList, bool isAscendOrder)
    {
        // Sorts the given list in place, unlike the other Order methods, which return new lists.
        // List.Sort is not stable, so cards with equal dates may change their relative order.
        showCardList.Sort((x, y) =>
        {
            // ParseExact with this fixed format throws FormatException for any RegistrationDate
            // not in that exact form.
            var xDate = DateTime.ParseExact(x.Values.RegistrationDate, "yyyy-MM-dd HH:mm:ss", null);
            var yDate = DateTime.ParseExact(y.Values.RegistrationDate, "yyyy-MM-dd HH:mm:ss", null);

            if (isAscendOrder)
            {
                return DateTime.Compare(yDate, xDate);
            }
            else
            {
                return DateTime.Compare(xDate, yDate);
            }
        });
    }

    /// <summary>
    /// レア昇順で並び替える
    /// </summary>
    public List<CardOverAllData> OrderByRarity(List<CardOverAllData> showCardList, bool isAscendOrder)
    {
        // LINQ OrderBy is stable, so cards with the same rarity keep their input order; the same
        // holds for the level, appeal and battle sorts below.
        if (isAscendOrder)
        {
            return showCardList.OrderBy(x => x.Values.Rare).ToList();
        }
        return showCardList.OrderByDescending(x => x.Values.Rare).ToList();
    }

    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているカードのみをレベルを指標にならべる
    /// </summary>
    public List<CardOverAllData> OrderByLevel(List<CardOverAllData> showCardList, bool isAscendOrder)
    {
        if (isAscendOrder)
        {
            return showCardList.OrderBy(x => x.Values.Level).ToList();
        }
        return showCardList.OrderByDescending(x => x.Values.Level).ToList();
    }

    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているアピールの高い順に並び替える
    /// </summary>
    public List<CardOverAllData> OrderByApealPoint(List<CardOverAllData> showCardList, bool isAscendOrder)
    {
        if (isAscendOrder)
        {
            return showCardList.OrderBy(x => x.Values.AppealPoint).ToList();
        }
        return showCardList.OrderByDescending(x => x.Values.AppealPoint).ToList();
    }

    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているバトル値の高い順に並び替える
    /// </summary>
    public List<CardOverAllData> OrderByBattlePoint(List<CardOverAllData> showCardList, bool isAscendOrder)
    {
        if (isAscendOrder)
        {
            return showCardList.OrderBy(x => x.Values.BattlePoint).ToList();
        }
        return showCardList.OrderByDescending(x => x.Values.BattlePoint).ToList();
    }
    #endregion
    #region 絞込方法
    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているカードのみをバーションで絞り込む
    /// </summary>
    public List<CardOverAllData> VersionNarrow(List<CardOverAllData> showCardList, int selectId)
    {
        return showCardList.Where(x => x.Values.Version == selectId).ToList();
    }

    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているカードのみをブランドで絞り込む
    /// </summary>
    public List<CardOverAllData> BrandNarrow(List<CardOverAllData> showCardList, int selectId)
    {
        return showCardList.Where(x => x.Values.Brand == selectId).ToList();
    }

    /// <summary>
    /// トップスとTopsBottomのカテゴリが含まれているかどうかから絞り込む
    /// </summary>
    public List<CardOverAllData> CategoryNarrow(List<CardOverAllData> showCardList, int selectId, bool isIncludeTopsBottoms)
    {
        // When isIncludeTopsBottoms is set, selectId is ignored and both Tops and TopsBottoms
        // cards match; otherwise the category must equal selectId exactly.
        if (isIncludeTopsBottoms)
        {
            return showCardList.Where(x => x.Values.Category == CategoryType.Tops.GetHashCode() || x.Values.Category == CategoryType.TopsBottoms.GetHashCode()).ToList();
        }
        return showCardList.Where(x => x.Values.Category == selectId).ToList();
    }

    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているカードのみをアイドルで絞り込む
    /// </summary>
    public List<CardOverAllData> IdolNarrow(List<CardOverAllData> showCardList, int selectId)
    {
        // A card matches when any of its compatibility entries equals selectId, so multi-idol
        // cards appear under each of their idols.
        return showCardList.Where(x => x.Values.Compatibility.ToIntArray().Count(compatibility => compatibility == selectId) > 0).ToList();
    }

    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているカードのみをジャンルで絞り込む
    /// </summary>
    public List<CardOverAllData> GenreNarrow(List<CardOverAllData> showCardList, int selectId)
    {
        return showCardList.Where(x => x.Values.Genre == selectId).ToList();
    }

    /// <summary>
    /// 絞り込まれたリストの中からユーザーが所持しているカードのみをスタイルから絞り込む
    /// </summary>
    public List<CardOverAllData> StyleNarrow(List<CardOverAllData> showCardList, int selectId)
    {
        // Cards have two style slots, and a match in either one is enough.
        return showCardList.Where(x => x.Values.DressData.StyleId1 == selectId || x.Values.DressData.StyleId2 == selectId).ToList();
    }
    #endregion
    #endregion

    #region Removeメソッド
    /// <summary>
    /// 引数のリストの中から指定カードを削除
    /// </summary>
    public bool ReMove(CardOverAllData data)
    {
        // Resources are released even if the card is not in the list; the return value is false in
        // that case.
        data.ReleaseResourceData();
        return this.cardList.Remove(data);
    }
    /// <summary>
    /// 全てのカードを解放する
    /// </summary>
    public void ReleaseAllCard()
    {
        // Each card's data is released while the list still holds them all, then the slots are
        // cleared.
        foreach (var card in CardList)
        {
            card.ReleaseAllData();
        }

        for (int i = 0; i < CardList.Count; i++)
        {
            CardList[i] = null;
        }

        CardList.Clear();
    }

    /// <summary>
    /// Frees loaded assets only; the entries and their values stay in CardList, so the assets can
    /// be loaded again later.
    /// </summary>
    public void ReleaseAllCardResourceDatas()
    {
        foreach (var card in CardList)
        {
            card.ReleaseResourceData();
        }
    }
    /// <summary>
    /// 引数のリストの中からCardoverallDataのみ解放しメソッド呼び出し時にnullを入れてください
    /// </summary>
    public void ReleaseCardDatas(CardOverAllData[] cardDatas)
    {
        // Arrays are passed by reference, so the caller's array is left holding nulls after each
        // entry is released.
        for (int i = 0; i < cardDatas.Length; i++)
        {
            cardDatas[i].ReleaseAllData();
            cardDatas[i] = null;
        }
        cardDatas = null;
    }
    #endregion

    /// <summary>
    /// 全ての設定値をクリア
    /// </summary>
    private void AllReset()
    {
        // Cards are released before the list is cleared, so no loaded assets are left on entries
        // that are dropped.
        if (CardList.Count > 0)
        {
            foreach (var card in CardList)
            {
                card.ReleaseAllData();
            }
            CardList.Clear();
        }

        if (CodeIdList.Count > 0)
        {
            CodeIdList.Clear();
        }

        // Puts the manager back to its constructed state, with detail popups allowed again and no
        // skill or enhance selection.
        LatestCardVersion = 0;
        CanShowDetail = true;
        this.skillDetailShowId = string.Empty;
        this.enhanceId = string.Empty;
        // Nulling the sort settings makes the lazy properties create fresh defaults on their next
        // read.
        this.defaultSortSetting = null;
        this.tableSortSetting = null;
        this.selectSynthesisSortSetting = null;
        this.atomSource = null;
    }
}
