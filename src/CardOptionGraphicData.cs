/*
 * A ScriptableObject asset holding per-character card graphics: stamps, evolution messages, detail
 * stamps and personal backgrounds, found by compatibility or illustration ID. It also holds
 * per-brand evolution stamps. Each character lookup returns the first entry whose key matches, or
 * null when none matches. The brand table is built on the first GetBrandStamp call. It grows to
 * one entry per brand plus entry 0, which acts as the template for sprite type and placement. Each
 * new entry takes its sprite from BrandDataManager.
 */
using System;
using UniLinq;
using UnityEngine;

public class CardOptionGraphicData : ScriptableObject
{
    /// <summary>
    /// One character's graphics as set in the inspector. Most lookups use Compatibility as the key;
    /// the evolution message lookup uses IllustId.
    /// </summary>
    [Serializable]
    public class CardEvolutionData
    {
        [SerializeField]
        private string name;
        [SerializeField]
        private string compatibility;
        [SerializeField]
        private string illustId;
        [SerializeField]
        private CardPlaceSetting.CardPlace[] personalRarityMessages;
        [SerializeField]
        private CardPlaceSetting.CardPlace personalStamp;
        [SerializeField]
        private CardPlaceSetting.CardPlace evolutionMessage;
        [SerializeField]
        private CardPlaceSetting.CardDetailPlace detailStamp;
        [SerializeField]
        private Texture personalBg;

        public string Compatibility
        {
            get { return compatibility; }
        }

        public string IllustId
        {
            get { return illustId; }
        }
        public CardPlaceSetting.CardPlace[] PersonalRarityMessages
        {
            get { return personalRarityMessages; }
        }

        public CardPlaceSetting.CardPlace PersonalStamp
        {
            get { return personalStamp; }
        }

        public CardPlaceSetting.CardPlace EvolutionMessage
        {
            get { return evolutionMessage; }
        }

        public CardPlaceSetting.CardDetailPlace DetailStamp
        {
            get { return detailStamp; }
        }

        public Texture PersonalBackGround
        {
            get { return personalBg; }
        }
    }

    [Serializable]
    public class CardBrandEvolutionData
    {

        [SerializeField]
        private int brandId;
        [SerializeField]
        private CardPlaceSetting.CardPlace brandStamp;

        /// <summary>
        /// Builds a new CardPlace from the sprite, sprite type and position rather than taking an
        /// existing one. InitBrandData uses it to create each brand entry.
        /// </summary>
        public CardBrandEvolutionData(int brandId, Sprite sprite, CardPlaceSetting.CardSpriteType spriteType, Vector2 place)
        {
            this.brandId = brandId;
            this.brandStamp = new CardPlaceSetting.CardPlace();
            this.brandStamp.Sprite = sprite;
            this.brandStamp.SpriteType = spriteType;
            this.brandStamp.Place = place;
        }

        public int BrandId
        {
            get { return brandId; }
        }

        public CardPlaceSetting.CardPlace BrandStamp
        {
            get { return brandStamp; }
        }
    }


    [SerializeField]
    private CardEvolutionData[] charaCardOptionDatas;
    [SerializeField]
    private CardBrandEvolutionData[] brandCardOptionDatas;

    /// <summary>
    /// Not serialized, so it starts false each time the asset is loaded, and the brand table is
    /// rebuilt on the first GetBrandStamp after a load.
    /// </summary>
    private bool isInitBrandData = false;

    /// <summary>
    /// パーソナルカードのスタンプデータを取得
    /// </summary>
    /// <param name="compatibility">相性</param>
    public CardPlaceSetting.CardPlace GetPersonalStamp(string compatibility)
    {
        // When several entries share a compatibility, only the first one in the array is ever
        // returned.
        var result = charaCardOptionDatas.FirstOrDefault(data => { return data.Compatibility == compatibility; });
        if (null != result)
        {
            return result.PersonalStamp;
        }

        return null;
    }

    /// <summary>
    /// ブランドのスタンプ画像を取得
    /// </summary>
    public CardPlaceSetting.CardPlace GetBrandStamp(int brandId)
    {
        this.InitBrandData();
        // After InitBrandData, entries exist for brand IDs 0 through BrandDataCount. The lookup
        // dereferences its match directly, so brandId is expected to be in that range.
        var result = this.brandCardOptionDatas.FirstOrDefault((data) => { return data.BrandId == brandId; }).BrandStamp;
        return result;
    }

    /// <summary>
    /// パーソナルカードの進化メッセージデータを取得(レアリティ別で返す)
    /// </summary>
    /// <param name="compatibility">相性</param>
    /// <param name="rareId">レアリティID</param>
    public CardPlaceSetting.CardPlace GetPersonalMessage(string compatibility, int rareId)
    {
        var result = charaCardOptionDatas.FirstOrDefault(data => { return data.Compatibility == compatibility; });
        // Messages start at rarity 2, so rareId 3 reads index 1. With rareId below 2 there is no
        // message and null is returned.
        if (null != result && null != result.PersonalRarityMessages && rareId >= 2 && result.PersonalRarityMessages.Length > rareId - 2)
        {
            return result.PersonalRarityMessages[rareId - 2];
        }

        return null;
    }

    /// <summary>
    /// 通常カードの進化メッセージを取得
    /// </summary>
    /// <param name="illustId">イラストID</param>
    public CardPlaceSetting.CardPlace GetEvolutionMessage(string illustId)
    {
        // Unlike the other lookups, this one matches on illustration ID rather than compatibility.
        var result = charaCardOptionDatas.FirstOrDefault(data => { return data.IllustId == illustId; });
        if (null != result)
        {
            return result.EvolutionMessage;
        }

        return null;
    }


    /// <summary>
    /// 通常カード詳細画面のスタンプデータを取得
    /// </summary>
    /// <param name="compatibility">相性</param>
    public CardPlaceSetting.CardDetailPlace GetDetailStamp(string compatibility)
    {
        var result = charaCardOptionDatas.FirstOrDefault(data => { return data.Compatibility == compatibility; });
        if (null != result)
        {
            return result.DetailStamp;
        }

        return null;
    }

    /// <summary>
    /// パーソナルカードの背景画像を取得
    /// </summary>
    /// <param name="compatibility">相性</param>
    public Texture GetPersonalBackGround(string compatibility)
    {
        var result = charaCardOptionDatas.FirstOrDefault(data => { return data.Compatibility == compatibility; });
        if (null != result)
        {
            return result.PersonalBackGround;
        }

        return null;
    }

    private void InitBrandData()
    {
        if (this.isInitBrandData)
        {
            return;
        }

        // With BrandDataCount 4, the array becomes 5 long and the loop fills indices 1 to 4. Entry
        // 0 is kept, and any entries past the new length are dropped.
        Array.Resize(ref this.brandCardOptionDatas, SingletonClass<BrandDataManager>.Instance.BrandDataCount + 1);
        for (int i = 1; i < this.brandCardOptionDatas.Length; i++)
        {
            BrandData brandData = SingletonClass<BrandDataManager>.Instance.GetBrandData(i);
            // Entry 0 supplies the sprite type and placement for every brand, so it must be set in
            // the asset. The brand ID is the array index.
            this.brandCardOptionDatas[i] = new CardBrandEvolutionData(i, brandData.EvolutionStampSprite, brandCardOptionDatas[0].BrandStamp.SpriteType,
                brandCardOptionDatas[0].BrandStamp.Place);
        }

        this.isInitBrandData = true;
    }
}
