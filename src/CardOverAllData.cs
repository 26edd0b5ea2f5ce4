/*
 * Holds everything known about one card as four parts (resource, values, detail and skill data)
 * and fills them from many server response shapes. Each SetValueData overload maps one response
 * type onto CardValueData.Set and, where the response has them, onto dress and skill data, writing
 * into the instance's existing parts, so those parts must exist when it is called. Derived
 * properties read the value part: they rank rarity against the cached enum arrays, match
 * compatibility against the user's current type from GameData, and map the category to a part
 * type. The copy constructor and SetCopyData rebuild the parts from another card. ReleaseAllData
 * clears them, after which members that read a part without a null check will throw.
 */
using System.Linq;

/// <summary>
/// カード情報.
/// </summary>
public class CardOverAllData
{
	/// <summary>レアリティ.</summary>
	private static Card.Rarity[] rarities;

	/// <summary>ベースレアリティ.</summary>
	private static Card.BaseRarity[] baseRarities;

	/// <summary>リソースデータ.</summary>
	private CardBundleData resourceData;

	/// <summary>値データ.</summary>
	private CardValueData valueData;

	/// <summary>追加データ.</summary>
	private CardDetailData detailData;

	/// <summary>スキルの値データ.</summary>
	private CardSkillData cardSkillData;

	//--------------------------------------------------
	/// <summary>レアリティ列挙体.</summary>
	public static Card.Rarity[] Rarities
	{
		// Filled on first read and reused afterwards; BaseRarity searches this array only by
		// member name, so its order does not affect that lookup.
		get { return rarities ?? (rarities = System.Enum.GetValues(typeof(Card.Rarity)).Cast<Card.Rarity>().ToArray()); }
	}

	/// <summary>基礎レアリティ列挙体.</summary>
	public static Card.BaseRarity[] BaseRarities
	{
		// Enum.GetValues sorts members by their underlying value (as unsigned numbers), so this
		// array is ascending, which the early-break loops in RarityId and BaseRarity depend on.
		get { return baseRarities ?? (baseRarities = System.Enum.GetValues(typeof(Card.BaseRarity)).Cast<Card.BaseRarity>().ToArray()); }
	}

	/// <summary>リソースデータ.</summary>
	public CardBundleData Resource
	{
		get { return this.resourceData; }
	}

	/// <summary>値データ.</summary>
	public CardValueData Values
	{
		get { return this.valueData;  }
	}

	/// <summary>追加データ.</summary>
	public CardDetailData DetailData
	{
		get { return this.detailData; }
	}

	/// <summary>スキルの値データ.</summary>
	public CardSkillData SkillValues
	{
		get { return this.cardSkillData; }
	}

	/// <summary>Pileが入っている場所.</summary>
	public int PileIndex { get; set; }

	/// <summary>主の相性に合ってるかどうか.</summary>
	public bool IsMatchOshimen
	{
		get
		{
			// Without value data there is nothing to match, so the result is false; this also lets
			// IsMatchPersonal stop before it reads Values.
			if (this.Values == null) { return false; }
			// The compatibility string is turned into integers, and the card matches when at least
			// one of them equals the underlying value of the user's OshimenType, which is read
			// again on every call. For example, entries 2 and 5 checked against a type worth 5
			// give a count of 1, so the result is true.
			return this.Values.Compatibility.ToIntArray().Count((int compatibility) =>
			{
				return compatibility == SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode();
			}) > 0;
		}
	}

	/// <summary>パーソナルに合ってるかどうか.</summary>
	public bool IsMatchPersonal
	{
		get
		{
			// True only when the compatibility matches and the evolution type is Personal or
			// PersonalDash; because IsMatchOshimen is checked first, a null Values returns false
			// here instead of throwing.
			return (IsMatchOshimen
					&& (this.Values.EvolutionType == Card.Evolution.Personal.GetHashCode() || this.Values.EvolutionType == Card.Evolution.PersonalDash.GetHashCode()));
		}
	}

	/// <summary>レアリティのID.</summary>
	public int RarityId
	{
		get
		{
			// Stays 1 when Values is null or when Rare is below the first base rarity, because the
			// loop then breaks before it assigns anything.
			int result = 1;
			if (this.Values != null)
			{
				// Walks the ascending base rarities, keeps the index of the last one not above
				// Rare and stops at the first larger one; the bound Length - 1 leaves out the last
				// entry, so the result is at most Length - 2. If the members were worth 0, 10, 20
				// and 30 and Rare were 25, indices 0, 1 and 2 would pass and the result would be
				// 2.
				for (int cnt = 0; cnt < CardOverAllData.BaseRarities.Length - 1; cnt++)
				{
					if (this.Values.Rare >= CardOverAllData.BaseRarities[cnt].GetHashCode())
					{
						result = cnt;
					}
					else
					{
						break;
					}
				}
			}
			return result;
		}
	}

