/*
 * Main scenario menu: a snapping list with one page per kept entry of the main scenario list. Init
 * fetches the list through ScenarioListApi, waits for every corner's assets, builds the pages,
 * then restores the saved page and opens the menu; on errors it records them for the menu base and
 * still calls base.Init. The saved page lives in static fields, so other screens call CacheScroll
 * to store the current page or ResetScroll to start at page 0 the next time the list is built.
 * While scrolling, only pages near the current one keep their real item.
 */
using VELBEVEX;
using VELBEVEX.Network;
using MsgPack;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
	public class ScenarioMainList : MenuObject
	{
		[SerializeField]
		private ScenarioMainListItem baseItem;

		[SerializeField]
		private GameObject baseDummyItem;

		[SerializeField]
		private Transform contentTarget;

		[SerializeField]
		private ScrollRectSnap scrollTarget;

		[SerializeField]
		private Button arrowL;

		[SerializeField]
		private Button arrowR;

		private NwDataScenarioMainList.OutParameter nwData;

		/// <summary>
		/// Page restored by the next Init; static so it outlives this menu object.
		/// </summary>
		private static int scrollPage;

		private static bool needResetScroll;

		private static bool needCacheScroll;

		private int maxScroll;

		private List<ScenarioMainListItem> items = new List<ScenarioMainListItem>();

		private List<GameObject> dummyItems = new List<GameObject>();

		[SerializeField]
		private ScrollRectSnap scrollRectSnap;

		private ScrollRectSnap ScrollRectSnap => scrollRectSnap;

		/// <summary>
		/// CreateList adds items from the end of scenario_list backwards, so page 0 holds the
		/// server list's last entry.
		/// </summary>
		private int NewestPage => 0;

		private int OldestPage => items.Count - 1;

		public static int CornerId
		{
			get;
			set;
		}

		public static void ResetScroll()
		{
			needResetScroll = true;
		}

		public static void CacheScroll()
		{
			needCacheScroll = true;
		}

		public override void Init(Action finished)
		{
			this.ObserveEveryValueChanged(delegate(ScenarioMainList x)
			{
				return ScrollRectSnap.Page;
			}, FrameCountType.Update).Subscribe(delegate(int x)
			{
				UpdateScrollView();
			}).AddTo(base.gameObject);
			// Polling the static flag each frame lets CacheScroll work without a reference to this
			// list; the page is copied on the frame the flag is seen, then the flag is cleared.
			UniRx.IObservable<bool> observable = this.ObserveEveryValueChanged((ScenarioMainList x) => needCacheScroll, FrameCountType.Update);
			observable.Where((bool x) => needCacheScroll == true)
				.Subscribe(delegate
				{
					scrollPage = ScrollRectSnap.Page;
					needCacheScroll = false;
				})
				.AddTo(base.gameObject);
			ScenarioListApi.GetMainList(delegate(NwDataScenarioMainList.OutParameter data)
			{
				nwData = data;
				LoadCornerDatas(delegate
				{
					CreateList();
					UpdateScrollView();
					// The snap component is sized to the pages actually kept, not to the length of
					// scenario_list.
					scrollTarget.Init(items.Count);
					if (needResetScroll)
					{
						needResetScroll = false;
						scrollPage = NewestPage;
					}
					scrollTarget.ScrollFast(scrollPage);
					InitArrowButton();
					SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
					SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn(0.2f, Color.black, null);
					base.Init(finished);
					if (!Tutorial.TutorialManager.IsEnd)
					{
						Tutorial.TutorialManager.Next(null);
					}
				}, delegate
				{
					systemError = SystemErrorType.DownloadAsset;
					base.Init(finished);
				});
			}, delegate(NetworkError error)
			{
				networkError = error;
				base.Init(finished);
			});
		}

		private void InitArrowButton()
		{
			arrowL.OnClickAsObservable().Subscribe(delegate(Unit x)
			{
				scrollTarget.ScrollTo(ScrollRectSnap.Page - 1);
			}).AddTo(arrowL.gameObject);
			arrowR.OnClickAsObservable().Subscribe(delegate(Unit x)
			{
				scrollTarget.ScrollTo(ScrollRectSnap.Page + 1);
			}).AddTo(arrowR.gameObject);
			// The left arrow hides on page 0 and the right one on MaxPage, re-checked whenever the
			// page changes.
			scrollTarget.ObserveEveryValueChanged((ScrollRectSnap x) => ScrollRectSnap.Page, FrameCountType.Update).Subscribe(delegate(int x)
			{
				arrowL.gameObject.SetActive(ScrollRectSnap.Page > 0);
			}).AddTo(this);
			scrollTarget.ObserveEveryValueChanged((ScrollRectSnap x) => ScrollRectSnap.Page, FrameCountType.Update).Subscribe(delegate(int x)
			{
				arrowR.gameObject.SetActive(ScrollRectSnap.Page < ScrollRectSnap.MaxPage);
			}).AddTo(this);
		}

		private void UpdateScrollView()
		{
			// With three pages or fewer every page keeps its real item and no swapping happens.
			if (items.Count <= 3)
			{
				return;
			}
			for (int i = 0; i < items.Count; i++)
			{
				// Example: on page 5 of 10, items 4, 5 and 6 sit in the content and every other
				// slot holds its dummy at the same sibling index, so page positions do not shift.
				if (i < ScrollRectSnap.Page - 1 || i > ScrollRectSnap.Page + 1)
				{
					items[i].transform.SetParent(null);
					dummyItems[i].transform.SetParent(contentTarget);
					dummyItems[i].transform.localPosition = Vector3.zero;
					dummyItems[i].transform.localScale = Vector3.one;
					dummyItems[i].transform.SetSiblingIndex(i);
					continue;
				}
				dummyItems[i].transform.SetParent(null);
				items[i].transform.SetParent(contentTarget);
				items[i].transform.localPosition = Vector3.zero;
				items[i].transform.localScale = Vector3.one;
				items[i].transform.SetSiblingIndex(i);
			}
		}

		private void LoadCornerDatas(Action succeededEvent, Action errorEvent)
		{
			List<NwDataScenarioMainList.OutParameter.Scenario> list = new List<NwDataScenarioMainList.OutParameter.Scenario>(nwData.scenario_list);
			int[] cornerIds = list.Select((NwDataScenarioMainList.OutParameter.Scenario l) => l.corner_id).Distinct().ToArray();
			int downloadCount = 0;
			foreach (int cornerId in cornerIds)
			{
				// One count per distinct corner id; each success callback takes one off.
				downloadCount++;
				ScenarioAssetLoader.GetMainCornerData(cornerId, delegate
				{
					downloadCount--;
				}, delegate
				{
					errorEvent();
				});
			}
			// Checked every Update rather than per callback; with no corners the count is already
			// 0 and success runs on the first Update.
			this.UpdateAsObservable().Where((Unit _) => downloadCount == 0).First()
				.Subscribe(delegate
				{
					succeededEvent();
				})
				.AddTo(base.gameObject);
		}

		private void CreateList()
		{
			int newCount = 0;
			for (int index = nwData.scenario_list.Length - 1; index >= 0; index--)
			{
				ScenarioMainListItem scenarioMainListItem = UnityEngine.Object.Instantiate(baseItem);
				scenarioMainListItem.SetData(nwData.scenario_list[index]);
				// Entries with no visible button are dropped, so page numbers and scenario_list
				// indexes can differ.
				if (scenarioMainListItem.VisibleButtonNum == 0)
				{
					UnityEngine.Object.Destroy(scenarioMainListItem.gameObject);
					continue;
				}
				scenarioMainListItem.transform.SetParent(contentTarget);
				scenarioMainListItem.transform.localPosition = Vector3.zero;
				scenarioMainListItem.transform.localScale = Vector3.one;
				items.Add(scenarioMainListItem);
				// Each kept item gets a dummy at the same list index, which UpdateScrollView
				// relies on; the dummy starts detached from the content.
				GameObject dummyItem = UnityEngine.Object.Instantiate(baseDummyItem);
				dummyItem.transform.SetParent(contentTarget);
				dummyItem.transform.localPosition = Vector3.zero;
				dummyItem.transform.localScale = Vector3.one;
				dummyItem.transform.SetParent(null);
				dummyItems.Add(dummyItem);
				bool isUnlocked = scenarioMainListItem.UnlockedButtonNum > 0;
				if (isUnlocked)
				{
					maxScroll++;
				}
				newCount += scenarioMainListItem.NewNum;
			}
			// The main unread flag is set from the sum of NewNum over the kept items.
			SingletonClass<GameData>.Instance.UserData.UnreadFlags.SetUnreadMain(newCount > 0);
		}

		private void OnDestroy()
		{
			// Swapped-out items and dummies are detached from the content, so destroying this list
			// would not remove them; they are destroyed here.
			foreach (ScenarioMainListItem item in items)
			{
				if (item != null)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
			foreach (GameObject dummyItem in dummyItems)
			{
				if (dummyItem != null)
				{
					UnityEngine.Object.Destroy(dummyItem.gameObject);
				}
			}
		}
	}
}
