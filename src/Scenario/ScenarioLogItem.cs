/*
 * Fills one backlog row from a message's speaker data: the name plate, name text and voice button
 * follow the speaker's CharaType, and the message lines are joined with line breaks. Mix and every
 * CharaType without its own case get a voice button, which replays the message's voice through
 * ScenarioManager.
 */
using VELBEVEX;
using MsgPack;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
	public class ScenarioLogItem : MonoBehaviour
	{
		[SerializeField]
		private Button voiceButton;

		[SerializeField]
		private Image namePlate;

		[SerializeField]
		private Sprite[] charaNamePlateSprites;

		[SerializeField]
		private Sprite othersNamePlateSprite;

		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Text messageText;

		[SerializeField]
		private Image playVoiceImage;

		public void SetData(MessageData messageData, string[] messages)
		{
			switch (messageData.MessageCharaType)
			{
			// None leaves the plate, name and voice button as the prefab has them.
			case CharaType.None:
				break;
			case CharaType.Mob:
				namePlate.sprite = othersNamePlateSprite;
				nameText.gameObject.SetActive(true);
				nameText.text = messageData.MessageName;
				break;
			case CharaType.Narration:
				namePlate.gameObject.SetActive(false);
				nameText.gameObject.SetActive(false);
				break;
			case CharaType.Mix:
				namePlate.sprite = othersNamePlateSprite;
				nameText.gameObject.SetActive(true);
				nameText.text = messageData.MessageName;
				playVoiceImage.gameObject.SetActive(true);
				voiceButton.interactable = true;
				voiceButton
					.OnClickAsObservable()
					.Subscribe(delegate
					{
						SingletonMonoBehaviour<ScenarioManager>.Instance.PlayVoice(messageData);
					})
					.AddTo(base.gameObject);
				break;
			default:
				// A character's plate sprite is picked by its enum value minus one, so value 1
				// uses sprite 0; the name text is hidden here, unlike Mob and Mix.
				namePlate.sprite = charaNamePlateSprites[messageData.MessageCharaType.GetHashCode() - 1];
				nameText.gameObject.SetActive(false);
				playVoiceImage.gameObject.SetActive(true);
				voiceButton.interactable = true;
				voiceButton
					.OnClickAsObservable()
					.Subscribe(delegate
					{
						SingletonMonoBehaviour<ScenarioManager>.Instance.PlayVoice(messageData);
					})
					.AddTo(base.gameObject);
				break;
			}
			messageText.text = string.Join("\n", messages);
		}
	}
}