	/// <summary>ネットワークから取得するレアリティの変数から、適したレアリティ型に変換.</summary>
	public Card.Rarity BaseRarity
	{
		get
		{
			// None is returned when there is no value data.
			Card.Rarity result = Card.Rarity.None;
			if (this.Values != null)
			{
				// Starts at None so that a Rare below every listed value still maps to a name;
				// unlike RarityId, this loop includes the last entry.
				Card.BaseRarity minHigh = Card.BaseRarity.None;
				// If the members were worth 0, 10 and 20 and Rare were 15, the loop would keep the
				// member worth 10 and stop at the one worth 20.
				for (int cnt = 0; cnt < CardOverAllData.BaseRarities.Length; cnt++)
				{
					if (this.Values.Rare >= CardOverAllData.BaseRarities[cnt].GetHashCode())
					{
						minHigh = CardOverAllData.BaseRarities[cnt];
					}
					else
					{
						break;
					}
				}
				// Converts between the two enums by member name, so every BaseRarity name reached
				// here needs a Card.Rarity with the same name, or First throws
				// InvalidOperationException.
				result = CardOverAllData.Rarities.First((Card.Rarity rarity) => rarity.ToString() == minHigh.ToString());
			}
			return result;
		}
	}

	/// <summary>限界突破タイプかどうか.</summary>
	/// <returns>限界突破タイプならtrue、そうでないならfalse.</returns>
	public bool IsLimitBreak
	{
		get
		{
			// Reads Values without a null check, so value data must be present; Dash,
			// EvolutionDash and PersonalDash count as limit break, compared by underlying value.
			return (this.Values.EvolutionType == Card.Evolution.Dash.GetHashCode()
					|| this.Values.EvolutionType == Card.Evolution.EvolutionDash.GetHashCode()
					|| this.Values.EvolutionType == Card.Evolution.PersonalDash.GetHashCode());
		}
	}

	//--------------------------------------------------
	/// <summary>コンストラクタ.</summary>
	public CardOverAllData()
	{
		// Every part starts as an empty instance so that the SetValueData and SetDetailData
		// overloads can write into it straight away.
		this.resourceData = new CardBundleData();
		this.valueData = new CardValueData();
		this.detailData = new CardDetailData();
		this.cardSkillData = new CardSkillData();
	}

	/// <summary>コピーコンストラクタ.</summary>
	public CardOverAllData(CardOverAllData cardData)
	{
		// Builds new value, detail and skill parts from the source but takes the source's Resource
		// as it is; cardData and its Values must not be null, because both are read without
		// checks.
		this.valueData = new CardValueData();
		this.detailData = new CardDetailData(cardData.DetailData);
		// Skill data stays null when the source has none, so the copy keeps that state.
		this.cardSkillData = cardData.SkillValues == null ? null : new CardSkillData();
		this.resourceData = cardData.Resource;
		// Set(CardValueData) carries neither DressData nor PossesionType, so dress data is
		// assigned in the next step and PossesionType keeps the new object's default of 0.
		this.valueData.Set(cardData.Values);
		// The dress object is shared with the source; its properties can only be set through its
		// constructor.
		this.valueData.SetDressData(cardData.Values.DressData);
		if (this.cardSkillData != null)
		{
			this.cardSkillData.Set(cardData.SkillValues.SkillId, cardData.SkillValues.SkillLevel, cardData.SkillValues.MaxSkillLevel);
		}
	}

	/// <summary>リネージュカードか.</summary>
	/// <param name="cardId">カードID.</param>
	/// <returns>リネージュカードならtrue、そうでないならfalse.</returns>
	public bool IsLineage(string cardId)
	{
		return string.Equals(SingletonClass<CardDataManager>.Instance.ParseEvolutionCardId(this.Values.CardId).Item1, cardId);
	}

