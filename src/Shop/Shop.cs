/*
 * Runs the shop menu. Init wires the tab and page buttons, then loads the first tab's page from
 * the serialized per-tab data. It loads the banner, and only after that succeeds does it reveal
 * the tabs and build the item list. Switching tab or page goes through UpdateList, which reloads
 * nwShopData and bannerList through ExecShopItemList, reloads the banner only when its images
 * changed, and rebuilds the item boards. selectTab, currentPageIndex and maxPageIndex are shared
 * state: ChangePage pages within selectTab, and the page bounds come from whichever nwShopData was
 * loaded last.
 */
namespace Shop
{
	using System;
	using System.Collections.Generic;
	using VELBEVEX;
	using VELBEVEX.Network;
	using UnityEngine;
	using UnityEngine.UI;
	using UniRx;

	public class Shop: MenuObject
	{
		[SerializeField] private ShopItemListBoard baseItem;
		[SerializeField] private Transform contentTarget;

		[SerializeField] private Icon.IconBoard itemIcon;
		[SerializeField] private ShopBanner banner;

		//タブ関係
		[SerializeField] Sprite[] tabSpriteOn;
		[SerializeField] Sprite[] tabSpriteOff;
		[SerializeField] Image[] tabMarks;
		[SerializeField] Button[] tabButtons;
		/// <summary>
		/// Last valid tab index, set in Init from the button count; ClickTab rejects any index
		/// outside 0..maxTabIndex.
		/// </summary>
		private int maxTabIndex;
		/// <summary>
		/// Tab shown first; with InitData's mapping, index 1 selects shopPosterParam.
		/// </summary>
		private const int FirstTab = 1;

		//ページ送り関係
		private const int pageLimitItemNum = 10;
		[SerializeField] Button prevButton;
		[SerializeField] Button nextButton;
		[SerializeField] NumberSpriteController currentPageNoCtrl;
		[SerializeField] NumberSpriteController MaxPageNoCtrl;
		private int currentPageIndex;
		private int maxPageIndex;

		[SerializeField] ShopHeader header;
		[SerializeField] Scrollbar scrollbar;

		private List<ShopItemListBoard> itemList = new List<ShopItemListBoard>();
		/// <summary>
		/// -1 means no tab is selected yet, so ChangeTab has no previous tab to switch off.
		/// </summary>
		private int selectTab = -1;

		private NwDataShopList.OutParameter nwShopData;
		NwDataShopList.OutParameter.EventBanner[] bannerList;
		bool errorFlag = false;

		//アプリ起動時に一気にとるNW
		[SerializeField] public NwDataShopList.OutParameter[] shopBgmParam;
		/// <summary>
		/// Per-tab data arrays chosen by InitData; each element holds one page and is indexed by
		/// the zero-based page number.
		/// </summary>
		[SerializeField] public NwDataShopList.OutParameter[] shopBadgeParam;
		[SerializeField] public NwDataShopList.OutParameter[] shopPosterParam;
		[SerializeField] public NwDataShopList.OutParameter[] shopTicketParam;
		[SerializeField] public NwDataShopList.OutParameter[] shopLimitedParam;

