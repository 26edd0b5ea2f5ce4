/*
 * Groups one card's data with its basic and expanded texture data, each created as a
 * ScriptableObject instance when the bundle is constructed. Release passes on to each part that is
 * not null, and IsEmpty reports emptiness for one part or for the combined set, where the expanded
 * textures count only when the caller asks.
 */
using UnityEngine;
using Card;

/// <summary>
/// カードバンドル情報クラス
/// </summary>
public class CardBundleData
{
    //=================================================
    // private 変数

    private CardData baseData;              // カード情報
    private CardNormalTexturesData normalTexs;      // 基本テクスチャ情報
    private CardExpandTexturesData expandTexs;      // 拡張テクスチャ情報

    /// <summary>
    /// カード情報プロパティ
    /// </summary>
    public CardData BaseData
    {
        get
        {
            return baseData;
        }

        private set
        {
            baseData = value;
        }
    }

    /// <summary>
    /// 基本テクスチャ情報プロパティ
    /// </summary>
    public CardNormalTexturesData NormalTexs
    {
        get
        {
            return normalTexs;
        }

        private set
        {
            normalTexs = value;
        }
    }

    /// <summary>
    /// 拡張テクスチャプロパティ
    /// </summary>
    public CardExpandTexturesData ExpandTexs
    {
        get
        {
            return expandTexs;
        }

        private set
        {
            expandTexs = value;
        }
    }

    //=================================================
    // 関数

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CardBundleData()
    {
        BaseData = ScriptableObject.CreateInstance<CardData>();
        // Only the card data goes through Release right after creation; the two texture objects
        // are kept as created.
        BaseData.Release();

        NormalTexs = ScriptableObject.CreateInstance<CardNormalTexturesData>();
        ExpandTexs = ScriptableObject.CreateInstance<CardExpandTexturesData>();
    }

    /// <summary>
    /// 解放処理
    /// </summary>
    public void Release()
    {
        // Each part is checked on its own, so a null part is skipped while the others are still
        // released.
        if (BaseData != null)
        {
            BaseData.Release();
        }

        if (NormalTexs != null)
        {
            NormalTexs.Release();
        }

        if (ExpandTexs != null)
        {
            ExpandTexs.Release();
        }
    }

    /// <summary>
    /// 空チェック
    /// </summary>
    /// <param name="type">データタイプ</param>
    /// <param name="isAlsoExpandTex">拡張テクスチャフラグ</param>
    /// <returns>true=empty false=not empty</returns>
    public bool IsEmpty(Card.CardDataType type, bool isAlsoExpandTex = false)
    {
        // A type value not matched by any case leaves this false, so it is reported as not empty.
        bool result = false;

        switch (type)
        {
            // カード
            case Card.CardDataType.CardA:
                result = BaseData.IsEmpty();
                break;

            // 基本テクスチャ
            case Card.CardDataType.CardB:
                result = NormalTexs.IsEmpty();
                break;

            // 拡張テクスチャ
            case Card.CardDataType.CardC:
                result = ExpandTexs.IsEmpty();
                break;

            // 全データ
            case Card.CardDataType.All:
                if (isAlsoExpandTex)
                {
                    // Any one empty part makes the whole bundle empty; with || the later checks
                    // are skipped once one returns true, e.g. filled card data and empty basic
                    // textures give true without checking the expanded ones.
                    result = BaseData.IsEmpty() || NormalTexs.IsEmpty() || ExpandTexs.IsEmpty();
                }
                else
                {
                    // Expanded textures are ignored here, so filled card data and basic textures
                    // give false even when the expanded set is empty.
                    result = BaseData.IsEmpty() || NormalTexs.IsEmpty();
                }
                break;
        }
        return result;
    }
}
