/*
 * Shows a paged, tabbed list of rewards that are exchanged for dress points, fetched from the
 * server one page at a time. Init requests the first Card page; on success Initialize wires the
 * page controller and tab buttons, then builds one DressExchangeList board per reward in nwData.
 * Page changes, tab clicks and finished exchanges all go through UpdateList, which fetches again
 * through ExecRewardList, destroys the old boards and builds new ones. The callbacks read nwData,
 * pointCount and noListFlag, which the command's success handler fills in.
 */
using VELBEVEX;
using VELBEVEX.Network;
using Icon;

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;

namespace Dress
{
	public class DressExchange : MenuObject
	{
		/// <summary>
		/// Values double as tab indexes: Initialize casts each tab button's index to this type, and
		/// ChangeTab indexes tabButtons, tabMarks, tabSpriteOn and tabSpriteOff with it, so those
		/// arrays must share one order. None means no tab is selected yet.
		/// </summary>
		public enum ExchangeType
		{
			None = -1,
			Limit = 0,
			Card = 1,
			Goods = 2,
			Item = 3,
		}

		[SerializeField] private DressExchangeList baseItem;
		[SerializeField] private Transform contentTarget;
		[SerializeField] private Sprite[] tabSpriteOn;
		[SerializeField] private Sprite[] tabSpriteOff;
		[SerializeField] private Image[] tabMarks;
		[SerializeField] private Button[] tabButtons;
		[SerializeField] private ListBoardPageController pageController;
		[SerializeField] private Image pointCountBaseImg;
		[SerializeField] private NumberSpriteController pointCountNumSpr;
		[SerializeField] private Scrollbar scrollbar;
		[SerializeField] private Image listNoneImage;
		/// <summary>
		/// True when the last fetched page has no rewards; set in ExecRewardList and used to show
		/// listNoneImage instead of the page controller.
		/// </summary>
		private bool noListFlag = false;

		private const ExchangeType FirstTab = ExchangeType.Card;
		private const int FirstPageIdx = 0;

		private ExchangeType selectTab = ExchangeType.None;
		private List<DressExchangeList> itemList = new List<DressExchangeList>();

		/// <summary>
		/// Static so that DressExchangeList can read it for the point check and the confirm popup;
		/// every reward-list response overwrites it.
		/// </summary>
		public static int pointCount = 0;
		private NwDataDressRewardInfo.OutParameter nwData;

		/// <summary>
		/// On failure the error is stored and only the base Init runs, so Initialize never wires
		/// the tabs or pages.
		/// </summary>
		public override void Init( Action finished )
		{
			ExecRewardList( ExchangeType.Card, FirstPageIdx, () =>
			{
				this.Initialize();
				finished();
			},
			( error ) =>
			{
				this.networkError = error;
				base.Init( finished );
			} );
		}

		private void Initialize()
		{
			// A page change reloads the currently selected tab at that page.
			this.pageController.Init( ( page ) =>
			{
				UpdateList( selectTab, page );
			} );

			this.pageController.gameObject.SetActive( !noListFlag );

			for ( int i = 0; i < tabButtons.Length; i++ )
			{
				ExchangeType tabType = (ExchangeType)i;

				// The Where filter drops clicks on the tab already shown, so no needless request
				// is made; tabType is a fresh local per loop, so each handler keeps its own tab.
				tabButtons[ i ].OnClickAsObservable()
					.Where( _ => this.selectTab != tabType )
					.Subscribe( x => this.ClickTab( tabType, false ) )
					.AddTo( this.gameObject );
			}

			this.pointCountNumSpr.SetSprite( pointCount );

			//データがなければ
			if ( noListFlag )
			{
				this.pageController.gameObject.SetActive( false );
				this.listNoneImage.gameObject.SetActive( true );
			}
			else
			{
				// Page count comes from item_count and show_count of the first response.
				this.pageController.InitPage( FirstPageIdx, this.nwData.item_count, this.nwData.show_count );
				this.OnClickItem( ExchangeType.Card, FirstPageIdx );
			}

			//最初のタブの表示
			this.ChangeTab( FirstTab, true );
		}

		private void ClickTab( ExchangeType shopType, bool isInit )
		{
			// Rejects None and indexes past the tab range before touching the tab arrays.
			if ( ExchangeType.None != shopType && (int)shopType <= tabButtons.Length )
			{
				this.ChangeTab( shopType, isInit );
				this.UpdateList( shopType, FirstPageIdx );
			}
			else
			{
				LHDebug.LogError( "invalid index: " + (int)shopType );
			}
		}

		private void UpdateList( ExchangeType shopType, int page )
		{
			// Order matters: the point total is redrawn first, then old boards are destroyed
			// before new ones are added, so boards from two pages never mix.
			this.ExecRewardList( shopType, page, () =>
			{
				this.pointCountNumSpr.SetSprite( pointCount ); //ポイントの数を更新

				this.DestroyItemBoards();

				if ( noListFlag )
				{
					this.pageController.gameObject.SetActive( false );
					this.listNoneImage.gameObject.SetActive( true );
				}
				else
				{
					this.pageController.InitPage( page, this.nwData.item_count, this.nwData.show_count );
					this.listNoneImage.gameObject.SetActive( false );
					this.OnClickItem( shopType, page );
					this.pageController.gameObject.SetActive( true );

					//リストのスクロールバーを最上部に
					this.scrollbar.value = 1;
				}
			} );
		}

