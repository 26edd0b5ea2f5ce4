/*
 * Shows one story row of an event scenario chapter and decides what a tap on it does. SetData
 * fills the texts, the New badge and the button material from the story entry and hooks the read
 * button. Taps go through OnClickReadButton, which starts playback by switching to the scenario
 * menu, opens an unlock confirmation, or shows the story's opening condition. A confirmed unlock
 * goes to ScenarioListApi with the current event page, the selected chapter and this row's index,
 * then changes the row in place and calls the list's refresh callback.
 */
using VELBEVEX;
using MsgPack;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
	public class ScenarioEventStoryListItem : MonoBehaviour
	{
		[SerializeField]
		private Button readButton;

		[SerializeField]
		private Image newImage;

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text storyText;

		[SerializeField]
		private Material unlockedMaterial;
		
		[SerializeField]
		private Material lockedMaterial;

		[SerializeField]
		private Image lockedImage;

		[SerializeField]
		private ConfirmUnlockScenarioPopup confirmUnlockPop;

		/// <summary>
		/// The story entry shown by this row; the click handlers read it later, so it must be the
		/// entry at listIndex in the cached chapter.
		/// </summary>
		private NwDataScenarioEventList.OutParameter.Scenario.Story param;

		private ReadType status;

		private bool isShowLockedImage;

		private Action refleshEvent;

		private int haveCount;
		private int listIndex;

		public void SetData(NwDataScenarioEventList.OutParameter.Scenario scenario, int storyIndex, int haveCount, Action refleshEvent)
		{
			this.refleshEvent = refleshEvent;
			listIndex = storyIndex;
			this.haveCount = haveCount;
			param = scenario.story_list[storyIndex];
			status = (ReadType)param.status_code;
			titleText.text = string.Format(TextManager.Get(VELBEVEX.TextType.ScenarioList.BoardTitleFormat), param.story_id);
			storyText.text = param.story_title;
			newImage.gameObject.SetActive(status == ReadType.Unread);
			// The lock badge is only shown for locked stories that cost items; a locked story
			// needing zero items shows its opened message when tapped instead.
			isShowLockedImage = param.need_unlock_item_count > 0;
			if (status == ReadType.Locked)
			{
				readButton.gameObject.GetComponent<Image>().material = lockedMaterial;
				lockedImage.gameObject.SetActive(isShowLockedImage);
			}
			else
			{
				readButton.gameObject.GetComponent<Image>().material = unlockedMaterial;
				lockedImage.gameObject.SetActive(false);
			}
			readButton
				.OnClickAsObservable()
				.Subscribe(delegate(Unit _)
				{
					OnClickReadButton(delegate
					{
						// Read status is checked at tap time rather than at SetData, so a row
						// unlocked in place, whose status becomes Unread, plays as a first
						// reading.
						bool isUnread = status == ReadType.Unread;
						Scenario.PlayData = new ScenarioData(ScenarioType.Event, scenario.chapter_id, scenario.corner_id, param.story_id, param.story_title, isUnread);
						if (isUnread)
						{
							ScenarioEventStoryList.ScenarioData = null;
						}
						SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Scenario);
					});
				})
				.AddTo(base.gameObject);
		}

		private void OnClickReadButton(Action playScenarioEvent)
		{
			switch (status)
			{
			case ReadType.AlreadyRead:
			case ReadType.Unread:
				playScenarioEvent();
				break;
			case ReadType.Locked:
				if (isShowLockedImage)
				{
					OpenUnlockConfirm();
					break;
				}
				// Locked without an item cost: the popup shows the story's opened_message inside
				// the format text and offers only a close button.
				string message = string.Format(TextManager.Get(VELBEVEX.TextType.ScenarioList.OpenedMessageFormat), param.opened_message);
				PopupWindowManager.Open(message, null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
				break;
			}
		}

		private void OpenUnlockConfirm()
		{
			ConfirmUnlockScenarioPopup confirm = UnityEngine.Object.Instantiate(confirmUnlockPop);
			int needCount = param.need_unlock_item_count;
			// Example: needing 3 with 5 held gives true and a Selection popup whose confirm runs
			// UnlockScenario; needing 3 with 2 held gives false and a popup with no buttons.
			bool canUnlock = needCount <= haveCount;
			confirm.Init(param.need_unlock_item_count, haveCount, canUnlock);
			if (canUnlock)
			{
				PopupWindowManager.OpenCustom(confirm.gameObject, delegate
				{
					UnityEngine.Object.Destroy(confirm.gameObject);
					UnlockScenario();
				}, delegate
				{
					UnityEngine.Object.Destroy(confirm.gameObject);
				}, null, PopupWindow.ButtonSpriteType.Selection);
			}
			else
			{
				PopupWindow window = PopupWindowManager.OpenCustom(confirm.gameObject, null, null, null, PopupWindow.ButtonSpriteType.None);
				// With no popup buttons, the confirm content closes the window itself through
				// CloseEvent; the null check covers the content already being destroyed when the
				// close finishes.
				confirm.CloseEvent = delegate
				{
					window.Close(delegate
					{
						if (confirm != null)
						{
							UnityEngine.Object.Destroy(confirm.gameObject);
						}
					});
				};
			}
		}

		private void UnlockScenario()
		{
			// Indexes, not ids, are passed; ScenarioListApi looks them up in its cached event
			// list, so CurrentPage must still be cached there.
			ScenarioListApi.UnlockEventStory(ScenarioEventList.CurrentPage, ScenarioEventList.SelectIndex, listIndex, delegate
			{
				string message = TextManager.Get(VELBEVEX.TextType.ScenarioUnlock.SuccessedMessage);
				PopupWindowManager.Open(message, delegate
				{
				}, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
				// The row is updated in place; the cached list entry is changed the same way by
				// ScenarioListApi, and the list is then rebuilt so every row has the current item count.
				status = ReadType.Unread;
				readButton.gameObject.GetComponent<Image>().material = unlockedMaterial;
				lockedImage.gameObject.SetActive(false);
				newImage.gameObject.SetActive(true);
				refleshEvent();
			}, delegate
			{
				refleshEvent();
			});
		}
	}
}
