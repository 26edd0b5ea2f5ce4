/*
 * Plain value holder for one card's numeric and text fields, with several Set overloads that each
 * write a different subset. The long overloads reset PossesionType to -1, the collection overload
 * supplies it, and the shorter overloads leave every field they do not name as it was.
 * Set(CardValueData) copies most fields from another instance but not PossesionType or DressData,
 * which is assigned separately through SetDressData. No overload validates or range-checks its
 * input.
 */
using UnityEngine;

public class CardValueData
{
	/// <summary>カードID.</summary>
	public string CardId{ get; set; }
	/// <summary>カード名.</summary>
	public string CardName{ get; set; }
	/// <summary>バージョン.</summary>
	public int Version{ get; set; }
	/// <summary>カテゴリー.</summary>
	public int Category{ get; set; }
	/// <summary>ブランド.</summary>
	public int Brand{ get; set; }
	/// <summary>ジャンル.</summary>
	public int Genre{ get; set; }
	/// <summary>レアリティー.</summary>
	public int Rare{ get; set; }
	/// <summary>AP.</summary>
	public int AppealPoint{ get; set; }
	/// <summary>相性.</summary>
	public string Compatibility{ get; set; }
	/// <summary>レベル.</summary>
	public int Level{ get; set; }
	/// <summary>最大レベル.</summary>
	public int MaxLevel{ get; set; }
	/// <summary>シリーズID.</summary>
	public int SeriesId{ get; set; }
	/// <summary>所持数.</summary>
	public int PileCount{ get; set; }
	/// <summary>衣装ID.</summary>
	public int CostumeId{ get; set; }
	/// <summary>日付.</summary>
	public string RegistrationDate{ get; set; }
	/// <summary>イラストのID.</summary>
	public string IllustCharaId{ get; set; }
	/// <summary>進化タイプ.</summary>
	public int EvolutionType{ get; set; }
	/// <summary>所持タイプ.</summary>
	public int PossesionType{ get; set; }
	/// <summary>初期かどうか.</summary>
	public bool IsInitial{ get; set; }
	/// <summary>ロックしているかどうか.</summary>
	public bool IsLock{ get; set; }
	/// <summary>BP.</summary>
	public int BattlePoint{ get; set; }
	/// <summary>衣装データ.</summary>
	public CardDressData DressData { get; set; }

	/// <summary>指定したデータ分、値を加工する.</summary>
	/// <param name="id">カードID.</param>
	/// <param name="version">バージョン.</param>
	/// <param name="category">カテゴリー.</param>
	/// <param name="genre">ジャンル.</param>
	/// <param name="brand">ブランド.</param>
	/// <param name="rare">レアリティー.</param>
	/// <param name="ap">AP.</param>
	/// <param name="compatibility">相性.</param>
	/// <param name="level">レベル.</param>
	/// <param name="maxLevel">最大レベル.</param>
	/// <param name="seriesId">シリーズID.</param>
	/// <param name="registDate">日付.</param>
	/// <param name="pileCount">オーラス.</param>
	/// <param name="costumeId">コスチュームID.</param>
	/// <param name="illustCharaId">イラストキャラID.</param>
	/// <param name="evolutionType">進化タイプ.</param>
	public void Set(string id, int version, int category, int genre, int brand, int rare, int appealPoint, string compatibility
					, int level, int maxLevel, int seriesId, string registDate, int pileCount, int costumeId
					, string illustCharaId, int evolutionType, bool isLock, int bp)
	{
		// Writes every field except CardName, IsInitial and DressData, including the lock state.
		this.CardId = id;
		this.Version = version;
		this.Category = category;
		this.Genre = genre;
		this.Brand = brand;
		this.Rare = rare;
		this.AppealPoint = appealPoint;
		this.Compatibility = compatibility;
		this.Level = level;
		this.MaxLevel = maxLevel;
		this.SeriesId = seriesId;
		this.PileCount = pileCount;
		this.RegistrationDate = registDate;
		this.CostumeId = costumeId;
		this.IllustCharaId = illustCharaId;
		this.EvolutionType = evolutionType;
		// Reset to -1 here rather than kept from an earlier load; only the collection overload
		// passes in a value of its own.
		this.PossesionType = -1;
		this.IsLock = isLock;
		this.BattlePoint = bp;
	}

