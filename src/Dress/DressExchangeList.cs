/*
 * One reward board in the exchange list. Init fills in text and icon from one RewardItem, links
 * the icon to a detail popup when the icon allows a large view, and links the button to a confirm
 * popup unless GrayoutList blocks the reward. The confirm popup reports the chosen quantity into
 * buyCount; confirming sends the exchange, and on success the user data is updated, the confirm
 * popup destroyed, a completion popup shown and the refresh callback from DressExchange called,
 * which rebuilds every board. confirmWindow and confirmPopupObj are set by OpenConfirm and used by
 * the result handlers.
 */
using VELBEVEX;
using VELBEVEX.Network;
using Card;
using Icon;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace Dress
{
	public class DressExchangeList : MonoBehaviour
	{
		/// <summary>
		/// Possession caps picked by GetMaxPossession; 99 is the default for types without their
		/// own cap.
		/// </summary>
		private const int maxPossessionCount = 99;
		private const int maxItemPossessionCount = 9999;
		private const int maxFpPossessionCount = 999999999;

		[SerializeField] private Text nameText;
		[SerializeField] private Transform iconParent;
		[SerializeField] private IconBoard itemIcon;
		[SerializeField] private Button button;
		[SerializeField] private GameObject newImage;
		[SerializeField] private GameObject limitedImage;
		[SerializeField] private Text limitCountText;
		[SerializeField] private Text numText;
		[SerializeField] private Sprite confirmTitleSp;

		[SerializeField] private GameObject alertObj;
		[SerializeField] private Text alertText;
		[SerializeField] private ExchangeConfirm exchangeConfirmPrefab;
		[SerializeField] private ExchangeComplete exchangeCompletePrefab;

		[SerializeField] private IconDetailPopup detailPopPrefab;
		[SerializeField] private Button iconTapArea;

		private int iconId;
		private NwDataDressRewardInfo.OutParameter.RewardItem itemData;
		/// <summary>
		/// Starts at 1 and is overwritten by the confirm popup's callback; the same value is sent
		/// in the request and added to have_count on the completion popup.
		/// </summary>
		private int buyCount = 1;

		private PopupWindow confirmWindow;
		private GameObject confirmPopupObj;

		private IconData iconData;
		private CardOverAllData cardData;

		public void Init( NwDataDressRewardInfo.OutParameter.RewardItem listItem, Action refreshEvent )
		{
			this.itemData = listItem;
			// GetHashCode of an int returns the int itself, so iconId equals item_type.
			this.iconId = listItem.item_type.GetHashCode();

			this.nameText.text = this.itemData.item_name;
			this.numText.text = string.Format( TextManager.Get( TextType.Dress.ExchangeValue ), this.itemData.need_dress_point );
			this.CreateIcon();

			// The icon is tappable only when icon data exists and allows a large view; otherwise
			// the tap area is disabled.
			if ( this.iconData != null && this.iconData.IsShowBig )
			{
				this.iconTapArea.OnClickAsObservable()
								.Subscribe( _ => this.OpenDetail() )
								.AddTo( this.gameObject );
			}
			else
			{
				this.iconTapArea.interactable = false;
			}

			// A blocked reward gets no button handler and no limit text, so it can't be exchanged
			// from this board.
			if ( !GrayoutList() )
			{
				this.limitCountText.text = string.Format( TextManager.Get( TextType.Shop.LimitCount ), listItem.limit_count );
				this.button.OnClickAsObservable()
					.Subscribe( x => OpenConfirm( refreshEvent ) )
					.AddTo( this.gameObject );
			}

			// The limited badge wins over the new badge: a reward that is both shows only the
			// limited one.
			if ( this.itemData.is_limited )
			{
				limitedImage.SetActive( true );
			}
			else
				if ( this.itemData.is_new )
			{
				newImage.SetActive( true );
			}
		}

		private void CreateIcon()
		{
			IconBoard targetIcon = Instantiate( itemIcon );
			targetIcon.transform.SetParent( this.iconParent );
			targetIcon.transform.localPosition = Vector3.zero;
			targetIcon.transform.localScale = Vector3.one;

			// Only card rewards build cardData, which is later passed to the detail popup; for
			// other types it stays null.
			bool isCardType = ( itemData.item_type == IconType.Card.GetHashCode() );

			if ( isCardType )
			{
				cardData = CreateCardIconData( this.itemData.item_id, this.itemData.option_json );
				targetIcon.SetCardData( itemData.item_id, itemData.option_json );
			}
			else
			{
				targetIcon.SetData( itemData.item_type, itemData.item_id, itemData.have_count );
			}

			targetIcon.HideCount();
			this.iconData = targetIcon.IconData;
		}

		private CardOverAllData CreateCardIconData( string cardId, string optionJson )
		{
			CardOverAllData data = new CardOverAllData();
			// Null or empty option JSON gives a card with rare, brand and evolution type all 0.
			if ( !string.IsNullOrEmpty( optionJson ) )
			{
				CardOption option = JsonUtility.FromJson<CardOption>( optionJson );
				data.SetValueData( cardId, option.rare, option.brand, option.evolution_type, option.compatibility );
			}
			else
			{
				data.SetValueData( cardId, 0, 0, 0 );
			}
			return data;
		}

		private void ExecRewardExchange( int shopItemId, int possessionCount, int buyCount, Action listRefreshEvent )
		{
			LHDebug.Log( "shopItemId: " + shopItemId + ", possession: " + possessionCount + ", buy count: " + buyCount );

			// The possession count sent is have_count as it was when the list was fetched.
			NwCmdDressRewardExchange cmd = new NwCmdDressRewardExchange( shopItemId, possessionCount, buyCount );
			NetworkManager.ExecCmd( cmd, error =>
			{
				if ( error == null )
				{
					// User data is replaced from the response before the popups change and the
					// list reloads.
					SingletonClass<GameData >.Instance.UserData.Set( cmd.Data.OutParam.user_data );

					Destroy( this.confirmPopupObj );
					ExchangeComplete();
					listRefreshEvent();
				}
				else
				{
					// The shared error handling runs first, then ErrorExchange as its follow-up.
					NwErrorProcess.Analyze( error, () => ErrorExchange( error, listRefreshEvent ) );
				}
			} );
		}

		private void ErrorExchange( NetworkError error, Action refreshEvent )
		{
			// Errors other than server-side ones only close the confirm window; among server
			// errors only the two cases below show the message, close the window and reload the
			// list, and other types take no action here.
			if ( error.Type != NetworkError.ErrorType.Others )
			{
				this.confirmWindow.Close( () =>
				{
					Destroy( this.confirmPopupObj );
				} );
			}
			else
			{
				switch ( error.ServerErrorType )
				{
					//個数が足りない場合はリストを更新
					case NetworkError.OtherErrorType.BUY_COUNT_LIMIT_OVER:  //交換上限オーバー
					case NetworkError.OtherErrorType.BUY_PERIOD_OVER:  //交換限定開催時刻外

						PopupWindowManager.Open( error.ErrorMessage, () =>
						{
							this.confirmWindow.Close( () =>
							{
								Destroy( this.confirmPopupObj );
								refreshEvent();
							} );
						}, buttonSpriteType: PopupWindow.ButtonSpriteType.Close );
						break;
				}
			}
		}

		private void ExchangeComplete()
		{
			ExchangeComplete compPop = Instantiate( exchangeCompletePrefab );
			// The count shown is the amount bought plus the amount already owned, e.g. owning 2
			// and buying 3 shows 5.
			compPop.Init( this.iconId, this.itemData.item_id, this.buyCount + this.itemData.have_count, this.itemData.item_name );

			GameObject go = compPop.gameObject;
			PopupWindowManager.OpenCustom( go, () =>
			{
				Destroy( go );
				compPop = null;
			}, buttonSpriteType: PopupWindow.ButtonSpriteType.Close );
		}

		private void OpenDetail()
		{
			var popup = Instantiate( this.detailPopPrefab );
			popup.Init( this.iconId, this.itemData.item_id, () =>
			{
				PopupWindowManager.OpenCustom( popup.gameObject, () =>
				{
					Destroy( popup.gameObject );
				}, buttonSpriteType: PopupWindow.ButtonSpriteType.Close );
			},
			cardData );
		}

		private void OpenConfirm( Action refreshEvent )
		{
			ExchangeConfirm popup = Instantiate( this.exchangeConfirmPrefab );
			popup.Init( DressExchange.pointCount, itemData, ( count ) => this.buyCount = count );
			this.confirmPopupObj = popup.gameObject;

			// The first callback sends the exchange with the latest buyCount; the second destroys
			// the popup object.
			this.confirmWindow = PopupWindowManager.OpenCustom( confirmPopupObj, () =>
			{
				ExecRewardExchange( itemData.reward_shop_item_id, itemData.have_count, buyCount, refreshEvent );
			}, () =>
			{
				Destroy( popup.gameObject );
			}, confirmTitleSp, PopupWindow.ButtonSpriteType.Selection );
		}

		/// <summary>
		/// Checks run in order: exchange limit left, possession cap, then points; the first failure
		/// shows its alert and returns true. Example: limit_count 7, have_count 2, need_dress_point
		/// 40 and pointCount 30 pass the first two and fail on points.
		/// </summary>
		private bool GrayoutList()
		{
			alertObj.SetActive( false );

			if ( this.itemData.limit_count <= 0 )
			{
				alertObj.SetActive( true );
				alertText.text = TextManager.Get( TextType.ExchangeShop.LimitMax );
				return true;
			}

			int maxPossession = GetMaxPossession();
			if ( this.itemData.have_count >= maxPossession )
			{
				alertObj.SetActive( true );
				alertText.text = TextManager.Get( TextType.ExchangeShop.PossessionMax );
				return true;
			}

			if ( DressExchange.pointCount < this.itemData.need_dress_point )
			{
				alertObj.SetActive( true );
				alertText.text = TextManager.Get( TextType.Dress.ExchangePtShortage );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Item and Material return 9999, FcPoint returns 999999999, and every other type returns
		/// 99.
		/// </summary>
		private int GetMaxPossession()
		{
			const int max = maxPossessionCount;

			switch ( (IconType)this.itemData.item_type )
			{
				case IconType.Item:
				case IconType.Material:
					return maxItemPossessionCount;

				case IconType.FcPoint:
					return maxFpPossessionCount;
			}

			return max;
		}
	}
}