		/// <summary>
		/// Creates one board per reward in the latest response; each board's refresh callback
		/// reloads the same tab and page after an exchange, which also destroys that board.
		/// </summary>
		private void OnClickItem( ExchangeType shopType, int page )
		{
			foreach ( NwDataDressRewardInfo.OutParameter.RewardItem rItem in this.nwData.reward_item_list )
			{
				DressExchangeList item = Instantiate( this.baseItem );
				item.transform.SetParent( this.contentTarget );
				this.itemList.Add( item );

				item.Init( rItem, () =>
				{
					UpdateList( shopType, page );
					LHDebug.Log( "header refresh ok" );
				} );
			}
		}

		private void ExecRewardList( ExchangeType shopType, int pageCount, Action onCompleted, Action<NetworkError> OnFailed = null )
		{
			// The page controller counts from 0 but the request counts from 1, so page 0 asks for
			// page 1.
			NwCmdDressRewardInfo cmd = new NwCmdDressRewardInfo( (int)shopType, pageCount + 1 );
			cmd.SucceededEvent = ( data ) =>
			{
				this.nwData = data;
				DressExchange.pointCount = nwData.dress_point_count;
				this.noListFlag = nwData.reward_item_list.Length == 0;
			};

			// Success runs onCompleted; failure goes to OnFailed when given, else to the shared
			// error handling, which is the case for UpdateList.
			NetworkManager.ExecCmd( cmd, error =>
			{
				if ( error == null )
				{
					onCompleted();
				}
				else
					if ( OnFailed != null )
				{
					OnFailed( error );
				}
				else
				{
					NwErrorProcess.Analyze( error );
				}
			} );
		}

		private void DestroyItemBoards()
		{
			foreach ( DressExchangeList item in itemList )
			{
				GameObject.Destroy( item.gameObject );
			}
			this.itemList.Clear();
		}

		/// <summary>
		/// Selecting the current tab does nothing; otherwise the new tab is switched on and the old
		/// one off, skipping the old one when nothing was selected, as on the first call from
		/// Initialize.
		/// </summary>
		private void ChangeTab( ExchangeType shopType, bool isInit )
		{
			if ( this.selectTab == shopType )
			{
				return;
			}

			int number = (int)shopType;
			this.tabButtons[ number ].animator.SetBool( "isActive", true );
			this.tabMarks[ number ].sprite = this.tabSpriteOn[ number ];

			if ( this.selectTab != ExchangeType.None )
			{
				int oldTab = (int)this.selectTab;
				this.tabButtons[ oldTab ].animator.SetBool( "isActive", false );
				this.tabMarks[ oldTab ].sprite = this.tabSpriteOff[ oldTab ];
			}

			this.selectTab = shopType;
		}

		/// <summary>
		/// Builds a fixed sample response of ten rewards: index 4 is a card with option JSON, 5 and
		/// 7 are new, and 7 is also limited.
		/// </summary>
		private NwDataDressRewardInfo.OutParameter CreateDummy()
		{
			NwDataDressRewardInfo.OutParameter output = new NwDataDressRewardInfo.OutParameter();
			output.item_count = 10;
			output.show_count = 20; //1pageの表示数
			output.dress_point_count = 560;
			output.reward_item_list = new NwDataDressRewardInfo.OutParameter.RewardItem[ 10 ];

			for ( int i = 0; i < output.reward_item_list.Length; i++ )
			{
				output.reward_item_list[ i ] = new NwDataDressRewardInfo.OutParameter.RewardItem();

				output.reward_item_list[ i ].reward_shop_item_id = i;
				output.reward_item_list[ i ].item_id = ( i != 4 ) ? ( 30 + i ).ToString() : "DFE01-013";
				output.reward_item_list[ i ].item_name = "dummy" + i;
				output.reward_item_list[ i ].item_type = ( i != 4 ) ? 7 : Icon.IconType.Card.GetHashCode();
				output.reward_item_list[ i ].option_json = ( i != 4 ) ? string.Empty : "{\"rare\":15,\"brand\":4,\"evolution_type\":3,\"compatibility\":\"0\"}";
				output.reward_item_list[ i ].limit_count = 7;
				output.reward_item_list[ i ].need_dress_point = 40;
				output.reward_item_list[ i ].have_count = 2;
				output.reward_item_list[ i ].is_new = ( i == 5 || i == 7 );
				output.reward_item_list[ i ].is_limited = ( i == 7 );
				output.reward_item_list[ i ].limit_at = ( i == 7 ) ? "2017-09-16 22:32:00" : string.Empty;
			}
			return output;
		}
	}
}