	/// <summary>
	/// Same as the overload above but without isLock, so IsLock keeps whatever was set before.
	/// </summary>
	public void Set(string id, int version, int category, int genre, int brand, int rare, int appealPoint, string compatibility
					, int level, int maxLevel, int seriesId, string registDate, int pileCount, int costumeId
					, string illustCharaId, int evolutionType, int bp)
	{
		this.CardId = id;
		this.Version = version;
		this.Category = category;
		this.Genre = genre;
		this.Brand = brand;
		this.Rare = rare;
		this.AppealPoint = appealPoint;
		this.Compatibility = compatibility;
		this.Level = level;
		this.MaxLevel = maxLevel;
		this.SeriesId = seriesId;
		this.PileCount = pileCount;
		this.RegistrationDate = registDate;
		this.CostumeId = costumeId;
		this.IllustCharaId = illustCharaId;
		this.EvolutionType = evolutionType;
		this.PossesionType = -1;
		this.BattlePoint = bp;
	}

	/// <summary>指定したデータ分、値を加工する.</summary>
	/// <param name="id">カードID.</param>
	/// <param name="cardName">カードの名前.</param>
	/// <param name="version">バージョン.</param>
	/// <param name="category">カテゴリー.</param>
	/// <param name="genre">ジャンル.</param>
	/// <param name="brand">ブランド.</param>
	/// <param name="rare">レアリティー.</param>
	/// <param name="ap">AP.</param>
	/// <param name="compatibility">相性.</param>
	/// <param name="level">レベル.</param>
	/// <param name="maxLevel">最大レベル.</param>
	/// <param name="seriesId">シリーズID.</param>
	/// <param name="registDate">日付.</param>
	/// <param name="pileCount">オーラス.</param>
	/// <param name="costumeId">コスチュームID.</param>
	/// <param name="illustCharaId">イラストキャラID.</param>
	/// <param name="evolutionType">進化タイプ.</param>
	public void Set(string id, string cardName, int version, int category, int genre, int brand, int rare, int appealPoint, string compatibility
					, int level, int maxLevel, int seriesId, string registDate, int pileCount, int costumeId
					, string illustCharaId, int evolutionType)
	{
		// Takes the card name but neither the lock state nor the battle point, so IsLock and
		// BattlePoint keep their earlier values.
		this.CardId = id;
		this.CardName = cardName;
		this.Version = version;
		this.Category = category;
		this.Genre = genre;
		this.Brand = brand;
		this.Rare = rare;
		this.AppealPoint = appealPoint;
		this.Compatibility = compatibility;
		this.Level = level;
		this.MaxLevel = maxLevel;
		this.SeriesId = seriesId;
		this.PileCount = pileCount;
		this.RegistrationDate = registDate;
		this.CostumeId = costumeId;
		this.IllustCharaId = illustCharaId;
		this.EvolutionType = evolutionType;
		this.PossesionType = -1;
	}

	/// <summary>指定したデータ分、値を加工する.</summary>
	/// <param name="id">カードID.</param>
	/// <param name="cardName">カードの名前.</param>
	/// <param name="version">バージョン.</param>
	/// <param name="category">カテゴリー.</param>
	/// <param name="genre">ジャンル.</param>
	/// <param name="brand">ブランド.</param>
	/// <param name="rare">レアリティー.</param>
	/// <param name="ap">AP.</param>
	/// <param name="compatibility">相性.</param>
	/// <param name="possessionType">所持タイプ.</param>
	/// <param name="illustCharaId">イラストキャラID.</param>
	/// <param name="evolutionType">進化タイプ.</param>
	public void Set(string id, string cardName, int version, int category, int genre, int brand, int rare, int appealPoint, string compatibility
					, int possessionType, string illustCharaId, int evolutionType)
	{
		// Sets only identity and classification fields plus the possession type; level, maximum
		// level, series, pile count, date, costume, lock and battle point are left as they were.
		this.CardId = id;
		this.CardName = cardName;
		this.Version = version;
		this.Category = category;
		this.Genre = genre;
		this.Brand = brand;
		this.Rare = rare;
		this.AppealPoint = appealPoint;
		this.Compatibility = compatibility;
		this.IllustCharaId = illustCharaId;
		this.EvolutionType = evolutionType;
		// This is the only overload that stores a possession type supplied by the caller.
		this.PossesionType = possessionType;
	}

