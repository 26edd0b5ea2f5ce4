/*
 * Drives the scenario message board. Initialize hooks the system buttons to the caller's callbacks
 * and gives each text row its own material copy, and it must run first because it also allocates
 * the per-row arrays and sets oneMessageSize. PlayMessage fills the rows from the parsed message
 * list and plays the board's fade-in. When that animator state finishes, it starts ExecMessage,
 * which advances one row's reveal progress per frame, fires inline commands once the reveal
 * reaches their position, and calls endEvent after every row is done. UpdateMessageProgress pushes
 * each row's progress into its material, and ScreenFade tweens a full-screen curtain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Scenario
{
	public class ScenarioMenu : MonoBehaviour
	{
		/// <summary>
		/// Layer 0 holds the FadeIn and FadeOut states and layer 1 holds Shake, as PlayMessage,
		/// ShakeBoard and CloseBoard use them.
		/// </summary>
		[SerializeField]
		private Animator messageBoardAnime;
		[SerializeField]
		private ScenarioLogWindow logWindow;
		[SerializeField]
		private Image charaBoard;
		[SerializeField]
		private Image mixBoard;
		[SerializeField]
		private Image narrationBoard;
		[SerializeField]
		private Image namePlate;
		[SerializeField]
		private Sprite[] charaPlateSprites;
		[SerializeField]
		private Sprite mobPlateSprite;
		[SerializeField]
		private Text mobNameText;
		[SerializeField]
		private Text mixNameText;
		[SerializeField]
		private Text[] messageTexts;
		[SerializeField]
		private Material messageBaseMaterial;
		/// <summary>
		/// Passed to every row material as "_TextWidth" in Initialize.
		/// </summary>
		[SerializeField]
		private float messageWidth;
		[SerializeField]
		private GameObject nextMark;
		/// <summary>
		/// One character advances a row by 1/30 of its progress range, so a full row of 30
		/// characters reaches 1.0.
		/// </summary>
		private int maxMessagePerLine = 30;

		[SerializeField]
		private Animator topLeftAnime;
		[SerializeField]
		private Animator topRightAnime;

		/// <summary>
		/// Keyed by MessageData.Index; shared with the log window when the log button is pressed.
		/// </summary>
		private Dictionary<int, ScenarioMessage> messageList;
		private float oneMessageSize;
		private int currentLine;
		private Material[] messageMaterials;
		/// <summary>
		/// Reveal progress per row, in units where one character is oneMessageSize.
		/// </summary>
		private float[] messageProgresses;
		/// <summary>
		/// Value actually sent to the shader; equals messageProgresses except for centered rows,
		/// which are shifted by the unused half width.
		/// </summary>
		private float[] textProgresses;
		/// <summary>
		/// Visible character count per row, 0 for rows the message does not use.
		/// </summary>
		private int[] textNums;
		/// <summary>
		/// Stays -1 until the first ExecMessage run, then holds the index of the message being
		/// shown, so the log window knows how far to list.
		/// </summary>
		private int readMessageIndex = -1;

		// =======================================
		// System
		// =======================================
		[SerializeField]
		private Button skipButton;
		[SerializeField]
		private Button nextButton;
		[SerializeField]
		private Button viewableOffButton;
		[SerializeField]
		private Button viewableOnButton;
		[SerializeField]
		private Button logButton;
		[SerializeField]
		private Button autoButton;
		[SerializeField]
		private Sprite autoOnSprite;
		[SerializeField]
		private Sprite autoOffSprite;
		/// <summary>
		/// Filled in Initialize; nextButton is never added, so EnableSystemButton does not disable
		/// it.
		/// </summary>
		private List<Button> systemButtonList = new List<Button>();

		[SerializeField]
		private Image curtain;
		[SerializeField]
		private AnimationCurve fadeCurve;

		[SerializeField]
		private GameObject[] offObjects;

		public void Initialize(Dictionary<int, ScenarioMessage> messageList, Action skipEvent, Action nextEvent, Action autoEvent)
		{
			this.messageList = messageList;

			// システムボタンの登録
			systemButtonList.Add(skipButton);
			systemButtonList.Add(viewableOffButton);
			systemButtonList.Add(viewableOnButton);
			systemButtonList.Add(logButton);
			systemButtonList.Add(autoButton);

			// System buttons stay disabled until FirstAction or PlayMessage enables them.
			EnableSystemButton(false);

			// The skip callback is wired only once the tutorial has ended; otherwise the button is
			// hidden and has no handler.
			if (Tutorial.TutorialManager.IsEnd)
			{
				skipButton.OnClickAsObservable().Subscribe(_ =>
				{
					skipEvent();
				}).AddTo(gameObject);
			}
			else
			{
				skipButton.gameObject.SetActive(false);
			}

			nextButton.OnClickAsObservable().Subscribe(_ =>
			{
				nextEvent();
			}).AddTo(gameObject);

			viewableOffButton.OnClickAsObservable().Subscribe(_ =>
				{
					SetViewable(false);
				}).AddTo(gameObject);

			viewableOnButton.OnClickAsObservable().Subscribe(_ =>
				{
					SetViewable(true);
				}).AddTo(gameObject);

			logButton.OnClickAsObservable().Subscribe(_ =>
			{
				logWindow.Play(readMessageIndex, messageList);
			}).AddTo(gameObject);

			autoButton.OnClickAsObservable().Subscribe(_ =>
				{
					autoEvent();
					// Reads the mode after autoEvent has toggled it: autoOnSprite is shown while
					// auto mode is off, and autoOffSprite while it is on.
					autoButton.gameObject.GetComponent<Image>().sprite = !SingletonMonoBehaviour<ScenarioManager>.Instance.IsAutoMode ? autoOnSprite : autoOffSprite;
				}).AddTo(gameObject);

			// メッセージ初期化
			oneMessageSize = 1.0f / maxMessagePerLine;

			// One material, progress pair and count per text row; these arrays are indexed by row
			// in every later method.
			int msgHeight = messageTexts.Length;
			messageMaterials = new Material[msgHeight];
			messageProgresses = new float[msgHeight];
			textProgresses = new float[msgHeight];
			textNums = new int[msgHeight];
			for (int i = 0; i < msgHeight; i++)
			{
				// A separate instance per row lets each row carry its own _AlphaStartRate without
				// changing the shared base material.
				messageMaterials[i] = Instantiate(messageBaseMaterial);
				messageTexts[i].material = messageMaterials[i];
				messageTexts[i].material.SetFloat("_TextWidth", messageWidth);
				messageProgresses[i] = 0.0f;
				textProgresses[i] = 0.0f;
			}

			UpdateMessageProgress();
		}

		public void FirstAction()
		{
			topLeftAnime.Play("InAnim", 0, 0.0f);
			topRightAnime.Play("InAnim", 0, 0.0f);

			EnableSystemButton(true);
		}

		public void FinalAction()
		{
			topRightAnime.Play("OutAnim", 0, 0.0f);

			EnableSystemButton(false);
		}

		/// <summary>
		/// Hides or shows every object in offObjects; viewableOnButton is visible only while they
		/// are hidden, so the player can bring them back.
		/// </summary>
		void SetViewable(bool isActive)
		{
			foreach (var gObj in offObjects)
			{
				gObj.SetActive(isActive);
			}

			viewableOnButton.gameObject.SetActive(!isActive);
		}

		///
		//	画面の明暗
		///
		public void ScreenFade(ActionData actionData, Action endEvent)
		{
			// Both colors start from AssetColor, so only alpha changes; for any action type other
			// than FadeIn or FadeOut, start and end are identical.
			Color startColor = actionData.AssetColor;
			Color endColor = actionData.AssetColor;

			// フェードインしてくる
			if (actionData.ActionType == ActionType.FadeIn)
			{
				startColor.a = 1;
				endColor.a = 0;
			}
			// フェードアウトしていく
			else if (actionData.ActionType == ActionType.FadeOut)
			{
				startColor.a = 0;
				endColor.a = 1;
			}

			StartCoroutine(ScreenFadeAnime(actionData.ActionSize, startColor, endColor, endEvent));
		}

		IEnumerator ScreenFadeAnime(float effectTime, Color startColor, Color endColor, Action endEvent)
		{
			curtain.enabled = true;

			float time = 0.0f;
			// Time is added after the yield, so the first frame evaluates the curve at 0; if
			// effectTime is 0 or less the loop is skipped and the end color is set at once.
			while (time < effectTime)
			{
				curtain.color = Color.Lerp(startColor, endColor, fadeCurve.Evaluate(time / effectTime));

				yield return null;

				time += Time.deltaTime;
			}

			curtain.color = endColor;

			// The curtain is switched off only when it ends fully transparent, which leaves a
			// fade-out's opaque curtain covering the screen.
			if (endColor.a == 0.0f)
			{
				curtain.enabled = false;
			}

			endEvent();
		}

		///
		///メッセージ表示演出
		///

		public void PlayMessage(MessageData data, Action endEvent)
		{
			// Resets the next mark, the current row and all per-row progress, so no state from the
			// previous message is left behind.
			nextMark.SetActive(false);

			currentLine = 0;

			for (int i = 0; i < messageTexts.Length; i++)
			{
				messageProgresses[i] = 0.0f;
				textProgresses[i] = 0.0f;
			}

			SetMessageBoard(data);

			EnableSystemButton(true);
			messageBoardAnime.Play("FadeIn", 0);

			// Waits until the layer state passes normalizedTime 1, meaning the fade-in has played
			// through; First takes that one event and ends the subscription, so ExecMessage starts
			// once per call.
			var trigger = messageBoardAnime.GetBehaviour<ObservableStateMachineTrigger>();
			trigger.OnStateUpdateAsObservable()
				   .Where(info => info.StateInfo.normalizedTime > 1.0f)
				   .First()
				   .Subscribe(_ =>
				   {
					   StartCoroutine(ExecMessage(data, endEvent));
				   }).AddTo(gameObject);
		}

		public void ShakeBoard()
		{
			// Replays FadeIn on layer 0 and restarts Shake from its beginning on layer 1.
			messageBoardAnime.Play("FadeIn", 0);
			messageBoardAnime.Play("Shake", 1, 0.0f);
		}

		public void CloseBoard()
		{
			EnableSystemButton(false);
			messageBoardAnime.Play("FadeOut", 0);
		}

		void SetMessageBoard(MessageData data)
		{
			// CharaType.None leaves the boards and name plate exactly as the previous message set
			// them.
			switch (data.MessageCharaType)
			{
				case CharaType.None:
					break;
				case CharaType.Mob:
					charaBoard.gameObject.SetActive(true);
					mixBoard.gameObject.SetActive(false);
					narrationBoard.gameObject.SetActive(false);

					namePlate.sprite = mobPlateSprite;

					mobNameText.gameObject.SetActive(true);
					mobNameText.text = data.MessageName;	//モブキャラのとき
					break;
				case CharaType.Narration:
					charaBoard.gameObject.SetActive(false);
					mixBoard.gameObject.SetActive(false);
					narrationBoard.gameObject.SetActive(true);
					break;
				case CharaType.Mix:
					charaBoard.gameObject.SetActive(false);
					mixBoard.gameObject.SetActive(true);
					narrationBoard.gameObject.SetActive(false);
					mixNameText.text = data.MessageName;	//複合キャラのとき
					break;
				default:
					charaBoard.gameObject.SetActive(true);
					mixBoard.gameObject.SetActive(false);
					narrationBoard.gameObject.SetActive(false);

					// GetHashCode on an enum gives its underlying integer, so a chara type whose
					// value is 3 uses charaPlateSprites[2].
					namePlate.sprite = charaPlateSprites[data.MessageCharaType.GetHashCode() - 1];

					mobNameText.gameObject.SetActive(false);
					break;
			}

			for (int i = 0; i < messageTexts.Length; i++)
			{
				// Rows past the message's line count are cleared so text and textNums from an
				// earlier message are not shown.
				if (i < messageList[data.Index].PureMessages.Length)
				{
					messageTexts[i].alignment = data.IsCenter ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;
					// The row text is wrapped in a 26-point size tag; any size range from
					// GetViewableMessage sits inside it.
					messageTexts[i].text = string.Format("<size=26>{0}</size>", messageList[data.Index].GetViewableMessage(i));
					textNums[i] = messageList[data.Index].MessageCounts[i];
				}
				else
				{
					messageTexts[i].text = string.Empty;
					textNums[i] = 0;
				}
			}

			UpdateMessageProgress();
		}

		/// <summary>
		/// Processes rows in order, one frame at a time; only the row at currentLine advances, and
		/// endEvent is called when currentLine passes the last row.
		/// </summary>
		IEnumerator ExecMessage(MessageData data, Action endEvent)
		{
			currentLine = 0;
			readMessageIndex = data.Index;

			List<MessageActionData> actionEvents = messageList[data.Index].MessageActionEvents;
			int eventId = 0;
			float messageSpeed = data.Speed;

			while (currentLine < messageTexts.Length)
			{
				// Progress grows by messageSpeed/30 per second, so messageSpeed is characters per
				// second: at speed 20 and deltaTime 0.05 the row gains 1/30, one character.
				messageProgresses[currentLine] += oneMessageSize * messageSpeed * Time.deltaTime;

				// イベントコール
				if (eventId < actionEvents.Count)
				{
					// アクション発行タイミング
					if (actionEvents[eventId].LineCount < currentLine || (actionEvents[eventId].LineCount == currentLine && actionEvents[eventId].Index <= (int)(messageProgresses[currentLine] / oneMessageSize)))
					{
						// コール
						var actionData = actionEvents[eventId].ActionData;
						switch (actionData.ActionType)
						{
							case ActionType.PlayBgm:
							case ActionType.StopBgm:
							case ActionType.PlaySe:
							case ActionType.StopSe:
							case ActionType.ShakeBoard:
							case ActionType.ShakeAll:
							case ActionType.ShakeVerticalChara:
							case ActionType.ShakeHorizontalChara:
							case ActionType.ExpansionChara:
							case ActionType.ExpansionStop:
								// Runs through the manager with an empty callback and does not
								// wait for it.
								SingletonMonoBehaviour<ScenarioManager>.Instance.PlayAction(actionData, () => { });
								break;
							case ActionType.MessageSpeed:
								{
									// The new speed applies to the rest of this message only; the
									// next call starts again from data.Speed.
									messageSpeed = actionData.ActionSize;
								}
								break;
							case ActionType.WaitTime:
								// Pauses this coroutine; action types not listed here, such as
								// MessageSize, are consumed with no effect.
								yield return new WaitForSeconds(actionData.ActionSize);
								break;
						}

						++eventId;
					}
				}

				// Full width of the row's text in progress units: 15 characters give 15/30 = 0.5.
				float maxProgress = ((float)textNums[currentLine]) * oneMessageSize;
				if (!data.IsCenter)
				{
					textProgresses[currentLine] = messageProgresses[currentLine];
				}
				else
				{
					// Centered text is shifted by half the empty width: with 15 characters, (1 -
					// 0.5) * 0.5 = 0.25 is added.
					textProgresses[currentLine] = ((1.0f - maxProgress) * 0.5f) + messageProgresses[currentLine];
				}

				// A row counts as done 0.12 past its text width, about 3.6 characters of extra
				// time; an empty row with width 0 still takes 0.12, which is 0.18 s at speed 20.
				if (maxProgress + 0.12f < messageProgresses[currentLine])
				{
					messageProgresses[currentLine] = 1.0f;
					textProgresses[currentLine] = 1.0f;
					currentLine++;
				}

				UpdateMessageProgress();

				yield return null;
			}

			// Reached only after all rows, including empty ones, have finished.
			nextMark.SetActive(true);

			endEvent();

		}

		/// <summary>
		/// Marks every row fully shown but does not stop ExecMessage, so endEvent still comes from
		/// that coroutine.
		/// </summary>
		public void SkipMessage()
		{
			for (int i = 0; i < messageTexts.Length; i++)
			{
				messageProgresses[i] = 1.0f;
				textProgresses[i] = 1.0f;
			}

			UpdateMessageProgress();
		}

		/// <summary>
		/// プログレスバー反映
		/// </summary>
		void UpdateMessageProgress()
		{
			for (int i = 0; i < messageTexts.Length; i++)
			{
				// Clamped because progress runs past 1 after a row finishes and for centered rows.
				messageTexts[i].material.SetFloat("_AlphaStartRate", Mathf.Min(1.0f,textProgresses[i]));
			}
		}

		private void EnableSystemButton(bool isEnable = true)
		{
			// Does nothing before Initialize fills the list; it toggles the Button components, not
			// their GameObjects.
			if (systemButtonList.Count == 0) return;

			foreach (var button in systemButtonList)
			{
				button.enabled = isEnable;
			}
		}
	}
}
