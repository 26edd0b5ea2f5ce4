/*
 * Builds the list of enhancement items the player picks from and keeps a pick count per item. A
 * new pick is allowed only while fewer than five cards are picked and the picked experience is
 * below needMaxExp. SetMaterialData removes earlier rows and instantiates one row per item. When
 * each item image loads, it registers the item in selectList, caches its sprite and gives the row
 * a toggle callback that updates the counts. A per-frame subscription greys all rows once either
 * limit is hit. GetSelectSprites expands the counts into sprites, and ResetSelectMaterialList
 * zeroes them.
 */
namespace Enhance.Synthesis
{
	using System.Collections.Generic;
	using System.Linq;
	using Icon;
	using UnityEngine;
	using UniRx;
	using UniRx.Triggers;

	public class EnhanceMaterialSelectController : MonoBehaviour
	{
		/// <summary>
		/// 最大選択数
		/// </summary>
		private const int maxSelectCount = 5;

		/// <summary>
		/// 素材リストのプレハブ
		/// </summary>
		[SerializeField]
		private EnhanceMaterialListController materialListPrefs;

		/// <summary>
		/// 素材リスト
		/// </summary>
		[SerializeField]
		private GameObject listRes;

		/// <summary>
		/// 素材リストのコントローラリスト
		/// </summary>
		private List<EnhanceMaterialListController> materialListControllers = new List<EnhanceMaterialListController>();

		/// <summary>
		/// 選択リスト
		/// </summary>
		private Dictionary<int, int> selectList = new Dictionary<int, int>();

		/// <summary>
		/// 全ての経験値
		/// </summary>
		private int needMaxExp;

		/// <summary>
		/// 素材の立ち位置
		/// </summary>
		private Dictionary<int, Sprite> materialSprites = new Dictionary<int, UnityEngine.Sprite>();

		/// <summary>
		/// 素材の選択リスト
		/// </summary>
		public Dictionary<int, int> SelectList 
		{
			get { return this.selectList; }
		}

		/// <summary>
		/// 合計獲得予定の経験値
		/// </summary>
		public int TotalGetExp { get { return this.materialListControllers.Sum(controller => controller.TotalExp); } }

		/// <summary>
		/// 合計選択数
		/// </summary>
		public int TotalSelectCount { get { return this.materialListControllers.Sum(controller => controller.SelectCount); } }

		/// <summary>
		/// A private method named Destroy, which Unity does not call by itself. Inside it,
		/// Destroy(...) with one argument resolves to Object.Destroy.
		/// </summary>
		private void Destroy()
		{
			for (var i = 0; i < this.materialListControllers.Count; i++)
			{
				Destroy(this.materialListControllers[i].gameObject);
			}
			this.materialListControllers.Clear();
			int[] keys = this.materialSprites.Keys.ToArray();
			foreach (int key in keys)
			{
				this.materialSprites[key] = null;
			}
			this.materialSprites.Clear();
		}

