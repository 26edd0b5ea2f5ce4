/*
 * Runs the stamina-recovery item flow before a live. Play stores the stamina cost, and GetItemList
 * fetches the user's live items, then takes one of three paths: enough stamina, items to offer, or
 * no items, which leads to purchase. Offering items opens a prompt and then a list window of
 * boards built from the fetched data. Pressing use on a board confirms, calls the use API and
 * shows a result window that can chain further uses. Close re-checks stamina against the stored
 * cost to close the list, rebuild it or move to purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using System;
using System.Collections.Generic;
using Live;

/// <summary>
/// ライブ選択中アイテム管理
/// </summary>
public class LiveSelectItemManager : MonoBehaviour
{
	[SerializeField]
	private Sprite inductionTitleSprite;
	[SerializeField]
	private Sprite useSprite;			// 使用画像

	[SerializeField]
	private Sprite closeSprite;			// 閉じる画像

	[SerializeField]
	private Sprite continueUseSprite;	// 連続使用画像

	[SerializeField]
	private Sprite itemListTitleSprite;//  アイテムリスト消耗アイテムタイトル
	[SerializeField]
	private Sprite confirmTitleSprite;//  アイテム使用確認タイトル
	[SerializeField]
	private Sprite resultTitleSprite;//  アイテム使用結果タイトル
	[SerializeField]
	private LiveItemListBoard itemBoardBase;	// アイテムボードベース
	[SerializeField]
	private GameObject itemListObj;		// アイテムリスト呼び出しオブジェクト
	[SerializeField]
	private Transform itemTarget;		// アイテムリストボードの親となるオブジェクト
	[SerializeField]
	private LiveItemConfirm confirm;	// 確認シーン
	[SerializeField]
	private LiveItemResult result;		// 結果シーン

	[SerializeField]
	private ItemPurchase itemPurchaseObj;

	/// <summary>
	/// Boards now in the list; UpdateItemList destroys them and rebuilds them from nwDataItemList.
	/// </summary>
	private List<LiveItemListBoard> itemBoardList = new List<LiveItemListBoard>();

	/// <summary>
	/// Last item-list response. It is set only by a successful list call and read by the callbacks
	/// that run afterwards.
	/// </summary>
	private NwDataLiveItemList.OutParameter nwDataItemList;						// データベース情報

	/// <summary>
	/// Set when SetItemList opens the list window; Close calls Close on it, so Close expects
	/// SetItemList to have run.
	/// </summary>
	private PopupWindow itemListWindow;			// アイテムリストウィンドウ
	/// <summary>
	/// Stamina cost stored by Play; GetItemList and Close compare the user's stamina against it.
	/// </summary>
	private int useStamina;	// 消費スタミナ

	/// <summary>
	/// 初回プレイ処理
	/// </summary>
	public void Play(int useStamina, Action haveEnoughEvent)
	{
		this.useStamina = useStamina;

		// Enough stamina calls haveEnoughEvent directly. Owned items open a prompt whose decision
		// button opens the item list. No items start the purchase flow.
		GetItemList(haveEnoughEvent
						, () =>
						{
							PopupWindow window = PopupWindowManager.Open(TextManager.Get(VELBEVEX.TextType.LiveSelect.InductionUseItem)
																		, SetItemList
																		, () =>
																		{

																		}, inductionTitleSprite, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
							// Slot 0 is the decision "use" button and slot 1 the cancel "close"
							// button; the same layout is used for every prompt here.
							window.SetButtonSprite(0, useSprite, PopupWindow.ButtonType.Decision);
							window.SetButtonSprite(1, closeSprite, PopupWindow.ButtonType.Cancel);
						}
						, PlayPurchaseItem
						);
	}


	/// <summary>
	/// アイテムAPIデータ取得
	/// </summary>
	public void GetItemList(Action haveEnoughEvent, Action itemListEvent, Action itemNotFoundEvent)
	{
		// The three-way choice runs only after a successful fetch; on error none of the callbacks
		// runs.
		ExecLiveItemListApi(() =>
		{
			// 情報更新
			if (nwDataItemList.user_data != null)
			{
				// Server user data is applied first, so the stamina comparison below sees fresh
				// values.
				SingletonClass<GameData>.Instance.UserData.Set(nwDataItemList.user_data);
			}

			// Stamina is checked before items, so a user with enough stamina never sees the list,
			// even while holding items. A null or empty item_list counts as no items.
			if (useStamina <= SingletonClass<GameData>.Instance.UserData.Stamina)
			{
				haveEnoughEvent();
			}
			else if (nwDataItemList.item_list != null && 0 < nwDataItemList.item_list.Length)
			{
				itemListEvent();
			}
			else // アイテム未所持
			{
				itemNotFoundEvent();
			}

		});

	}


	/// <summary>
	/// アイテムリストセット
	/// </summary>
	private void SetItemList()
	{
		// The boards are rebuilt before the window opens; the first callback moves itemListObj
		// back under this manager's transform.
		UpdateItemList();
		//アイテムリストオブジェクトを生成表示する
		itemListWindow = PopupWindowManager.OpenCustom(itemListObj
																		, () => itemListObj.transform.SetParent(transform)
																		, null, itemListTitleSprite, PopupWindow.ButtonSpriteType.Close);
	}


	/// <summary>
	/// アイテムリストセット
	/// </summary>
	private void UpdateItemList()
	{
		// Old boards are destroyed first; Unity's null check skips boards already destroyed
		// elsewhere.
		foreach (LiveItemListBoard board in itemBoardList)
		{
			if ((board.gameObject != null))
			{
				Destroy(board.gameObject);
			}
		}

		// アイテム数文生成
		itemBoardList.Clear();

		// Reached only through GetItemList's item-list path, which ensures item_list is non-null
		// and non-empty; one board is cloned per item.
		foreach (var item in nwDataItemList.item_list)
		{
			// プレハブを生成
			LiveItemListBoard itemBoard = Instantiate(itemBoardBase);

			// 対象のオブジェクトに複製したオブジェクトを設定する
			itemBoard.SetData(item, OnUseEvent);
			// After reparenting, position and scale are reset, so each board sits at the container
			// origin at normal size.
			itemBoard.transform.SetParent(itemTarget);
			itemBoard.transform.localPosition = Vector3.zero;	// 座標調整
			itemBoard.transform.localScale = Vector3.one;

			itemBoardList.Add(itemBoard);
		}
	}


	/// <summary>
	/// アイテム購入演出
	/// </summary>
	private void PlayPurchaseItem()
	{
		// After the purchase screen, the list is fetched again. Enough stamina or still no items
		// ends the flow; owned items open the same use prompt as Play.
		itemPurchaseObj.SetPurchaseItemList(() =>
		{
			GetItemList(() =>
			{
				return;
			}, () =>
			{
				PopupWindow window = PopupWindowManager.Open(TextManager.Get(VELBEVEX.TextType.LiveSelect.InductionUseItem)
															, SetItemList
															, () =>
															{

															}, inductionTitleSprite, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
				window.SetButtonSprite(0, useSprite, PopupWindow.ButtonType.Decision);
				window.SetButtonSprite(1, closeSprite, PopupWindow.ButtonType.Cancel);
			},
			() =>
			{
				// 閉じる
				return;
			});
		});
	}


	/// <summary>
	/// 使用ボタンクリック時
	/// </summary>
	private void OnUseEvent(LiveItemListBoard itemBoard)
	{
		// The decision callback refreshes the confirm board and sends a use request with the
		// board's item id and count; cancel only refreshes the board.
		confirm.SetData(itemBoard);
		PopupWindow window = PopupWindowManager.OpenCustom(confirm.gameObject
															,() =>
															{
																confirm.RefreshBoard();

																// アイテム使用処理の呼び出し
																ExecLiveUseItemApi(itemBoard.ItemData.item_id, itemBoard.ItemCount, (NwDataLiveUseItem.OutParameter data) =>
																{
																	// 成功時
																	OnUseItemSucceeded(data, itemBoard);
																});

															}
															,() =>
															{
																confirm.RefreshBoard();
															}, confirmTitleSprite, PopupWindow.ButtonSpriteType.Close);
		window.SetButtonSprite(0, useSprite, PopupWindow.ButtonType.Decision);
		window.SetButtonSprite(1, closeSprite, PopupWindow.ButtonType.Cancel);
	}


	/// <summary>
	/// アイテムを使用した時
	/// </summary>
	/// <param name="resultData"></param>
	private void OnUseItemSucceeded(NwDataLiveUseItem.OutParameter resultData, LiveItemListBoard itemBoard)
	{
		result.SetData(resultData, itemBoard);

		// The body always returns, so at most one window opens. With items left and stamina below
		// max, the window offers continue-use, which calls the use API again and re-enters this
		// method.
		while (0 < itemBoard.ItemCount && !SingletonClass<GameData>.Instance.UserData.IsMaxStamina) // アイテムがなくなるまで ※スタミナがマックス値から回復してしまうと、使用APIが走らなくなる仕様
        {
			PopupWindow window = PopupWindowManager.OpenCustom(result.gameObject
															, ()=>
															{

																// 再度アイテム使用処理の呼び出し
																ExecLiveUseItemApi(itemBoard.ItemData.item_id, itemBoard.ItemCount, (NwDataLiveUseItem.OutParameter data) =>
																{
																	// 成功時
																	OnUseItemSucceeded(data, itemBoard);
																});
															}
															, Close, resultTitleSprite, PopupWindow.ButtonSpriteType.Close);
			window.SetButtonSprite(0, continueUseSprite, PopupWindow.ButtonType.Decision);
			window.SetButtonSprite(1, closeSprite, PopupWindow.ButtonType.Cancel);
			return;        // 無限ループによるWaitの呼び出しが発生してしまうため、再度APIは呼び出されていないのでreturn
		}

		// アイテムなし時は閉じるのみのウィンドウ
		Sprite sprit = resultTitleSprite;
		// Reached when no items remain or stamina is full, so Close is the only choice.
		PopupWindowManager.OpenCustom(result.gameObject
									, Close,null,sprit,PopupWindow.ButtonSpriteType.Close
									);
	}


	/// <summary>
	/// 閉じるボタンのイベント
	/// </summary>
	private void Close()
	{
		// At full stamina, or once stamina covers useStamina, the list simply closes. Otherwise
		// the list is fetched again: enough stamina closes it, remaining items rebuild the boards
		// in the open window, and no items close it and start the purchase flow.
		if (!SingletonClass<GameData>.Instance.UserData.IsMaxStamina)
		{
			if (useStamina <= SingletonClass<GameData>.Instance.UserData.Stamina)
			{
				itemListWindow.Close(null);
			}
			else
			{
				GetItemList(() => { itemListWindow.Close(null); }, UpdateItemList
					, () => {
						itemListWindow.Close(null);
						PlayPurchaseItem();	// 在庫切れの時
					});
			}
		}
		else
		{
			itemListWindow.Close(null);
		}
		
	}



	/// <summary>
	/// ライブアイテムリスト取得API
	/// </summary>
	private void ExecLiveItemListApi(Action completedEvent)
	{
		// ライブアイテムリスト取得
		var cmd = new VELBEVEX.Network.NwCmdLiveItemList();
		// The response is stored in nwDataItemList before completedEvent, which reads it; on error
		// completedEvent does not run.
		VELBEVEX.Network.NetworkManager.ExecCmd(cmd, error =>
		{
			if (error == null)
			{
				nwDataItemList = cmd.Data.OutParam;

				completedEvent();
			}
			else
			{
				// エラー（検証）
				VELBEVEX.Network.NwErrorProcess.Analyze(error);
			}
		});
	}

	/// <summary>
	/// ライブアイテム使用API
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="itemCount"></param>
	/// <param name="completedEvent"></param>
	private void ExecLiveUseItemApi(int itemId, int itemCount, Action<NwDataLiveUseItem.OutParameter> completedEvent)
	{
		// User data from the response is applied before completedEvent, so the stamina checks in
		// OnUseItemSucceeded see the new values.
		var cmd = new VELBEVEX.Network.NwCmdLiveUseItem(itemId, itemCount);
		VELBEVEX.Network.NetworkManager.ExecCmd(cmd, error =>
		{
			if (error == null)
			{
				// 情報更新
				SingletonClass<GameData>.Instance.UserData.Set(cmd.Data.OutParam.user_data);

				completedEvent(cmd.Data.OutParam);
			}
			else
			{
				// エラー（検証）
				VELBEVEX.Network.NwErrorProcess.Analyze(error, () =>
				{
					// その他以外のエラーの場合
					if (error.Type != VELBEVEX.Network.NetworkError.ErrorType.Others)
					{
						// リトライ
						ExecLiveUseItemApi(itemId, itemCount, completedEvent);
						// A non-Others error resends the same id and count with the same
						// completedEvent; returning keeps the retry away from the server-error
						// switch.
						return;
					}
					// その他のエラーはエラー画面を表示
					switch (error.ServerErrorType)
					{
						// アイテムが既に使用済みの時
						case VELBEVEX.Network.NetworkError.OtherErrorType.ITEM_ALREADY_USED:
							{
								// An already-used item shows an error whose close runs Close,
								// which refreshes or closes the list based on stamina; other
								// server error types show nothing here.
								PopupWindowManager.Error(SystemErrorType.InvalidItemCount, Close, PopupWindow.SizeType.Small);
								break;
							}
					}
				});
			}
		});
	}

	/// <summary>
	/// アイテム購入API
	/// </summary>
	private void ExecPurchaseItemListApi(Action<NwDataPurchaseItemList.OutParameter> completedEvent)
	{
		// Like the other API helpers, it applies user data before completedEvent and passes errors
		// only to NwErrorProcess.Analyze.
		var cmd = new VELBEVEX.Network.NwCmdPurchaseItemList();

		VELBEVEX.Network.NetworkManager.ExecCmd(cmd, error =>
		{
			if (error == null)
			{
				// 情報更新
				SingletonClass<GameData>.Instance.UserData.Set(cmd.Data.OutParam.user_data);

				completedEvent(cmd.Data.OutParam);
			}
			else
			{
				// エラー（検証）
				VELBEVEX.Network.NwErrorProcess.Analyze(error);
			}
		});
	}
}