	/// <summary>値データのみコピー.</summary>
	public void SetCopyData(CardOverAllData cardData)
	{
		// Same steps as the copy constructor, applied to an existing instance. All four parts are
		// replaced, so references taken earlier from Values, DetailData or SkillValues keep
		// pointing at the old objects, and PileIndex is left untouched.
		this.valueData = new CardValueData();
		this.detailData = new CardDetailData(cardData.DetailData);
		this.cardSkillData = cardData.SkillValues == null ? null : new CardSkillData();
		this.resourceData = cardData.Resource;
		this.valueData.Set(cardData.Values);
		this.valueData.SetDressData(cardData.Values.DressData);
		if (this.cardSkillData != null)
		{
			this.cardSkillData.Set(cardData.SkillValues.SkillId, cardData.SkillValues.SkillLevel, cardData.SkillValues.MaxSkillLevel);
		}
	}

	/// <summary>他のカード情報から値データを加工する.</summary>
	/// <param name="cardData">コピー元のカード情報.</param>
	public void SetValueData(CardOverAllData cardData)
	{
		// Unlike SetCopyData, this writes into the current parts instead of replacing them, so
		// references taken earlier from Values stay current.
		this.valueData.Set(cardData.Values);
		this.valueData.SetDressData(cardData.Values.DressData);
		// When the source has skill data, this card's own skill part must exist; when the source
		// has none, the current skill values are left as they were.
		if (cardData.SkillValues != null)
		{
			this.cardSkillData.Set(cardData.SkillValues.SkillId, cardData.SkillValues.SkillLevel, cardData.SkillValues.MaxSkillLevel);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataTitleGetUser.OutParameter.Card nwData)
	{
		// Uses the overload that also takes is_lock, so the lock state comes from this response;
		// the dress_data block is read without a null check and must be present.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id, nwData.illust_chara_id, nwData.evolution_type
						   , nwData.is_lock, nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));
		NwDataTitleGetUser.OutParameter.Card.SkillData skillData = nwData.skill_data;
		if (skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
		else
		{
			// This is the only overload that clears skill data when the response has none.
			// Afterwards, the skill-writing overloads need a new CardSkillData, which only the
			// constructors and SetCopyData create.
			this.cardSkillData = null;
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataCardList.OutParameter.Card nwData)
	{
		// Same mapping as the user response, including is_lock, but a missing skill_data leaves
		// the previous skill values in place.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id, nwData.illust_chara_id, nwData.evolution_type
						   , nwData.is_lock, nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));
		NwDataCardList.OutParameter.Card.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataCardEntry.OutParameter.GetCard nwData)
	{
		// This response has no illustration id, evolution type or lock state: the first two are
		// written as an empty string and 0, and the overload without isLock leaves IsLock
		// unchanged.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id, string.Empty, 0, nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));
		NwDataCardEntry.OutParameter.GetCard.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataCardCollectionList.OutParameter.Card nwData)
	{
		// Collection entries carry a name and a possession type but no level, series, date, pile
		// count, costume or battle point; those fields keep their earlier values, and no dress
		// data is set.
		this.valueData.Set(nwData.card_id, nwData.card_name, nwData.version, nwData.category, nwData.genre, nwData.brand_id
						   , nwData.rare, nwData.ap, nwData.compatibility, nwData.possession_type
						   , nwData.illust_chara_id, nwData.evolution_type);
		// The skill text arrives on the card itself, so detail data is filled here with 0 as the
		// next experience value.
		this.detailData.Set(nwData.card_id, 0, nwData.skill_name, nwData.skill_description, nwData.has_voice, nwData.evolution_data);
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataGachaPlay.OutParameter.UpdateCard nwData)
	{
		// This response has no lock state, so IsLock keeps its previous value.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id, nwData.illust_chara_id, nwData.evolution_type
						   , nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));

		NwDataGachaPlay.OutParameter.UpdateCard.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataPurchasePlayGacha.OutParameter.UpdateCard nwData)
	{
		// Same mapping as the gacha update overload above.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id, nwData.illust_chara_id, nwData.evolution_type
						   , nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));

		NwDataPurchasePlayGacha.OutParameter.UpdateCard.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataCardEvolutionPlay.OutParameter.EvolutionCardData nwData)
	{
		// Evolution results map the same way, leaving IsLock and any missing skill block as they
		// were.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id, nwData.illust_chara_id, nwData.evolution_type
						   , nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));

		NwDataCardEvolutionPlay.OutParameter.EvolutionCardData.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataGachaPlay.OutParameter.GetCard nwData)
	{
		// A newly drawn card has no owned state yet, so fixed values fill the gaps: version 0,
		// level 1, series 0, an empty date, pile count 1 and costume 0, with the name taken from
		// the response. Battle point, lock and dress data are not touched.
		this.valueData.Set(nwData.card_id, nwData.card_name, 0, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, 1, nwData.max_level, 0, string.Empty
						   , 1, 0, nwData.illust_chara_id, nwData.evolution_type);
		NwDataGachaPlay.OutParameter.GetCard.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			// The maximum skill level is fixed at 1, and detail data is filled only when skill
			// data exists, because the skill name and description come from that block.
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, 1);
			this.detailData.Set(nwData.card_id, 0, skillData.skill_name, skillData.skill_description, nwData.has_voice, nwData.evolution_data);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataPurchasePlayGacha.OutParameter.GetCard nwData)
	{
		// Same fixed values as the gacha GetCard overload above.
		this.valueData.Set(nwData.card_id, nwData.card_name, 0, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, 1, nwData.max_level, 0, string.Empty
						   , 1, 0, nwData.illust_chara_id, nwData.evolution_type);
		NwDataPurchasePlayGacha.OutParameter.GetCard.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, 1);
			this.detailData.Set(nwData.card_id, 0, skillData.skill_name, skillData.skill_description, nwData.has_voice, nwData.evolution_data);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataPresentGetAll.OutParameter.GetCard nwData)
	{
		// Present rewards map like the card list response but without the lock state.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level
						   , nwData.series_id, nwData.create_at, nwData.pile_count, nwData.costume_id
						   , nwData.illust_chara_id, nwData.evolution_type, nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));
		NwDataPresentGetAll.OutParameter.GetCard.SkillData skillData = nwData.skill_data;
		if (skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataPresentGet.OutParameter.GetCardData nwData)
	{
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id, nwData.illust_chara_id, nwData.evolution_type								   
						   , nwData.bp);
		this.valueData.SetDressData(new CardValueData.CardDressData(nwData.dress_data.style1_id, nwData.dress_data.style2_id
																	, nwData.dress_data.theme1_name, nwData.dress_data.theme2_name));
		NwDataPresentGet.OutParameter.GetCardData.SkillData skillData = nwData.skill_data;
		if (skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataCardEnhancePlay.OutParameter.UpdateCard nwData)
	{
		// Enhancement responses have no illustration id or evolution type, so the current values
		// are passed back in to keep them.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id
						   , this.valueData.IllustCharaId, this.valueData.EvolutionType
						   , nwData.bp);
		NwDataCardEnhancePlay.OutParameter.UpdateCard.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataLiveResult.OutParameter.ResultData.GetCard nwData)
	{
		// Live results also keep the current battle point, together with the illustration id and
		// evolution type; no dress data is set.
		this.valueData.Set(nwData.card_id, nwData.version, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
						   , nwData.ap, nwData.compatibility, nwData.level, nwData.max_level, nwData.series_id
						   , nwData.create_at, nwData.pile_count, nwData.costume_id
						   , this.valueData.IllustCharaId, this.valueData.EvolutionType
						   , this.valueData.BattlePoint);
		NwDataLiveResult.OutParameter.ResultData.GetCard.SkillData skillData = nwData.skill_data;
		if(skillData != null)
		{
			this.cardSkillData.Set(skillData.skill_id, skillData.skill_level, skillData.max_skill_level);
		}
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetValueData(NwDataLiveEventRankingDeck.OutParameter.DeckData.CardData nwData)
	{
		// Ranking deck cards come with few owned fields, so constants fill the rest: version 1,
		// maximum level 90, series 1, an empty date, costume 1 and battle point 0. Skill and dress
		// data are left unchanged.
		this.valueData.Set(nwData.card_id, 1, nwData.category, nwData.genre, nwData.brand_id, nwData.rare
		                   , nwData.ap, nwData.compatibility, nwData.level, 90, 1, string.Empty
		                   , nwData.pile_count, 1, nwData.illust_chara_id, nwData.evolution_type, 0);
	}

	/// <summary>値データに加工する レベル、AP、BPのみだけ更新したいときに使用</summary>
	/// <param name="level">レベル.</param>
	/// <param name="appealPoint">AP.</param>
	/// <param name="battlePoint">BP.</param>
	public void SetValueData(int level, int appealPoint, int battlePoint = 0)
	{
		// battlePoint defaults to 0, so a caller that omits it overwrites BattlePoint with 0.
		this.valueData.Set(level, appealPoint, battlePoint);
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="cardId">カードID.</param>
	/// <param name="rare">レア度.</param>
	/// <param name="brand">ブランド.</param>
	/// <param name="evolutionType">進化タイプ.</param>
	/// <param name="compatibility">相性.</param>
	public void SetValueData(string cardId, int rare = 0, int brand = 0, int evolutionType = 0, string compatibility = null)
	{
		// Only these five fields are written; omitted arguments overwrite Rare, Brand and
		// EvolutionType with 0 and Compatibility with null.
		this.valueData.Set(cardId, rare, brand, evolutionType, compatibility);
	}

	/// <summary>値データに加工する.</summary>
	/// <param name="cardData">カードの情報.</param>
	public void SetValueData(NwDataFriendRoom.OutParameter.DeckCard cardData)
	{
		// Friend room cards set eleven fields; version, maximum level, date, costume, illustration
		// id, name and battle point keep their previous values.
		this.valueData.Set(cardData.card_id, cardData.category, cardData.genre, cardData.brand_id, cardData.rare, cardData.ap,
		                   cardData.compatibility, cardData.level, cardData.series_id, cardData.pile_count, cardData.evolution_type);
	}

	/// <summary>追加データを加工する.</summary>
	/// <param name="cardData">ネットワークから取得した値データ.</param>
	public void SetDetailData(NwDataCardDetail.OutParameter.CardData cardData)
	{
		// The lock state is copied only when value data exists, but detail data is written without
		// a check, so it must not have been released.
		if (this.valueData != null)
			this.valueData.IsLock = cardData.is_lock;
		this.detailData.Set(cardData.card_id, cardData.next_exp, cardData.skill_name, cardData.skill_description
						  , cardData.has_voice, cardData.evolution_data);
	}

	/// <summary>追加データを加工する.</summary>
	/// <param name="nwData">ネットワークから取得した値データ.</param>
	public void SetDetailData(NwDataCardReleaseList.OutParameter.Card nwData)
	{
		// Writes straight into Values, so value data must exist; the name, illustration id and
		// evolution type given here override what earlier value loads set.
		this.valueData.CardName = nwData.card_name;
		this.valueData.IllustCharaId = nwData.illust_chara_id;
		this.valueData.EvolutionType = nwData.evolution_type;
		// This detail overload also stores code_id and code.
		this.detailData.Set(nwData.card_id, nwData.next_exp, nwData.skill_name, nwData.skill_description, nwData.code_id
						  , nwData.code, nwData.has_voice, nwData.evolution_data);
	}

	/// <summary>リソースと値データを開放する.</summary>
	public void ReleaseAllData()
	{
		// Everything is dropped. Afterwards IsMatchOshimen, IsMatchPersonal, RarityId and
		// BaseRarity still answer through their null checks, while members that read the parts
		// directly will throw.
		this.valueData = null;
		this.detailData = null;
		this.cardSkillData = null;
		// Release runs through the Resource property before the field is cleared, because the
		// property reads that field; Resource must therefore be non-null here, unlike in
		// ReleaseResourceData.
		this.Resource.Release();
		this.resourceData = null;
	}

	/// <summary>リソースのみ解放する.</summary>
	public void ReleaseResourceData()
	{
		// Releases the resource but keeps the reference and every other part, so the card's values
		// remain usable.
		if(this.Resource != null)
		{
			this.Resource.Release();
		}
	}

	/// <summary>パーツのタイプを取得する.</summary>
	/// <returns>カードパーツの場所</returns>
	public PartsType GetPartsType()
	{
		// Category is a plain integer cast to CategoryType, so unknown numbers are accepted
		// without error.
		var categoryType = (CategoryType)this.Values.Category;
		if(categoryType == CategoryType.Accessory)
		{
			return PartsType.Accessory;
		}
		else if(categoryType == CategoryType.Tops || categoryType == CategoryType.TopsBottoms)
		{
			// Combined tops-and-bottoms items count as tops.
			return PartsType.Tops;
		}
		else if(categoryType == CategoryType.Bottoms)
		{
			return PartsType.Bottoms;
		}
		else
		{
			// Every other category, including values outside the enum, falls through to shoes.
			return PartsType.Shoes;
		}
	}

	//--------------------------------------------------
	/// <summary>カードのデバッグ.</summary>
	public void DebugCardInfo()
	{
	}

	/// <summary>カード詳細のデバッグ.</summary>
	public void DebugCardDetail()
	{
	}
}