	/// <summary>指定したデータ分、値を加工する レベル、AP、BPのみだけ更新したいときに使用</summary>
	public void Set(int level, int appealPoint, int bp)
	{
		// Touches only level, appeal point and battle point, leaving every identity field
		// unchanged.
		this.Level = level;
		this.AppealPoint = appealPoint;
		this.BattlePoint = bp;
	}

	/// <summary>指定したデータ分、値を加工する.</summary>
	/// <param name="cardId">カードID.</param>
	/// <param name="rare">レア度.</param>
	/// <param name="brand">ブランド.</param>
	/// <param name="evolutionType">進化タイプ.</param>
	/// <param name="compatibility">相性.</param>
	public void Set(string cardId, int rare, int brand, int evolutionType, string compatibility)
	{
		// Writes just these five fields; a null compatibility is stored as given.
		this.CardId = cardId;
		this.Rare = rare;
		this.Brand = brand;
		this.EvolutionType = evolutionType;
		this.Compatibility = compatibility;
	}

	/// <summary>指定したデータ分、値を加工する.</summary>
	/// <param name="cardId">カードID.</param>
	/// <param name="category">カテゴリ.</param>
	/// <param name="genre">ジャンル.</param>
	/// <param name="brand">ブランド.</param>
	/// <param name="rare">レア度.</param>
	/// <param name="ap">AP.</param>
	/// <param name="compatibility">相性.</param>
	/// <param name="level">レベル.</param>
	/// <param name="seriesId">シリーズ.</param>
	/// <param name="pileCount">オーラス.</param>
	public void Set(string cardId, int category, int genre, int brand = 0, int rare = 0, int ap = 0, string compatibility = null
					, int level = 0, int seriesId = 0, int pileCount = 0, int evolutionType = 0)
	{
		// Because of the default arguments, any omitted value overwrites its field with 0 or null
		// rather than skipping it; version, maximum level, date, costume, illustration id, name
		// and lock are not touched.
		this.CardId = cardId;
		this.Category = category;
		this.Genre = genre;
		this.Brand = brand;
		this.Rare = rare;
		this.AppealPoint = ap;
		this.Compatibility = compatibility;
		this.Level = level;
		this.SeriesId = seriesId;
		this.PileCount = pileCount;
		this.EvolutionType = evolutionType;
	}

	/// <summary>CardValueDataを指定して加工する.</summary>
	/// <param name="value">加工用のCardValueData.</param>
	public void Set(CardValueData value)
	{
		// Copies field by field from value, which must not be null. PossesionType and DressData
		// are not copied, so dress data has to be set separately, as CardOverAllData does, and
		// IsInitial is set only here.
		this.CardId = value.CardId;
		this.CardName = value.CardName;
		this.Version = value.Version;
		this.Category = value.Category;
		this.Genre = value.Genre;
		this.Brand = value.Brand;
		this.Rare = value.Rare;
		this.AppealPoint = value.AppealPoint;
		this.Compatibility = value.Compatibility;
		this.Level = value.Level;
		this.MaxLevel = value.MaxLevel;
		this.SeriesId = value.SeriesId;
		this.PileCount = value.PileCount;
		this.CostumeId = value.CostumeId;
		this.IllustCharaId = value.IllustCharaId;
		this.EvolutionType = value.EvolutionType;
		this.RegistrationDate = value.RegistrationDate;
		this.IsInitial = value.IsInitial;
		this.IsLock = value.IsLock;
		this.BattlePoint = value.BattlePoint;
	}

	/// <summary>衣装データを設定する.</summary>
	/// <param name="dressData">衣装データ.</param>
	public void SetDressData(CardDressData dressData)
	{
		// Stores the given reference as it is; passing null clears the dress data.
		this.DressData = dressData;
	}
	
	/// <summary>カードの衣装データ.</summary>
	public class CardDressData
	{
		/// <summary>
		/// The four values are fixed at construction, since the setters are private.
		/// </summary>
		public CardDressData(int style1, int style2, string theme1, string theme2)
		{
			this.StyleId1 = style1;
			this.StyleId2 = style2;
			this.ThemeName1 = theme1;
			this.ThemeName2 = theme2;
		}

		/// <summary>スタイルID1.</summary>
		public int StyleId1 { get; private set; }
		/// <summary>スタイルID2.</summary>
		public int StyleId2 { get; private set; }
		/// <summary>テーマ名1.</summary>
		public string ThemeName1 { get; private set; }
		/// <summary>テーマ名2.</summary>
		public string ThemeName2 { get; private set; }
	}
}
