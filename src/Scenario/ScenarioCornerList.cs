/*
 * Builds a horizontally snapping list of scenario corners. It requests the main scenario list,
 * downloads the data for each distinct corner, then creates one item per corner and positions the
 * scroll. The static page and flags outlive each instance, so a page cached when an item is
 * clicked is restored on the next Init unless a reset was requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX.Network;
using UniRx;
using UniRx.Triggers;

namespace Scenario
{
	public class ScenarioCornerList : MenuObject
	{
		const int ScrollInitDelayTime = 1;
		const int ArrowInitDelayTime = 2;

		[SerializeField] ScenarioCornerListItem baseItem;
		[SerializeField] GameObject baseDummyItem;
		[SerializeField] Transform contentTarget;
		[SerializeField] ScrollRectSnap scrollTarget;
		[SerializeField] Button arrowL;
		[SerializeField] Button arrowR;

		/// <summary>
		/// Static so the page survives the menu being rebuilt; written when needCacheScroll is set
		/// and read once the scroll is initialized.
		/// </summary>
		static int scrollPage = 0;
		static bool needResetScroll = false;
		static bool needCacheScroll = false;
		[SerializeField] ScrollRectSnap scrollRectSnap;

		List<ScenarioCornerListItem> items = new List<ScenarioCornerListItem>();
		NwDataScenarioMainList.OutParameter nwData;
		List<GameObject> dummyItems = new List<GameObject>();

		ScrollRectSnap ScrollRectSnap
		{
			get { return scrollRectSnap; }
		}

		int NewestPage
		{
			get { return 0; }
		}

		int OldestPage
		{
			get { return items.Count - 1; }
		}

		public static void ResetScroll()
		{
			needResetScroll = true;
		}

		public static void CacheScroll()
		{
			needCacheScroll = true;
		}

		/// <summary>
		/// Runs in three stages: the main list request, the corner data downloads, then building
		/// the list. Each failure path records its error and still calls base.Init, so finished is
		/// passed on either way.
		/// </summary>
		public override void Init(Action finished)
		{
			ScenarioListApi.GetMainList(data => {
				nwData = data;
				LoadCornerDatas(() => {
					CreateList();

					UpdateScrollView();

					// Polls the static flag each frame; when CacheScroll sets it, the page is
					// stored and the flag cleared so a later request is seen again.
					this.ObserveEveryValueChanged(x => needCacheScroll)
						.Where(x => needCacheScroll == true)
						.Subscribe(x => {
							// Save the current page you are looking at
							scrollPage = ScrollRectSnap.Page;
							needCacheScroll = false;
					}).AddTo(gameObject);

					// Runs one millisecond later, after the items are parented. A pending reset
					// takes priority over the cached page and sends the view to page 0.
					Observable.Timer(TimeSpan.FromMilliseconds(ScrollInitDelayTime))
						.Subscribe(x => {
							scrollTarget.Init(items.Count);
							if (needResetScroll) {
								needResetScroll = false;
								scrollPage = NewestPage;
							}
							scrollTarget.ScrollFast(scrollPage);
					}).AddTo(gameObject);


					Observable.Timer(TimeSpan.FromMilliseconds(ArrowInitDelayTime))
						.Subscribe(x => {
							InitArrowButton();
					}).AddTo(gameObject);

					Menu.Instance.Header.gameObject.SetActive(true);
					TransitionManager.Instance.FadeIn(0.2f, Color.black, null);
					base.Init(finished);

					if (!Tutorial.TutorialManager.IsEnd) {
						// Download ScenarioMainList until first Corner Bundle.
						// So, Tutorial does not need assetbundle.
						Tutorial.TutorialManager.Next(null);
					}
				}, () => {
					systemError = SystemErrorType.DownloadAsset;
					base.Init(finished);
				});
			}, (NetworkError error) => {
				networkError = error;
				base.Init(finished);
			});
		}

		void UpdateScrollView()
		{
			// Sets each sibling index to the item's position, so the child order matches items.
			for (var i = 0; i < items.Count; i++) {
				items[i].transform.SetParent(contentTarget);
				items[i].transform.localPosition = Vector3.zero;
				items[i].transform.localScale = Vector3.one;
                items[i].transform.SetSiblingIndex(i);
            }
		}

		private void LoadCornerDatas(Action succeededEvent, Action errorEvent)
		{
			// Each corner is downloaded once: corner ids 3, 3, 5 give two downloads.
			int[] cornIDs = new List<NwDataScenarioMainList.OutParameter.Scenario>(nwData.scenario_list).Select(l => l.corner_id).Distinct().ToArray();

			var downloadCount = 0;
			var failed = false;
			foreach (var cornID in cornIDs) {
				++downloadCount;
				var id = cornID;
				// Each success lowers the pending count, and only the first error reaches
				// errorEvent. After an error the count never reaches zero, so succeededEvent is
				// not called.
				ScenarioAssetLoader.GetMainCornerData(id, (CornerData data) => --downloadCount, errorId => {
					if (!failed) {
						failed = true;
						errorEvent();
					}
				});
			}
			// Checks the count every frame and fires once, on the first frame it is zero. With no
			// corners, that is the first Update.
			this.UpdateAsObservable().Where(_ => downloadCount == 0).First()
				.Subscribe(_ => succeededEvent()).AddTo(gameObject);
		}

		private void InitArrowButton()
		{
			arrowL.OnClickAsObservable().Subscribe(x => {
				scrollTarget.ScrollTo(ScrollRectSnap.Page - 1);
			}).AddTo(arrowL.gameObject);

			arrowR.OnClickAsObservable().Subscribe(x => {
				scrollTarget.ScrollTo(ScrollRectSnap.Page + 1);
			}).AddTo(arrowR.gameObject);

			scrollTarget.ObserveEveryValueChanged(x => ScrollRectSnap.Page)
				.Subscribe(x =>
					{
						UpdateArrows();
					}).AddTo(this);

            scrollTarget.ObserveEveryValueChanged(x => ScrollRectSnap.Page)
				.Subscribe(x =>
					{
						UpdateArrows();
					}).AddTo(this);

		}

		private void UpdateArrows()
		{
            arrowL.gameObject.SetActive(ScrollRectSnap.Page > 0);

			arrowR.gameObject.SetActive(ScrollRectSnap.Page < ScrollRectSnap.MaxPage);
		}

		private void CreateList()
		{
			List<bool> corner_is_new = new List<bool>();
			List<int> corner_list = new List<int>();
			// Walks the list from its end, so the last entry's corner becomes page 0. Corners 1,
			// 2, 1, 3 give the order 3, 1, 2.
			for (int i = nwData.scenario_list.Length - 1; i >= 0; i--) {
				int cornerId = nwData.scenario_list[i].corner_id;
				if (!corner_list.Contains(cornerId)) {
					corner_list.Add(cornerId);
					// A corner counts as new when any of its stories, in any scenario, still has
					// the NoRead status.
					int new_story_num = nwData.scenario_list
						.Where(scenario => scenario.corner_id == cornerId)
						.Select(scenario => scenario.story_list).Sum(
							storys => storys.Count(story => story.status_code == (int)StoryStatusCode.NoRead));
					
					corner_is_new.Add(new_story_num > 0);
				}
			}

			for (int i = 0; i < corner_list.Count; i++) {
				var item = Instantiate (baseItem);
				item.SetData(corner_list[i], corner_is_new[i]);
				item.transform.SetParent(contentTarget);
				item.transform.localScale = Vector3.one;
				items.Add(item);
			}
		}
	}
}
