/*
 * Holds a deck's id and its four card ids, one per part (accessory, tops, bottoms, shoes), and
 * resolves them into card data. Card ids can be set all at once, from an array indexed by
 * PartsType, or per category, where a combined top-and-bottom card goes into the tops slot.
 * GetDeckCards does the lookups through CardDataManager. It treats a combined tops card as
 * covering bottoms and leaves that slot null, and it may write a default bottoms id back into the
 * object.
 */
using UnityEngine;

/// <summary>
/// デッキ編成/カード情報 データクラス
/// </summary>
public class DeckCardData
{
    public int DeckId
    {
        get;
        set;
    }

    public string AccessoryCardId
    {
        get;
        set;
    }

    public string TopsCardId
    {
        get;
        set;
    }

    public string BottomsCardId
    {
        get;
        set;
    }

    public string ShoesCardId
    {
        get;
        set;
    }
   
    /// <summary>
    /// Maps a deck part to the character mesh it dresses; any other value falls back to Head.
    /// </summary>
    public static GameUnit.CharaMeshType GetMeshType(PartsType deckCategory)
    {
        var type = GameUnit.CharaMeshType.Head;

        switch (deckCategory) {
            case PartsType.Accessory:
                type = GameUnit.CharaMeshType.Accessory;
                break;
            
            case PartsType.Tops:
                type =  GameUnit.CharaMeshType.TopWear;
                break;

            case PartsType.Bottoms:
                type =  GameUnit.CharaMeshType.BottomWear;
                break;

            case PartsType.Shoes:
                type =  GameUnit.CharaMeshType.Shoes;
                break;
        }

        return type;
    }

    #region runFunctionMethod

    /// <summary>
    /// Resets to deck 0 with empty ids rather than null, so later comparisons and lookups get
    /// strings.
    /// </summary>
    public void Init()
    {
        DeckId = 0;
        AccessoryCardId = string.Empty;
        TopsCardId = string.Empty;
        BottomsCardId = string.Empty;
        ShoesCardId = string.Empty;
    }

    public void Set(int deckId, string accessoryCardId, string topsCardId, string bottomsCardId, string shoesCardId)
    {
        DeckId = deckId;
        AccessoryCardId = accessoryCardId;
        TopsCardId = topsCardId;
        BottomsCardId = bottomsCardId;
        ShoesCardId = shoesCardId;
    }

    /// <summary>
    /// The array needs an entry at each PartsType index read here.
    /// </summary>
    public void Set(int deckId, string[] cardIdList)
    {
        DeckId = deckId;
        AccessoryCardId = cardIdList[(int)PartsType.Accessory];
        TopsCardId = cardIdList[(int)PartsType.Tops];
        BottomsCardId = cardIdList[(int)PartsType.Bottoms];
        ShoesCardId = cardIdList[(int)PartsType.Shoes];
    }

    /// <summary>
    /// Replaces all four cards but keeps DeckId.
    /// </summary>
    public void Set(string accessoryCardId, string topsCardId, string bottomsCardId, string shoesCardId)
    {
        AccessoryCardId = accessoryCardId;
        TopsCardId = topsCardId;
        BottomsCardId = bottomsCardId;
        ShoesCardId = shoesCardId;
    }

    /// <summary>
    /// A TopsBottoms card goes into TopsCardId and leaves BottomsCardId as it was; a category
    /// without a case changes nothing.
    /// </summary>
    public void Set(CategoryType category, string cardId)
    {
        switch (category) {
            case CategoryType.Accessory:
                AccessoryCardId = cardId;
                break;
            
            case CategoryType.Tops:
            case CategoryType.TopsBottoms:
                TopsCardId = cardId;
                break;
            
            case CategoryType.Bottoms:
                BottomsCardId = cardId;
                break;
            
            case CategoryType.Shoes:
                ShoesCardId = cardId;
                break;
        }
    }

    /// <summary>
    /// A part without a case gives an empty string.
    /// </summary>
    public string GetCardId(PartsType deckCategory)
    {
        var cardId = string.Empty;

        switch (deckCategory) {
            case PartsType.Accessory:
                cardId = AccessoryCardId;
                break;
            
            case PartsType.Tops:
                cardId = TopsCardId;
                break;
            
            case PartsType.Bottoms:
                cardId = BottomsCardId;
                break;
            
            case PartsType.Shoes:
                cardId = ShoesCardId;
                break;
        }

        return cardId;
    }

    /// <summary>
    /// Returns four slots indexed by PartsType. TopsCardId must resolve to card data, since its
    /// category is read without a null check.
    /// </summary>
    public CardOverAllData[] GetDeckCards()
    {
        var cards = new CardOverAllData[4];
        cards[(int)PartsType.Accessory] = SingletonClass<CardDataManager>.Instance.GetCardData(AccessoryCardId);
        cards[(int)PartsType.Tops] = SingletonClass<CardDataManager>.Instance.GetCardData(TopsCardId);
        
        if (cards[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms) {
            cards[(int)PartsType.Bottoms] = null;
        } else {
            // An empty bottoms id is replaced in the object itself by the default, so this getter
            // also changes state.
            if(string.IsNullOrEmpty(BottomsCardId)) {
                BottomsCardId = SingletonClass<DeckDataManager>.Instance.DefaultBottomsCardId;
            }

            cards[(int)PartsType.Bottoms] = SingletonClass<CardDataManager>.Instance.GetCardData(BottomsCardId);
        }

        cards[(int)PartsType.Shoes] = SingletonClass<CardDataManager>.Instance.GetCardData(ShoesCardId);
        return cards;
    }

    public bool HasTopsAndBottomsCard()
    {
        // Builds the whole card array only to read the tops category.
        return (GetDeckCards()[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms);
    }

    public bool CheckInclude(string cardId)
    {
        // An empty cardId matches any empty slot, for example in a deck right after Init.
        return (this.AccessoryCardId == cardId || this.TopsCardId == cardId
            || this.BottomsCardId == cardId || this.ShoesCardId == cardId);
    }

    #endregion
}
