/*
 * One shop list row. Init shows the item's name, cost and new/limited marks, and enables the buy
 * button only when the player has enough fan club points. A click opens a confirm popup whose
 * quantity picker writes into buyCount. Confirming builds a buy command and opens a completion
 * popup; closing that popup calls refreshEvent, which the shop uses to rebuild its list.
 */
namespace Shop
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using VELBEVEX;
	using VELBEVEX.Network;
	using UniRx;

	public class ShopItemListBoard : MonoBehaviour
	{
		public Text nameText;
		public Transform iconParent;
		[SerializeField] public Button button;
		[SerializeField] Button IconButton;
		[SerializeField] GameObject newImage;
		[SerializeField] GameObject limitedImage;
		[SerializeField] Text numText;
		[SerializeField] Sprite confirmTitleSp;
		[SerializeField] ShopBuyConfirmPopup buyPopupPrefab;
		[SerializeField] ShopBuyCompletePopup buyCompletePopPrefab;
		private int shopType;
		private int iconId;
		/// <summary>
		/// Quantity to buy, reset to 1 each time the popup opens to match the confirm popup's
		/// starting value.
		/// </summary>
		private int buyCount = 1;
		private NwDataShopList.OutParameter.ShopItem itemData;

		public void Init(int shopType, int iconId, NwDataShopList.OutParameter.ShopItem listItem, Action refreshEvent)
		{
			itemData = listItem;

			this.shopType = shopType;
			this.iconId = iconId;
			nameText.text = itemData.item_name;

			numText.text = string.Format(TextManager.Get(TextType.Shop.Value), itemData.need_fan_club_point);
			
			// Compares against one unit's cost; larger quantities are limited later by the confirm
			// popup.
			button.interactable = SingletonClass<GameData>.Instance.UserData.FanClubPoint >= itemData.need_fan_club_point;

			button.OnClickAsObservable().Subscribe(x =>
			{
				buyCount = 1;
				ShopBuyConfirmPopup obj = Instantiate(buyPopupPrefab);
				obj.Init(Icon.IconType.Item.GetHashCode(), itemData, (int count) => 
				{
					buyCount = count;
				});

                GameObject popObj = obj.gameObject;

                //購入確認
                PopupWindowManager.OpenCustom(
                    popObj,
                    () =>
                    {
						// Runs on the confirm button; the cancel branch only logs.
						ExecShopItemBuy(refreshEvent);
                    },
                    () => {
                        LHDebug.Log("no action");
                    },
                    spTitle: confirmTitleSp,
                    buttonSpriteType: PopupWindow.ButtonSpriteType.Selection
                );
			}).AddTo(this.gameObject);

			if (itemData.is_new)
			{
				newImage.SetActive(true);
			}
			if (itemData.is_limited)
			{
				limitedImage.SetActive(true);
			}
		}
		private void ExecShopItemBuy(Action listRefreshEvent)
		{
			// Carries the shop type, item id, current possession count and chosen quantity.
			NwCmdShopBuy cmd = new NwCmdShopBuy(
				shopType,
				itemData.item_id,
				itemData.possession_count,
				buyCount
			);

			LHDebug.Log(string.Empty);

			//購入完了ポップアップ
			BuyComplete(listRefreshEvent);
		}
		private void BuyComplete(Action listRefreshEvent)
		{
			ShopBuyCompletePopup compPop = Instantiate(buyCompletePopPrefab);
			// Shows the total owned after purchase, e.g. 3 owned plus 4 bought gives 7 of 99.
			compPop.Init(iconId, itemData.item_id, buyCount + itemData.possession_count, 99, itemData.item_name); // 99は仕様から

            GameObject popObj = compPop.gameObject;
            //購入完了ポップアップ表示
            PopupWindowManager.OpenCustom(
                popObj,
                () =>
                {
                    // Closing the popup drops the reference and triggers the list rebuild, which
                    // replaces this board.
                    compPop = null;
                    //リスト再描画
                    listRefreshEvent();
                },
                spTitle: null,
                buttonSpriteType: PopupWindow.ButtonSpriteType.Close
            );
		}

	}
}
