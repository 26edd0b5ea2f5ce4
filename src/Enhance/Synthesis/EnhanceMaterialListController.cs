namespace Enhance.Synthesis
{
	using UnityEngine;
	using System.Linq;
	using UnityEngine.UI;
	using UniRx;
	using UniRx.Triggers;

	/// <summary>
	/// One row of up to five slots for a single material item; the row's experience is its
	/// selected-slot count times the per-unit exp.
	/// </summary>
	public class EnhanceMaterialListController : MonoBehaviour
	{
		/// <summary>
		/// 上のテキスト
		/// </summary>
		[SerializeField]
		private Image topTextImage;

		/// <summary>
		/// 上のテキストのスプライト
		/// </summary>
		[SerializeField]
		private Sprite[] materialTextSprites;

		/// <summary>
		/// カウントテキスト
		/// </summary>
		[SerializeField]
		private Text countText;

		/// <summary>
		/// 足りないテキスト
		/// </summary>
		[SerializeField]
		private Text notEnoughText;

		/// <summary>
		/// 素材
		/// </summary>
		[SerializeField]
		private EnhanceMaterialCardController[] materialCards;

		/// <summary>
		/// 取得経験値
		/// </summary>
		private int exp;

		/// <summary>
		/// アイテムのID
		/// </summary>
		public int ItemId { get; set; }

		/// <summary>
		/// 素材の取得経験値
		/// </summary>
		public int TotalExp { get { return this.SelectCount * this.exp; } }

		/// <summary>
		/// 素材の取得個数
		/// </summary>
		public int SelectCount { get { return this.materialCards.Count(card => card.IsSelect == true); } }

		/// <summary>
		/// カードリストを取得
		/// </summary>
		public EnhanceMaterialCardController[] MaterialCards { get { return this.materialCards; } }

		private void Destroy()
		{
			for (var i = 0; i < this.materialCards.Length; i++)
			{
				Destroy(this.materialCards[i].gameObject);
				this.materialCards[i] = null;
			}
			this.materialCards = null;
		}

		/// <summary>
		/// お金の素材情報をセット
		/// </summary>
		/// <param name="itemId">アイテムID</param>
		/// <param name="exp">経験値</param>
		/// <param name="materialSprite">立ち絵スプライト</param>
		/// <param name="hasCount">所持数</param>
		/// <param name="enableCount">設定する数</param>
		/// <param name="pushEvent">素材の選択制御</param>
		public void SetMaterial(int index, int itemId, int exp, Sprite materialSprite, int hasCount, int enableCount, PushEvent pushEvent)
		{
			this.ItemId = itemId;
			this.exp = exp;
			this.countText.text = hasCount.ToString();
			// index selects the header sprite, so materialTextSprites needs at least as many
			// entries as there are rows.
			this.topTextImage.sprite = this.materialTextSprites[index];

			for (var i = 0; i < this.materialCards.Length; i++)
			{
				// Slots with index below enableCount are usable; for enableCount 2 with five
				// slots, slots 0 and 1 get the sprite and 2 to 4 are disabled.
				if ((enableCount - 1) >= i)
				{
					this.materialCards[i].SetMaterialInfo(itemId, materialSprite, pushEvent);
				}
				else
				{
					this.materialCards[i].SetMaterialInfo(itemId, null, pushEvent);
				}
			}

			// 所持数が0なら足りないテキストを表示する
			notEnoughText.gameObject.SetActive(0 == hasCount);
		}

		/// <summary>
		/// 素材を白く表示
		/// </summary>
		public void ShowWhite()
		{
			foreach (var card in materialCards)
			{
				card.ShowWhite();
			}
		}

		/// <summary>
		/// 素材をグレーで表示
		/// </summary>
		public void ShowGray()
		{
			foreach (var card in materialCards)
			{
				card.ShowGray();
			}
		}
	}
}