		public override void Init(Action finished)
		{
			//タブの初期化
			for (int i = 0; i < tabButtons.Length; i++)
			{
				// Copy of i so each click handler keeps its own tab index rather than the loop
				// variable's final value.
				int index = i;
				tabButtons[i].OnClickAsObservable().Subscribe(x => {
					// forceSelect true lets a click on the tab that is already selected still
					// reset to page 0 and reload the list.
					ClickTab(index, false, true);
				}).AddTo(this.gameObject);
				// Tabs stay hidden until the banner has loaded.
				tabButtons[i].gameObject.SetActive(false);
			}
			maxTabIndex = tabButtons.Length - 1;

			//ページ送り関係の初期化
			prevButton.OnClickAsObservable().Subscribe(x => {
				ChangePage(-1);
			}).AddTo(this.gameObject);

			nextButton.OnClickAsObservable().Subscribe(x => {
				ChangePage(1);
			}).AddTo(this.gameObject);

			//NW処理
			ExecShopItemList(FirstTab, 0, (NwCmdShopList cmd) => {
				header.Init();

				LoadBanner(() => 
				{
					foreach(Button b in tabButtons){
						b.gameObject.SetActive(true);
					}
					// Order matters: ChangeTab sets selectTab before paging can use it, and the
					// list and page count are built from the nwShopData loaded above, so no second
					// load is needed.
					ChangeTab(FirstTab, true);
					InitCurrentPage(0);

					//アイテムリストの初期化
					OnClickItem(FirstTab, 0);
					//アイテムリスト下部の算出ページ数の初期化
					InitMaxPageNum();

					//初期化終了
					base.Init(finished);
				},() => {
					// errorFlag keeps repeated banner error callbacks from calling base.Init more
					// than once.
					if(!errorFlag){
						systemError = SystemErrorType.DownloadAsset;
						base.Init(finished);
						errorFlag = true;
					}
				});
			}, (error) => {
				// 画面表示モードはembedに変更していない。
				// タブによってNW状況が異なるため
				if( error.Type != NetworkError.ErrorType.Others ){
					// Errors not of type Others go through NwErrorProcess.Analyze before the menu
					// finishes initializing; Others errors finish it directly.
					NwErrorProcess.Analyze(error, () => {
						base.Init(finished);
					});
				}
				else{
					base.Init(finished);
				}
			});
		}

		private void ClickTab(int index, bool isInit, bool forceSelect = false)
		{
			if(!forceSelect && selectTab == index)
			{
				return;
			}
			if(0 <= index && index <= maxTabIndex)
			{
				//タブ変更
				ChangeTab(index, isInit);
				//初期ページ設定
				InitCurrentPage(0);
				//リスト更新
				UpdateList(index, 0);
			}
			else
			{
				LHDebug.LogError("invalid index: " + index);
			}

			//ページ送り系初期化
			InitMaxPageNum();
		}

		private void ExecShopItemList(int shopType,int pageCount, Action<NwCmdShopList> onCompleted, Action<NetworkError> OnFailed = null)
		{
			// The page is passed one-based while pageCount is zero-based, so page 0 becomes 1.
			NwCmdShopList cmd = new NwCmdShopList(
				shopType,
				pageCount + 1
			);

			// Data comes from the serialized arrays, and onCompleted runs before this method
			// returns.
			nwShopData = InitData(shopType, pageCount);

			bannerList = nwShopData.event_banner_list;
			onCompleted(cmd);
		}

		private NwDataShopList.OutParameter InitData(int index ,int page)
		{
			NwDataShopList.OutParameter[] items = null;

			// Maps the tab index to an array: 0 limited, 1 poster, 2 badge, 3 BGM, 4 ticket.
			switch (index)
			{
				case 0:
					items = shopLimitedParam;
					break;
				case 1:
					items = shopPosterParam;
					break;
				case 2:
					items = shopBadgeParam;
					break;
				case 3:
					items = shopBgmParam;
					break;
				case 4:
					items = shopTicketParam;
					break;
				default:
				LHDebug.Log("error index");
					break;
			}
					
			return items[page];

		}
		//リスト要素更新
		private void DestroyItemBoards()
		{
			foreach (ShopItemListBoard item in itemList)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			itemList.Clear();
		}

		private void UpdateList(int shopType, int page)
		{
			// Captured before ExecShopItemList replaces bannerList, so UpdateBanner can compare
			// the old list with the new one.
			NwDataShopList.OutParameter.EventBanner[] oldBannerList = bannerList;
			ExecShopItemList(shopType, page, (NwCmdShopList cmd) => {
				UpdateBanner(oldBannerList);
				OnClickItem(shopType, page);
			});
		}

