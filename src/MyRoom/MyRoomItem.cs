/*
 * Shows the player's room items or materials as a tabbed list of boards. Init wires the tab and
 * page-arrow buttons and then forces the first tab. Each tab click sends a list request. On
 * success, the old boards are destroyed and one board with an icon is built for each returned
 * entry, and then the tab is marked as selected. Errors that arrive before the first successful
 * load are stored in networkError, and later errors go to NwErrorProcess.Analyze. The page arrows
 * step a counter between 1 and MaxPage and refresh the page number shown.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
	public class MyRoomItem : MenuObject
	{
		private enum CmdType
		{
			Item,
			Material,
			Room
		}

		private const int FirstTab = 0;

		private const int MinPage = 1;

		/// <summary>
		/// Holds the tab that was last loaded successfully. SelectTab is the only place it changes,
		/// so if a tab's request fails, clicking that tab again sends the request again.
		/// </summary>
		private int selectTab;

		[SerializeField]
		private GameObject baseItem;

		[SerializeField]
		private Transform contentTarget;

		[SerializeField]
		private GameObject itemIcon;

		[SerializeField]
		private Sprite tabSpriteOn;

		[SerializeField]
		private Sprite tabSpriteOff;

		[SerializeField]
		private Button[] tabButtons;

		[SerializeField]
		private NumberSprites curPage;

		[SerializeField]
		private NumberSprites maxPage;

		[SerializeField]
		private Button arrowL;

		[SerializeField]
		private Button arrowR;

		/// <summary>
		/// Boards made by the last successful load, kept so DestroyItemBoards can remove them
		/// before the next list is built.
		/// </summary>
		private List<MyRoomItemListBoard> itemBoards = new List<MyRoomItemListBoard>();

		private int page = 1;

		private bool isInitialized;

		private int MaxPage
		{
			get;
			set;
		}

		public override void Init(Action finished)
		{
			for (int i = 0; i < tabButtons.Length; i++)
			{
				// Copies the loop variable so that each click handler keeps its own tab number
				// instead of sharing the loop counter.
				int index = i;
				tabButtons[i].OnClickAsObservable().Subscribe(delegate
				{
					ClickTab(index);
				}).AddTo(base.gameObject);
				tabButtons[i].gameObject.SetActive(false);
			}
			arrowL.OnClickAsObservable().Subscribe(delegate
			{
				PrevPage();
			}).AddTo(base.gameObject);
			arrowR.OnClickAsObservable().Subscribe(delegate
			{
				NextPage();
			}).AddTo(base.gameObject);
			// Starts the page display at 1 of 1 before any list is loaded.
			curPage.SetScore(1, -1f);
			maxPage.SetScore(1, -1f);
			foreach (Button button in tabButtons)
			{
				button.gameObject.SetActive(true);
			}
			// forceSelect is needed here because selectTab starts at 0, so without it the same-tab
			// check would skip the first load.
			ClickTab(0, true);
			base.Init(finished);
		}

		private void ClickTab(int index, bool forceSelect = false)
		{
			// For example, with selectTab 0, clicking tab 0 returns at once, while clicking tab 1
			// requests the material list.
			if (!forceSelect && selectTab == index)
			{
				return;
			}
			switch (index)
			{
			case 0:
				OnClickItem(index);
				break;
			case 1:
				OnClickMaterial(index);
				break;
			case 2:
				break;
			default:
				LHDebug.LogError("invalid index : " + index);
				break;
			}
		}

		private void DestroyItemBoards()
		{
			foreach (MyRoomItemListBoard itemBoard in itemBoards)
			{
				UnityEngine.Object.Destroy(itemBoard.gameObject);
			}
			itemBoards.Clear();
		}

		/// <summary>
		/// Records the tab and plays the "activate" animator state on its button and "deactivate"
		/// on every other button, so each tab button needs an Animator component.
		/// </summary>
		private void SelectTab(int index)
		{
			selectTab = index;
			for (int i = 0; i < tabButtons.Length; i++)
			{
				Animator component = tabButtons[i].GetComponent<Animator>();
				if (i == index)
				{
					component.Play("activate");
				}
				else
				{
					component.Play("deactivate");
				}
			}
		}

		/// <summary>
		/// The callback passes back the same cmd object, whose Data holds the response that
		/// OnClickItem reads.
		/// </summary>
		private void ExecMyroomItemList(Action<NwCmdMyroomItemList> onCompleted, Action<NetworkError> onFailed)
		{
			NwCmdMyroomItemList cmd = new NwCmdMyroomItemList();
			NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
			{
				if (error == null)
				{
					onCompleted(cmd);
				}
				else
				{
					onFailed(error);
				}
			});
		}

		private void ExecMyroomMaterialList(Action<NwCmdMyroomMaterialList> onCompleted, Action<NetworkError> onFailed)
		{
			NwCmdMyroomMaterialList cmd = new NwCmdMyroomMaterialList();
			NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
			{
				if (error == null)
				{
					onCompleted(cmd);
				}
				else
				{
					onFailed(error);
				}
			});
		}

		/// <summary>
		/// The old boards are destroyed only inside the success callback, so the previous list
		/// stays on screen until the new response arrives.
		/// </summary>
		private void OnClickItem(int index)
		{
			ExecMyroomItemList(delegate(NwCmdMyroomItemList cmd)
			{
				DestroyItemBoards();
				NwDataMyroomItemList.OutParameter.Item[] item_list = cmd.Data.OutParam.item_list;
				foreach (NwDataMyroomItemList.OutParameter.Item item in item_list)
				{
					// Each board is placed under contentTarget, and a fresh icon is placed under
					// its iconParent at local origin with unit scale.
					MyRoomItemListBoard component = UnityEngine.Object.Instantiate(baseItem).GetComponent<MyRoomItemListBoard>();
					component.transform.SetParent(contentTarget);
					component.nameText.text = item.item_name;
					itemBoards.Add(component);
					Transform iconParent = component.iconParent;
					GameObject gameObject = UnityEngine.Object.Instantiate(itemIcon);
					gameObject.transform.SetParent(iconParent.transform);
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					Icon.IconBoard component2 = gameObject.GetComponent<Icon.IconBoard>();
					component2.SetData((int)Icon.IconType.Item, item.item_id, item.item_count);
					// The icon's own count is hidden because board.Init writes the count into the
					// board's text.
					component2.HideCount();
					component.Init((int)Icon.IconType.Item, item.item_id, item.item_count, item.item_name, item.description);
				}
				// After the first successful load, later failures are passed to the error analyzer
				// rather than stored.
				isInitialized = true;
				base.Init(null);
				SelectTab(index);
			}, delegate(NetworkError error)
			{
				if (!isInitialized)
				{
					networkError = error;
				}
				else
				{
					NwErrorProcess.Analyze(error, delegate
					{
					});
				}
			});
		}

		/// <summary>
		/// Follows the same steps as OnClickItem with the Material icon type. Unlike the item path,
		/// a failure before the first load also calls base.Init(null).
		/// </summary>
		private void OnClickMaterial(int index)
		{
			ExecMyroomMaterialList(delegate(NwCmdMyroomMaterialList cmd)
			{
				DestroyItemBoards();
				NwDataMyroomMaterialList.OutParameter.Material[] material_list = cmd.Data.OutParam.material_list;
				foreach (NwDataMyroomMaterialList.OutParameter.Material material in material_list)
				{
					MyRoomItemListBoard component = UnityEngine.Object.Instantiate(baseItem).GetComponent<MyRoomItemListBoard>();
					component.transform.SetParent(contentTarget);
					component.nameText.text = material.material_name;
					itemBoards.Add(component);
					Transform iconParent = component.iconParent;
					GameObject gameObject = UnityEngine.Object.Instantiate(itemIcon);
					gameObject.transform.SetParent(iconParent.transform);
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					Icon.IconBoard component2 = gameObject.GetComponent<Icon.IconBoard>();
					component2.SetData((int)Icon.IconType.Material, material.material_id, material.material_count);
					component2.HideCount();
					component.Init((int)Icon.IconType.Material, material.material_id, material.material_count, material.material_name, material.description);
				}
				isInitialized = true;
				base.Init(null);
				SelectTab(index);
			}, delegate(NetworkError error)
			{
				if (!isInitialized)
				{
					networkError = error;
					base.Init(null);
				}
				else
				{
					NwErrorProcess.Analyze(error, delegate
					{
					});
				}
			});
		}

		private void NextPage()
		{
			// Keeps page between 1 and MaxPage; for example, with page 2 and MaxPage 3, one click
			// moves to 3 and the next click does nothing.
			if (page < MaxPage)
			{
				page++;
				curPage.SetScore(page, -1f);
			}
		}

		private void PrevPage()
		{
			if (page > 1)
			{
				page--;
				curPage.SetScore(page, -1f);
			}
		}

		public override void OnReturn()
		{
			Menu.Instance.PrevMenu();
		}
	}
}
