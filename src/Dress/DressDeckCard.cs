/*
 * Carries one card's attributes for the dress room as a record that the constructor fills with
 * eleven values, each read back through a getter with no setter. StartAction.Set copies six of
 * them into its own card data: card ID, category, rarity, brand, compatibility and evolution type.
 */
using UnityEngine;

namespace Dress
{

	/// <summary>
	/// ドレスルームで使用するカード情報
	/// </summary>
	public class DressDeckCard
	{

		/// <summary>
		/// カードID
		/// </summary>
		private string cardId = string.Empty;
		public string CardId
		{
			get { return cardId; }
		}


		/// <summary>
		/// コスチュームID
		/// </summary>
		private int costumeId;
		public int CostumeId
		{
			get { return costumeId; }
		}


		/// <summary>
		/// カテゴリ
		/// </summary>
		private int category;
		public int Category
		{
			get { return category; }
		}


		/// <summary>
		/// ブランドID
		/// </summary>
		private int brandId;
		public int BrandId
		{
			get { return brandId; }
		}


		/// <summary>
		/// レアリティ
		/// </summary>
		private int rarity;
		public int Rarity
		{
			get { return rarity; }
		}


		/// <summary>
		/// 対応情報
		/// </summary>
		private string compatibility = string.Empty;
		public string Compatibility
		{
			get { return compatibility; }
		}


		/// <summary>
		/// 覚醒状態
		/// </summary>
		private int evolutionType;
		public int EvolutionType
		{
			get { return evolutionType; }
		}  


		/// <summary>
		/// スタイル1
		/// </summary>
		private int styleId1;
		public int StyleId1
		{
			get { return styleId1; }
		}


		/// <summary>
		/// スタイル2
		/// </summary>
		private int styleId2;
		public int StyleId2
		{
			get { return styleId2; }
		}


		/// <summary>
		/// テーママッチ数
		/// </summary>
		private int themeMatchCount;
		public int ThemeMatchCount
		{
			get { return themeMatchCount; }
		}


		/// <summary>
		/// DRICAとのマッチ判定
		/// </summary>
		private bool isMatchDrica;
		public bool IsMatchDrica
		{
			get { return isMatchDrica; }
		}


		/// <summary>
		/// Every argument is stored as given. style1 and style2 land in StyleId1 and StyleId2. A
		/// null cardId or compatibility replaces the empty-string defaults set by the field
		/// initialisers.
		/// </summary>
		public DressDeckCard(string cardId, int costumeId, int category, int brandId, int rarity, string compatibility, int evolutionType, int style1, int style2, int themeMatchCount, bool isMatchDrica)
		{
			this.cardId = cardId;
			this.costumeId = costumeId;
			this.category = category;
			this.brandId = brandId;
			this.rarity = rarity;
			this.compatibility = compatibility;
			this.evolutionType = evolutionType;
			this.styleId1 = style1;
			this.styleId2 = style2;
			this.themeMatchCount = themeMatchCount;
			this.isMatchDrica = isMatchDrica;
		}
	}
}
