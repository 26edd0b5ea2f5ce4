/*
 * Fills one list row of main-scenario stories from server data. SetData resets the counters,
 * shifts the corner header to fit the volume number's width, sets the corner sprites, then passes
 * each story with a matching slot to SetStoryData. SetStoryData shows and styles that slot's
 * button, tallies unlocked, visible and unread stories, and wires a click that either starts the
 * story through PlayScenario or opens a popup with its opened message. Callers can read the
 * counter properties once SetData returns.
 */
using System;
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
	public class ScenarioMainListItem : MonoBehaviour
	{
		/// <summary>
		/// Holds the widgets for one story slot. Slots are matched by story_id, so slot 0 is story
		/// 1.
		/// </summary>
		[Serializable]
		public class StoryData
		{
			[SerializeField]
			private Button readButton;

			[SerializeField]
			private Image newImage;

			[SerializeField]
			private Text titleText;

			[SerializeField]
			private Text storyText;

			public Button ReadButton { get { return readButton; } }

			public Image NewImage { get { return newImage; } }

			public Text TitleText { get { return titleText; } }

			public Text StoryText { get { return storyText; } }

			public string OpenedMessage { get; set; }
		}

		[SerializeField]
		private Image cornerLogo;

		[SerializeField]
		private Image cornerTextImage;

		[SerializeField]
		private Image cornerOnAir;

		[SerializeField]
		private NumberSprites cornerColumeNumber;

		[SerializeField]
		private Image logoImage;

		[SerializeField]
		private StoryData[] storyDatas;

		[SerializeField]
		private Material unlockedMaterial;

		[SerializeField]
		private Material lockedMaterial;

		private int chapterId;

		private int cornerId;

		private int volumeId;


		public int UnlockedButtonNum { get; private set; }

		public int VisibleButtonNum { get; private set; }

		public int NewNum { get; private set; }


		public void SetData(NwDataScenarioMainList.OutParameter.Scenario scenario)
		{
			// The counters are reset so that calling SetData again does not add to earlier totals.
			UnlockedButtonNum = 0;
			VisibleButtonNum = 0;
			NewNum = 0;

			chapterId = scenario.chapter_id;
			cornerId = scenario.corner_id;
			volumeId = scenario.corner_volume_id;

			cornerColumeNumber.SetScore(volumeId, -1f);
			// digits is the number of digits beyond the first: volume 7 gives 0, 42 gives 1, 105
			// gives 2. Each extra digit moves the title image 12 units left, moves the number and
			// on-air badge 6 left, and widens the badge by 12.
			var digits = (int)Mathf.Floor(Mathf.Log10(volumeId));
			if (0 < digits)
			{
				cornerTextImage.rectTransform.localPosition -= new Vector3(12, 0, 0) * digits;
				cornerColumeNumber.transform.localPosition -= new Vector3(6, 0, 0) * digits;
				cornerOnAir.rectTransform.localPosition -= new Vector3(6, 0, 0) * digits;
				cornerOnAir.rectTransform.sizeDelta += new Vector2(12, 0) * digits;
			}

			var cornerData = ScenarioAssetLoader.MainCornerDatas[cornerId];

			cornerLogo.sprite = cornerData.Logo;
			cornerTextImage.sprite = cornerData.Title;

			foreach (var story in scenario.story_list)
			{
				// Stories whose id has no slot, meaning below 1 or above storyDatas.Length, are
				// skipped.
				if (0 < story.story_id && story.story_id <= storyDatas.Length)
				{
					SetStoryData(storyDatas[story.story_id - 1], story);
				}
			}
		}

		private void SetStoryData(StoryData storyData, NwDataScenarioMainList.OutParameter.Scenario.Story param)
		{
			var status = (ReadType)param.status_code;
			// A hidden story is not counted and its slot is not touched.
			if (status == ReadType.Hide)
			{
				return;
			}

			// Read and unread stories count as unlocked. Locked stories are also visible, and only
			// unread ones count as new.
			switch (status)
			{
				case ReadType.AlreadyRead:
				case ReadType.Unread:
					UnlockedButtonNum++;
					break;
			}

			switch (status)
			{
				case ReadType.AlreadyRead:
				case ReadType.Unread:
				case ReadType.Locked:
					VisibleButtonNum++;
					break;
			}

			if (status == ReadType.Unread)
			{
				NewNum++;
			}

			storyData.ReadButton.gameObject.SetActive(true);
			storyData.TitleText.text = string.Format(TextManager.Get(TextType.ScenarioList.BoardTitleFormat), param.story_id);
			storyData.StoryText.text = param.story_title;
			storyData.OpenedMessage = param.opened_message;

			storyData.NewImage.gameObject.SetActive(status == ReadType.Unread);
			storyData.ReadButton.gameObject.GetComponent<Image>().material = status == ReadType.Locked ? lockedMaterial : unlockedMaterial;

			// The click handler keeps the status and param from setup time. AddTo ties the
			// subscription to this row's GameObject.
			storyData.ReadButton
				.OnClickAsObservable()
				.Subscribe(_ =>
				{
					ScenarioMainList.CacheScroll();

					switch (status)
					{
						case ReadType.AlreadyRead:
						case ReadType.Unread:
							PlayScenario(param.story_id, param.story_title, status.Equals(ReadType.Unread));
							break;
						case ReadType.Locked:
							// A locked story only shows its opened message in a popup and does not
							// start playback.
							var message = string.Format(TextManager.Get(TextType.ScenarioList.OpenedMessageFormat), storyData.OpenedMessage);
							PopupWindowManager.Open(message);
							break;
					}
				})
				.AddTo(gameObject);
		}

		private void PlayScenario(int storyId, string storyTitle, bool isFirstTime)
		{
			// PlayData is assigned before ChangeMenu, so it is already set when the scenario menu
			// opens.
			Scenario.PlayData = new ScenarioData(
				type: ScenarioType.Main,
				chapterId: chapterId,
				cornerId: cornerId,
				storyId: storyId,
				storyTitle: storyTitle,
				isFirstTime: isFirstTime
			);

			SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Scenario);
		}
	}
}