		//リストクリック
		private void OnClickItem(int shopType, int page)
		{
			//リスト更新
			DestroyItemBoards();

			// Each shop item gets a fresh board under contentTarget and an icon under that board's
			// iconParent, placed at the origin with unit scale.
			foreach (NwDataShopList.OutParameter.ShopItem iciteam in nwShopData.shop_item_list)
			{
				var listItem = UnityEngine.Object.Instantiate(baseItem);
				listItem.transform.SetParent(contentTarget);
				itemList.Add(listItem);

				Transform targetTransform = listItem.iconParent;
				var iconItemIcon = UnityEngine.Object.Instantiate(itemIcon);
				iconItemIcon.transform.SetParent(targetTransform.transform);
				iconItemIcon.transform.localPosition = Vector3.zero;
				iconItemIcon.transform.localScale = Vector3.one;
				// GetHashCode on the enum yields its underlying integer, which serves as the icon
				// type id.
				iconItemIcon.SetData(Icon.IconType.Item.GetHashCode(), iciteam.item_id, iciteam.possession_count);
				iconItemIcon.HideCount();

				listItem.Init(shopType, Icon.IconType.Item.GetHashCode(), iciteam, delegate 
				{
					// After a purchase, the board asks to reload the same tab and page, which
					// rebuilds every board, including this one.
					UpdateList(shopType, page);
				});
			}
		}

		//ページ送り初期化
		private void InitMaxPageNum()
		{
			// Rounds up: item_count 25 with show_count 10 gives 2 remainder 5, so 3 pages and
			// maxPageIndex 2. show_count must be non-zero.
			int maxPage = nwShopData.item_count / nwShopData.show_count;
			if (nwShopData.item_count % nwShopData.show_count != 0)
				maxPage++;

			maxPageIndex = maxPage - 1;
			MaxPageNoCtrl.SetSprite(maxPage);
		}

		private void ChangePage(int sendPage)
		{
			bool bIsSuccess = false;
			int nextPage = currentPageIndex + sendPage;

			// Out-of-range moves do nothing; on page 0, prev gives -1 and is ignored.
			if (0 <= nextPage && nextPage <= maxPageIndex)
			{
				InitCurrentPage(nextPage);
				bIsSuccess = true;
			}

			if (bIsSuccess)
			{
				// Reloads the same tab at the new page and scrolls back to value 1.0.
				UpdateList(selectTab, currentPageIndex);
				scrollbar.value = 1.0f;
			}
		}

		private void InitCurrentPage(int index)
		{
			currentPageIndex = index;
			currentPageNoCtrl.SetSprite(index + 1);
		}

		//タブ変更
		private void ChangeTab(int index, bool isInit)
		{
			// Reselecting the current tab leaves the visuals and scroll position untouched.
			if(selectTab == index)
				return;

			tabButtons[index].animator.SetBool("isActive", true);
			tabMarks[index].sprite = tabSpriteOn[index];
			if(selectTab != -1)
			{
				tabButtons[selectTab].animator.SetBool("isActive", false);
				tabMarks[selectTab].sprite = tabSpriteOff[selectTab];
			}

			selectTab = index;

			scrollbar.value = 1.0f;
		}

		private void UpdateBanner(NwDataShopList.OutParameter.EventBanner[] old)
		{
			bool isUpdate = false;

			// The banner reloads only if the count differs or any position has a different
			// image_id. For example, [3,5] against [3,7] reloads, while [3,5] against [3,5] does
			// not.
			if(bannerList.Length != old.Length)
			{
				isUpdate = true;
			}
			else
			{
				for(int i = 0; i < bannerList.Length; i++)
				{
					if(bannerList[i].image_id != old[i].image_id)
					{
						isUpdate = true;
						break;
					}
				}
			}

			if(isUpdate)
			{
				// A failure here shows a download error popup instead of setting systemError as
				// Init does.
				LoadBanner(() => { LHDebug.Log( "LoadSuccess" ); }, () => { PopupWindowManager.Error(SystemErrorType.DownloadAsset); });
			}
		}

		private void LoadBanner(Action successEvent, Action errorEvent)
		{
			banner.InitBanner(bannerList, successEvent, errorEvent);
		}

	}
}
