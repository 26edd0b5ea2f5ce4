using System;
using System.Collections;
using System.Collections.Generic;
using CRI.Adx2;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// Plays the loaded script command by command: actions run to their end,
	/// messages are revealed on the dialogue board and wait for a tap (or the auto timer); skip
	/// ends the script at once.
	/// </summary>
	public class ScenarioManager : SingletonMonoBehaviour<ScenarioManager>
	{
		/// <summary>
		/// Message: the text is being revealed; Next: the text is shown and waits for the next tap.
		/// </summary>
		public enum State
		{
			None,
			Action,
			Message,
			Next,
			End
		}

		[SerializeField] private ScenarioMenu menu;
		[SerializeField] private Effect.EffectManager effectManager;
		[SerializeField] private ScenarioChara[] charas;
		[SerializeField] private int mainLogoSeId;
		[SerializeField] private float autoWaitTime = 1.5f;

		private bool isSkip;
		private bool isNext;

		/// <summary>
		/// SE id of the logo sound played at the start of the first main story.
		/// </summary>
		public int MainLogoSeId { get { return mainLogoSeId; } }

		public State CurrentState { get; private set; }

		/// <summary>
		/// Index of the command being played; effects count their life by its changes.
		/// </summary>
		public int CommandProgress { get; private set; }

		/// <summary>
		/// In auto mode a shown message moves on by itself after autoWaitTime seconds.
		/// </summary>
		public bool IsAutoMode { get; private set; }

		/// <summary>
		/// Plays the script; completedEvent runs once when the last command is done or on skip.
		/// </summary>
		public void Play(Dictionary<int, ScenarioMessage> messageList, Action completedEvent)
		{
			menu.Initialize(messageList, () => isSkip = true, OnNext, () => IsAutoMode = !IsAutoMode);
			menu.FirstAction();
			StartCoroutine(PlayScript(completedEvent));
		}

		/// <summary>
		/// A tap while the text is being revealed shows it whole; a tap on a shown message moves on.
		/// </summary>
		private void OnNext()
		{
			if (CurrentState == State.Message)
			{
				menu.SkipMessage();
			}
			else if (CurrentState == State.Next)
			{
				isNext = true;
			}
		}

		private IEnumerator PlayScript(Action completedEvent)
		{
			List<ScenarioCommand> commands = ScenarioAssetLoader.Script.CommandList;
			for (int i = 0; i < commands.Count && !isSkip; i++)
			{
				CommandProgress = i;
				if (commands[i].CommandType == ScenarioCommandType.Action)
				{
					CurrentState = State.Action;
					bool isEnd = false;
					PlayAction(commands[i].ActionData, () => isEnd = true);
					while (!isEnd && !isSkip)
					{
						yield return null;
					}
					continue;
				}

				MessageData message = commands[i].MessageData;
				for (int slot = 0; slot < charas.Length; slot++)
				{
					charas[slot].CurCharaType = slot < message.CharaTypes.Length ? message.CharaTypes[slot] : CharaType.Free;
				}
				foreach (EffectData effect in message.Effects)
				{
					effectManager.CreateEffect(effect);
				}
				isNext = false;
				CurrentState = State.Message;
				PlayVoice(message);
				menu.PlayMessage(message, () => CurrentState = State.Next);
				float waitTime = 0.0f;
				while (!isSkip && !isNext && !(CurrentState == State.Next && IsAutoMode && autoWaitTime <= (waitTime += Time.deltaTime)))
				{
					yield return null;
				}
			}

			CurrentState = State.End;
			menu.FinalAction();
			menu.CloseBoard();
			completedEvent();
		}

		/// <summary>
		/// Runs one staging action; endEvent runs when it is done (at once for all but waits and
		/// fades).
		/// </summary>
		public void PlayAction(ActionData actionData, Action endEvent)
		{
			switch (actionData.ActionType)
			{
				case ActionType.WaitTime:
					StartCoroutine(Wait(actionData.ActionSize, endEvent));
					return;
				case ActionType.FadeIn:
				case ActionType.FadeOut:
					menu.ScreenFade(actionData, endEvent);
					return;
				case ActionType.PlayBgm:
					SingletonMonoBehaviour<CriSoundManager>.Instance.PlayScenarioBgm(actionData.AssetName);
					break;
				case ActionType.StopBgm:
					SingletonMonoBehaviour<CriSoundManager>.Instance.StopBgm(false);
					break;
				case ActionType.PlaySe:
					SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.SE, actionData.AssetName, actionData.IsLoop);
					break;
				case ActionType.StopSe:
					SingletonMonoBehaviour<CriSoundManager>.Instance.Stop();
					break;
				case ActionType.ChangeBg:
					SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(
						ScenarioAssetLoader.BgTexture[actionData.AssetName], true, false, MenuBackGroundController.PivotPoint.Middle);
					break;
				case ActionType.ShakeBoard:
					menu.ShakeBoard();
					break;
				case ActionType.HideMessageBoard:
					menu.CloseBoard();
					break;
			}
			endEvent();
		}

		/// <summary>
		/// Plays the message's voice, if it has one.
		/// </summary>
		public void PlayVoice(MessageData messageData)
		{
			if (!string.IsNullOrEmpty(messageData.VoiceName))
			{
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.VOICE, messageData.VoiceName);
			}
		}

		private IEnumerator Wait(float time, Action endEvent)
		{
			yield return new WaitForSeconds(time);
			endEvent();
		}
	}
}
