/*
 * Builds one row of the shop list for a single item and runs its purchase flow. Init fills the
 * row, creates the item icon and asks GrayoutList whether the item can be bought; only a buyable
 * row wires its button to OpenConfirm. The confirmation popup reports the chosen quantity into
 * buyCount. Its decide action sends the buy command through ExecShopItemBuy, which on success
 * closes the confirmation, shows a completion popup and invokes the list refresh callback.
 * confirmWindow and confirmPopupObj keep hold of the open confirmation so ErrorBuy can close it
 * later.
 */
using System;
using VELBEVEX;
using VELBEVEX.Network;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemListBoard : MonoBehaviour
{
	/// <summary>
	/// GrayoutList checks this cap for every item type other than Icon.IconType.Item; an owned
	/// count at or above it blocks purchase.
	/// </summary>
	private const int maxGoodsCount = 99;	// グッズ所持上限
	private const int maxItemCount = 9999;	// アイテム所持上限
	[SerializeField]
	private Text nameText;	// 商品名
	[SerializeField]
	private Transform iconParent;
	[SerializeField]
	private Icon.IconBoard itemIcon;	// アイコンプレハブ
	[SerializeField]
	private Button button;	// リスト押下用
	[SerializeField]
	private GameObject newImage;    // NEW表記
    [SerializeField]
    private GameObject limitedImage;    // 期間限定表記 
	[SerializeField]
	private Text limitCountText;
	[SerializeField]
	private Text numText;	// FP数
	[SerializeField]
	private Sprite confirmTitleSp;
	[SerializeField]
	private GameObject alertObj;	// 購入できないアイテムかどうかのアラートオブジェ
	[SerializeField]
	private Text alertText;	// どういう理由で購入できないのかのアラートText
	[SerializeField]
	private ShopBuyConfirmPopup buyPopupPrefab;
	[SerializeField]
	private ShopBuyCompletePopup buyCompletePopPrefab;	// 購入完了ポップアップ
	[SerializeField]
	private IconDetailPopup detailPopPrefab;	// アイコン詳細ポップアップ
	[SerializeField]
	private Button iconTapArea;	// アイコン押下用

	/// <summary>
	/// Holds the item's type (item_type), not its item id; it is passed as the icon id to the
	/// completion and detail popups.
	/// </summary>
	private int iconId;
	private NwDataShopList.OutParameter.ShopItem itemData;
	private PopupWindow confirmWindow;
	private GameObject confirmPopupObj;
	private Icon.IconData iconData;
	/// <summary>
	/// Quantity for the current purchase: reset to 1 whenever the confirmation opens and updated by
	/// the popup's count callback.
	/// </summary>
	private int buyCount = 1;
	
	public void Init(NwDataShopList.OutParameter.ShopItem listItem, Action refreshEvent){
		itemData = listItem;
		iconId = (int)listItem.item_type;
		nameText.text = itemData.item_name;
		numText.text = string.Format(TextManager.Get(TextType.Shop.Value), itemData.need_fan_club_point);
		
		CreateIcon();
		// Tapping the icon opens the detail popup only when the created icon supports a large
		// view; otherwise the tap area is disabled.
		if(this.iconData != null && this.iconData.IsShowBig) {
			iconTapArea.OnClickAsObservable().Subscribe(x => {
				OpenDetail();
			}).AddTo(this.gameObject);
		}
		else {
			iconTapArea.interactable = false;
		}
		// A greyed-out row gets neither the limit-count text nor a purchase handler on its button.
		if (!GrayoutList()){
			limitCountText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), listItem.limit_count);
			button.OnClickAsObservable().Subscribe(x => {
				OpenConfirm(refreshEvent);
			}).AddTo(this.gameObject);
		}
		
		// The limited badge takes precedence, so an item that is both limited and new shows only
		// the limited badge.
		if(this.itemData.is_limited){
			limitedImage.SetActive(true);
		}
		else if(this.itemData.is_new) {
			newImage.SetActive(true);
		}
	}

	private void CreateIcon(){
		Icon.IconBoard icon = Instantiate(itemIcon);
		// SetParent keeps the world position by default, so local position and scale are reset
		// afterwards to place the icon at the parent's origin.
		icon.transform.SetParent(iconParent);
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		icon.SetData((int)itemData.item_type, itemData.item_id.ToString(), itemData.possession_count);
		icon.HideCount();
		iconData = icon.IconData;
	}

	private void ExecShopItemBuy(int shopType, int shopItemId, int possessionCount, int buyCount, Action listRefreshEvent){
		LHDebug.Log("shoptype: " + shopType + ", shopItemId: " + shopItemId + ", possession: " + possessionCount + ", buy count: " + buyCount);
		NwCmdShopBuy cmd = new NwCmdShopBuy(shopType, shopItemId, possessionCount, buyCount);
		// Success destroys the confirmation object directly, then shows the completion popup and
		// refreshes the list. Errors first go through NwErrorProcess.Analyze and reach ErrorBuy
		// from its callback.
		NetworkManager.ExecCmd(cmd, error => {
			if(error == null){
				Destroy(confirmPopupObj);	// 確認ポップアップを閉じる
				BuyComplete();
				listRefreshEvent();
			}
			else{
				NwErrorProcess.Analyze(error, () => {
					ErrorBuy(error, listRefreshEvent);
				});
			}
		});
	}

	private void ErrorBuy(NetworkError error, Action refreshEvent){
		// Errors that are not server-side only close and destroy the confirmation, without
		// refreshing the list.
		if(error.Type != NetworkError.ErrorType.Others){
			confirmWindow.Close(() => {
				Destroy(confirmPopupObj);
			});
			return;
		}
		switch (error.ServerErrorType)
		{
			// Purchase-limit and period-over errors show the server's message. Only after that
			// message is dismissed does the code close the confirmation and refresh the list. No
			// other server error type has a branch here.
			case NetworkError.OtherErrorType.BUY_COUNT_LIMIT_OVER:
			case NetworkError.OtherErrorType.BUY_PERIOD_OVER:       // 現在購入できない時のエラーも共通
				PopupWindowManager.Open(error.ErrorMessage, () => {
					confirmWindow.Close(() => {
						Destroy(confirmPopupObj);	// 確認ポップアップを閉じる
						refreshEvent();
					});
				});
				break;
		}
	}

	private void BuyComplete(){
		ShopBuyCompletePopup compPop = Instantiate(buyCompletePopPrefab);
		// The count shown is what the player will own after the purchase; for example, owning 3
		// and buying 2 shows 5.
		compPop.Init(iconId, itemData.item_id, buyCount + itemData.possession_count, itemData.item_name);
		GameObject go = compPop.gameObject;
		PopupWindowManager.OpenCustom(go, () => {
			Destroy(go);
			compPop = null;
		}, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
		
	}

	private void OpenDetail(){
		IconDetailPopup popup = Instantiate(detailPopPrefab);
		// The detail popup is opened only once its Init invokes this callback.
		popup.Init(iconId, itemData.item_id, () => {
			PopupWindowManager.OpenCustom(popup.gameObject, () => {
				Destroy(popup.gameObject);
			}, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
		});
	}
	private void OpenConfirm(Action refreshEvent){
		buyCount = 1;
		ShopBuyConfirmPopup popup = Instantiate(buyPopupPrefab);
		popup.Init(iconId, itemData, count => {
			buyCount = count;
		});
		confirmPopupObj = popup.gameObject;
		// Decide sends the purchase with buyCount as it is at that moment; cancel only destroys
		// the popup object.
		confirmWindow = PopupWindowManager.OpenCustom(confirmPopupObj, () => {
			ExecShopItemBuy (itemData.shop_type, itemData.shop_item_id, itemData.possession_count, buyCount, refreshEvent);
		}, () => {
			Destroy(popup.gameObject);
		}, confirmTitleSp, buttonSpriteType: PopupWindow.ButtonSpriteType.Selection);
	}

	private bool GrayoutList(){
		// Checks run in order, and the first failing one sets the alert text: no purchases left,
		// then possession cap reached, then not enough fan club points. For example, an Item-type
		// entry with 9999 owned and limit_count 1 shows the item-max message.
		alertObj.SetActive(false);
		if (itemData.limit_count <= 0){
			alertObj.SetActive(true);
			alertText.text = TextManager.Get(TextType.Shop.DontBuyLimitMax);
			return true;
		}
		if((itemData.item_type != (int)Icon.IconType.Item && (itemData.possession_count >= maxGoodsCount))
			|| (itemData.item_type == (int)Icon.IconType.Item && (itemData.possession_count >= maxItemCount))){
			alertObj.SetActive(true);
			alertText.text = TextManager.Get(TextType.Shop.DontBuyItemMax);
			return true;
		}
		if(SingletonClass<GameData>.Instance.UserData.FanClubPoint < itemData.need_fan_club_point){
			alertObj.SetActive(true);
			alertText.text = TextManager.Get(TextType.Shop.FPShortage);
			return true;
		}

		return false;
	}
}