		/// <summary>
		/// 素材の経験値設定
		/// </summary>
		/// <param name="needFp">カードレベルを上げる際に必要な経験値</param>
		/// <param name="needMaxExp">必要な経験値</param>
		/// <param name="enhanceItemList">素材リスト</param>
		public void SetMaterialData(int needFp, int needMaxExp, EnhanceController.EnhanceInfo.EnhanceItem[] enhanceItemList)
		{
			// Earlier selections are dropped so that counts from a previous call do not carry
			// over.
			if (selectList.Count > 0)
			{
				selectList.Clear();
			}

			if (this.materialListControllers != null &&
				this.materialListControllers.Count > 0)
			{
				for (var i = 0; i < this.materialListControllers.Count; i++)
				{
					Destroy(this.materialListControllers[i].gameObject);
					this.materialListControllers[i] = null;
				}
				this.materialListControllers.Clear();
			}

			this.needMaxExp = needMaxExp;
			var itemCount = enhanceItemList.Length;
			for (var i = 0; i < itemCount; i++)
			{
				var clone = Instantiate(this.materialListPrefs);
				clone.transform.SetParent(this.listRes.transform, false);




				// Copied into locals so each load callback captures this item's values instead of
				// the shared loop variable.
				var index = i;
				var itemId = enhanceItemList[i].ItemId;
				var getExp = enhanceItemList[i].GetExp;
				var itemCount2 = enhanceItemList[i].ItemCount;
				// A row enables at most maxSelectCount cards: owning 8 enables 5 cards, owning 3
				// enables 3.
				var enableCount = itemCount2 <= maxSelectCount ? itemCount2 : maxSelectCount;
				// The row is added to materialListControllers at once. Its selectList entry,
				// sprite and click callback are only set when this callback runs, so until then a
				// click on the row does nothing.
				IconBoard.LoadImage(IconType.EnhanceItem, itemId, (imageData) =>
				{

					// 選択リストに追加する
					this.selectList.Add(itemId, 0);
					// 素材の立ち絵を追加する
					if (!this.materialSprites.ContainsKey(itemId))
					{
                        this.materialSprites.Add(itemId, imageData.Sprite);
					}
					clone.SetMaterial(index, itemId, getExp, imageData.Sprite, itemCount2, enableCount, (id, isSelect) =>
					{
						// Receives the card's current state and returns its new one. Deselecting
						// always succeeds. Selecting is refused, returning false again, when
						// either limit is already reached.
						var currentState = isSelect;
						isSelect = !isSelect;

						if (isSelect)
						{
							// The limits are checked against totals before this pick, so the last
							// pick may overshoot. With needMaxExp 100 and items worth 60, the
							// second pick is allowed (60 < 100) and the total becomes 120; a third
							// is refused.
							if (maxSelectCount > this.TotalSelectCount && this.needMaxExp > this.TotalGetExp)
							{
								this.selectList[id]++;
								currentState = isSelect;
							}
						}
						else
						{
							this.selectList[id]--;
							currentState = isSelect;
						}

						return currentState;
					});

				}, null);
				

				this.materialListControllers.Add(clone);
			}

			
			// Each call adds another per-frame subscription. Every frame, all rows turn grey once
			// either limit is reached and white otherwise.
			this.UpdateAsObservable().Subscribe(_ => 
			{
				if (this.TotalGetExp >= this.needMaxExp || this.TotalSelectCount >= maxSelectCount)
				{
					// 素材を白く表示しない
					foreach (var controller in this.materialListControllers)
					{
						controller.ShowGray();
					}
				}
				else 
				{
					// 素材を白く表示する
					foreach (var controller in this.materialListControllers)
					{
						controller.ShowWhite();
					}
				}
			}).AddTo(gameObject);
		}

		/// <summary>
		/// 素材リストを取得
		/// </summary>
		/// <returns>素材リスト</returns>
		public List<Sprite> GetSelectSprites()
		{
			var sprites = new List<Sprite>();

			// A count of 2 adds that item's sprite twice. Items whose image has not loaded have no
			// key yet and contribute nothing.
			foreach (var selectItem in this.SelectList)
			{
				for (var i = 0; i < selectItem.Value; i++)
				{
					sprites.Add(this.materialSprites[selectItem.Key]);
				}
			}

			return sprites;
		}

		/// <summary>
		/// 強化に使用する素材の選択リストをリセットする
		/// </summary>
		public void ResetSelectMaterialList()
		{
			foreach (var controller in this.materialListControllers)
			{
				foreach (var selectCard in controller.MaterialCards)
				{
					selectCard.Reset();
				}
				// Sets the count to zero rather than removing the key, so later picks still find
				// it. The cards' IsSelect flags are cleared above, so TotalSelectCount and
				// TotalGetExp also drop to zero.
				this.SelectList[controller.ItemId] = 0;
			}
		}
	}
}
