/*
 * Holds five match bonus amounts, fixed by the constructor and exposed read-only, and adds them
 * into one total through Sum.
 */
namespace Dress {

	/// <summary>
	/// ボーナス情報
	/// </summary>
	public class BonusData {

		/// <summary>
		/// Style1のマッチボーナス
		/// </summary>
		private int style1MatchBonus;
		public int Style1MatchBonus {
			get { return style1MatchBonus; }
		}


		/// <summary>
		/// Style2のマッチボーナス
		/// </summary>
		private int style2MatchBonus;
		public int Style2MatchBonus {
			get { return style2MatchBonus; }
		}


		/// <summary>
		/// シークレットスタイルのマッチボーナス
		/// </summary>
		private int secretStyleMatchBonus;
		public int SecretStyleMatchBonus {
			get { return secretStyleMatchBonus; }
		}


		/// <summary>
		/// テーママッチのボーナス
		/// </summary>
		private int themeMatchBonus;
		public int ThemeMatchBonus {
			get { return themeMatchBonus; }
		}


		/// <summary>
		/// カードマッチボーナス
		/// </summary>
		private int cardMatchBonus;

		/// <summary>
		/// カードマッチボーナス
		/// </summary>
		public int CardMatchBonus {
			get { return cardMatchBonus; }
		}

		/// <summary>
		/// ボーナス合計
		/// </summary>
		public int Sum {
			// Adds all five stored values with no bound or sign check, so negative inputs lower
			// the total; for example 10, 20, 0, 5 and 15 give 50.
			get { return this.Style1MatchBonus + this.Style2MatchBonus + this.SecretStyleMatchBonus + this.ThemeMatchBonus + this.CardMatchBonus; }
		}

		/// <summary>
		/// Each argument is stored as given, in the same order as the properties.
		/// </summary>
		public BonusData(int style1MatchBonus, int style2MatchBonus, int secretStyleMatchBonus, int themeMatchBonus, int cardMatchBonus) {
			this.style1MatchBonus = style1MatchBonus;
			this.style2MatchBonus = style2MatchBonus;
			this.secretStyleMatchBonus = secretStyleMatchBonus;
			this.themeMatchBonus = themeMatchBonus;
			this.cardMatchBonus = cardMatchBonus;
		}
	}

}
