namespace Enhance.Synthesis
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UniRx;
	using UniRx.Triggers;
	using UnityEngine;
	using UnityEngine.UI;
	using VELBEVEX;
	using VELBEVEX.Network;

	/// <summary>
	/// Card level-up (synthesis) screen. The base card chosen in the enhance table is raised with
	/// material cards, picked from a card table into CardDataManager.SelectCardList, and enhance
	/// items, picked in the material selector. The info command gives the items, the exp table and
	/// the cards to leave out; the confirm sends the enhance command and shows the result.
	/// </summary>
	public class EnhanceController : BaseTableController
	{
		/// <summary>
		/// Enhance info of the base card, as the material parts read it.
		/// </summary>
		public class EnhanceInfo
		{
			/// <summary>
			/// One enhancement item that can be used as material.
			/// </summary>
			public class EnhanceItem
			{
				/// <summary>Item id</summary>
				public int ItemId { get; set; }

				/// <summary>Exp gained per unit</summary>
				public int GetExp { get; set; }

				/// <summary>Units owned</summary>
				public int ItemCount { get; set; }
			}
		}

		/// <summary>
		/// 経験値・ファンクラブポイントの表示フォーマット
		/// </summary>
		private const string deliminateFormat = "{0:#,0}";

		/// <summary>
		/// ベースカードの親
		/// </summary>
		[SerializeField]
		private GameObject baseCardParent;

		/// <summary>
		/// 素材アイテムの選択
		/// </summary>
		[SerializeField]
		private EnhanceMaterialSelectController materialSelector;

		/// <summary>
		/// 確認画面を開くボタン
		/// </summary>
		[SerializeField]
		private Button decideButton;

		/// <summary>
		/// 確認画面のプレハブ
		/// </summary>
		[SerializeField]
		private EnhanceConfirmController confirmPrefab;

		/// <summary>
		/// 経験値ゲージ
		/// </summary>
		[SerializeField]
		private Image expGauge;

		/// <summary>
		/// 強化後のレベル
		/// </summary>
		[SerializeField]
		private Text levelText;

		/// <summary>
		/// 獲得経験値
		/// </summary>
		[SerializeField]
		private Text getExpText;

		/// <summary>
		/// 必要ファンクラブポイント
		/// </summary>
		[SerializeField]
		private Text needFpText;

		/// <summary>
		/// ベースカードのアイコン
		/// </summary>
		private CardIconController baseCard;

		/// <summary>
		/// 強化情報
		/// </summary>
		private NwDataCardEnhanceInfo.OutParameter enhanceInfo;

		/// <summary>
		/// Exp each level above the current one needs, by level; the next level's entry holds only
		/// what is still missing (need_exp - current_exp), as the confirm reads it.
		/// </summary>
		private Dictionary<int, int> needExpTable = new Dictionary<int, int>();

		/// <summary>
		/// 確認画面が開いているか
		/// </summary>
		private bool isBusy;

		private void Start()
		{
			this.decideButton.OnClickAsObservable()
				.Where(_ => !this.isBusy && this.enhanceInfo != null)
				.Subscribe(_ => this.OpenConfirm())
				.AddTo(this.gameObject);

			// Picks are made in the card detail popup and in the item rows, so the gauge, level,
			// exp and cost follow them every frame; not while the confirm is open, whose enhance
			// removes the used material cards.
			this.UpdateAsObservable()
				.Where(_ => this.enhanceInfo != null && !this.isBusy)
				.Subscribe(_ => this.ShowSelectInfo())
				.AddTo(this.gameObject);
		}

		private void OnDestroy()
		{
			SingletonClass<CardDataManager>.Instance.SelectCardList.Clear();
			if (this.baseCard != null)
			{
				Destroy(this.baseCard.gameObject);
			}
		}

		/// <summary>
		/// The base card is shown first; the table is built once the info reply names the cards to
		/// leave out.
		/// </summary>
		public override void Init(Action finished)
		{
			SingletonClass<CardDataManager>.Instance.SelectCardList.Clear();
			this.CreateBaseCard();
			this.SetEnhanceInfo(() => base.Init(finished), finished);
		}

		/// <summary>
		/// ベースカードの作成
		/// </summary>
		private void CreateBaseCard()
		{
			this.baseCard = Instantiate(SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon());
			this.baseCard.transform.SetParent(this.baseCardParent.transform, false);
			this.baseCard.SetCardData(new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard), false, false);
		}

		/// <summary>
		/// 強化情報の取得
		/// </summary>
		private void SetEnhanceInfo(Action succeeded, Action failed)
		{
			var cmd = new NwCmdCardEnhanceInfo(SingletonClass<CardDataManager>.Instance.EnhanceId);
			cmd.SucceededEvent = (data) =>
			{
				SingletonClass<GameData>.Instance.UserData.Set(data.user_data);
				this.enhanceInfo = data;

				var currentLevel = SingletonClass<CardDataManager>.Instance.EnhanceCard.Values.Level;
				this.needExpTable.Clear();
				foreach (var cardExp in data.card_exp_list.Where(exp => exp.level > currentLevel))
				{
					this.needExpTable[cardExp.level] = cardExp.level == currentLevel + 1 ? cardExp.need_exp - data.current_exp : cardExp.need_exp;
				}

				var items = data.enhance_item_list.Select(item => new EnhanceInfo.EnhanceItem { ItemId = item.item_id, GetExp = item.base_get_exp, ItemCount = item.item_count }).ToArray();
				this.materialSelector.SetMaterialData(data.use_fan_club_point, this.needExpTable.Values.Sum(), items);
			};

			NetworkManager.ExecCmd(cmd, err =>
			{
				if (err == null)
				{
					succeeded();
				}
				else
				{
					this.networkError = err;
					failed();
				}
			});
		}

		/// <summary>
		/// ベースカードと強化情報の除外リストのカードは素材にしない
		/// </summary>
		protected override bool CheckExclude(CardOverAllData showCard)
		{
			var cardId = showCard.Values.CardId;
			return cardId == SingletonClass<CardDataManager>.Instance.EnhanceId
				|| (this.enhanceInfo != null && this.enhanceInfo.exclude_list.Any(exclude => exclude.card_id == cardId));
		}

		/// <summary>
		/// The exp the picked cards (by rarity) and items give.
		/// </summary>
		private int TotalGetExp
		{
			get
			{
				var cardExp = SingletonClass<CardDataManager>.Instance.SelectCardList
					.Select(card => SingletonClass<CardDataManager>.Instance.GetCardData(card.Key))
					.Sum(card => this.enhanceInfo.enhance_rarity_list.Where(rarity => rarity.rare == card.Values.Rare).Select(rarity => rarity.base_get_exp).FirstOrDefault());
				return cardExp + this.materialSelector.TotalGetExp;
			}
		}

		/// <summary>
		/// Each picked card and item unit costs the info's fan club points.
		/// </summary>
		private int NeedFpCost
		{
			get { return this.enhanceInfo.use_fan_club_point * (SingletonClass<CardDataManager>.Instance.SelectCardList.Count + this.materialSelector.TotalSelectCount); }
		}

		/// <summary>
		/// The level the exp reaches, walking the exp table level by level up to its last level;
		/// rest is what is left towards the level after it.
		/// </summary>
		private int GetEnhancedLevel(int getExp, out int rest)
		{
			var level = SingletonClass<CardDataManager>.Instance.EnhanceCard.Values.Level;
			while (this.needExpTable.ContainsKey(level + 1) && getExp >= this.needExpTable[level + 1])
			{
				getExp -= this.needExpTable[level + 1];
				level++;
			}
			rest = getExp;
			return level;
		}

		/// <summary>
		/// 選択中の素材による強化後の表示
		/// </summary>
		private void ShowSelectInfo()
		{
			var getExp = this.TotalGetExp;
			int rest;
			var level = this.GetEnhancedLevel(getExp, out rest);
			var currentLevel = SingletonClass<CardDataManager>.Instance.EnhanceCard.Values.Level;
			// Within the current level the gauge counts the exp the card already has.
			var had = level == currentLevel ? this.enhanceInfo.current_exp : 0;
			this.expGauge.fillAmount = this.needExpTable.ContainsKey(level + 1) ? (float)(had + rest) / (had + this.needExpTable[level + 1]) : 1f;
			this.levelText.text = string.Format(TextManager.Get(TextType.CardEnhance.AfterLevel), level);
			this.getExpText.text = string.Format(deliminateFormat, getExp);
			this.needFpText.text = string.Format(deliminateFormat, this.NeedFpCost);
		}

		/// <summary>
		/// 確認画面を開く
		/// </summary>
		private void OpenConfirm()
		{
			var selectCards = SingletonClass<CardDataManager>.Instance.SelectCardList;
			if (selectCards.Count == 0 && this.materialSelector.TotalSelectCount == 0)
			{
				PopupWindowManager.Open(TextManager.Get(TextType.CardEnhance.NoMaterialItem), null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
				return;
			}
			this.isBusy = true;

			var materialCards = new CardList();
			materialCards.Set(selectCards);
			var materialItems = new ItemList();
			materialItems.Set(this.materialSelector);

			var cards = selectCards.Select(card => SingletonClass<CardDataManager>.Instance.GetCardData(card.Key)).ToArray();
			var getExp = this.TotalGetExp;
			int rest;
			var level = this.GetEnhancedLevel(getExp, out rest);
			var levelExp = this.enhanceInfo.card_exp_list.FirstOrDefault(exp => exp.level == level);
			var newAp = levelExp != null ? levelExp.ap : SingletonClass<CardDataManager>.Instance.EnhanceCard.Values.AppealPoint;
			var isRarityCheck = cards.Any(card => card.Values.Rare > (int)Card.Rarity.Normal);

			PopupWindow window = null;
			var confirm = Instantiate(this.confirmPrefab);
			confirm.CardIcons = cards.Select(card =>
			{
				var icon = Instantiate(SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon());
				icon.SetCardData(new CardOverAllData(card), false, false);
				return icon;
			}).ToArray();
			confirm.MaterialList = this.materialSelector.GetSelectSprites();
			Action close = () =>
			{
				this.isBusy = false;
				window.Close(() => Destroy(confirm.gameObject));
			};
			confirm.CloseEvent = close;
			confirm.Set(materialCards, materialItems, this.enhanceInfo.current_exp, this.needExpTable, level, getExp, newAp, this.NeedFpCost, isRarityCheck,
				opened => window = PopupWindowManager.OpenCustom(opened.gameObject),
				finished =>
				{
					// The base card shows its new level and the screen starts over with the next
					// info.
					close();
					SingletonClass<CardDataManager>.Instance.SelectCardList.Clear();
					this.baseCard.SetCardData(new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard), false, false);
					this.SetEnhanceInfo(this.CreateTable, () => NwErrorProcess.Analyze(this.networkError, () => { }));
				});
		}
	}
}
