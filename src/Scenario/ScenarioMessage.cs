/*
 * Turns one scenario message into three display rows, stripping inline <command:args> tags and
 * recording each recognised tag as a MessageActionData at its row and visible character position.
 * The constructor removes tags from the speaker name, splits the text on newlines, and runs
 * DecodeMessage on each row to fill PureMessages and MessageCounts. It also collects the BGM and
 * SE names that are referenced. GetViewableMessage later puts a rich-text size tag back around the
 * row's first closed size range, using the positions recorded while parsing.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UniLinq;

namespace Scenario
{
	/// <summary>
	/// All lists are filled during construction; callers read them through the getters, which
	/// return the live arrays and lists.
	/// </summary>
	public class ScenarioMessage
	{
		public string[] PureMessages
		{
			get { return pureMessages; }
		}
		public int[] MessageCounts
		{
			get { return messageCounts; }
		}

		public List<MessageActionData> MessageActionEvents
		{
			get { return messageActionEvents; }
		}

		public List<string> BgmList
		{
			get { return bgmList; }
		}

		public List<string> SeList
		{
			get { return seList; }
		}

		public MessageData MessageData
		{
			get { return messageData; }
		}

		string[] pureMessages;
		int[] messageCounts;
		MessageData messageData;

		/// <summary>
		/// Fixed row count: lines after the third are dropped, and rows the text does not reach
		/// stay null with a count of 0.
		/// </summary>
		int lineCount = 3;
		List<MessageActionData> messageActionEvents = new List<MessageActionData>();
		List<string> bgmList = new List<string>();
		List<string> seList = new List<string>();
		/// <summary>
		/// Matches the leftmost &lt;...&gt; tag; group 1 is its contents and group 2 is everything
		/// after it to the end of the row.
		/// </summary>
		string commandRegexFormat = @"<([^>]+)>(.*)$";

		public ScenarioMessage(MessageData messageData)
		{
			this.messageData = messageData;
			// The name is cleaned before the message rows are parsed.
			this.messageData.MessageName = DecodeNameStr(this.messageData.MessageName);

			string[] texts = messageData.Message.Split('\n');

			pureMessages = new string[lineCount];
			messageCounts = new int[lineCount];

			messageActionEvents.Clear();
			for (int i = 0; i < lineCount; i++)
			{
				if (i < texts.Length)
				{
					pureMessages[i] = DecodeMessage(i, texts[i]);
					// The count is taken after tags are removed, so it is the visible length that
					// ScenarioMenu uses to time the reveal.
					messageCounts[i] = pureMessages[i].Length;
				}
			}
		}

		public string GetViewableMessage(int index)
		{
			string message = PureMessages[index];
			// Only the first size command on this row is applied, and only once it has been closed.
			var sizeCommand = messageActionEvents.FirstOrDefault(e => e.ActionData.ActionType == ActionType.MessageSize && e.LineCount == index);
			// A size range is applied only when its end index has been set to at least its start;
			// an unclosed one keeps EndIndex -1 and is ignored. Example: row "abcdef", Index 2,
			// EndIndex 4, size 30 gives "ab<size=30>cd</size>ef".
			if (sizeCommand != null && sizeCommand.EndIndex >= sizeCommand.Index)
			{
				message = string.Format("{0}<size={1}>{2}</size>{3}", message.Substring(0, sizeCommand.Index), sizeCommand.ActionData.ActionSize,
				                        message.Substring(sizeCommand.Index, sizeCommand.EndIndex - sizeCommand.Index), message.Substring(sizeCommand.EndIndex));
			}

			return message;
		}

		string DecodeMessage(int lineCount, string message)
		{
			// Tags are removed one at a time from the left, each pass working on the text left by
			// the previous pass.
			Regex regex = new Regex(commandRegexFormat);

			while (true)
			{
				Match match = regex.Match(message);

				if (match.Groups.Count == 3)
				{
					// コマンド文の削除
					message = message.Substring(0, match.Index) + match.Groups[2];

					// Arguments are separated by ':' and the command name is matched
					// case-insensitively; a malformed command is still stripped from the text.
					string[] commands = match.Groups[1].ToString().Split(':');

					ActionData action = null;
					MessageActionData actionEvent = null;

					switch (commands[0].ToLower())
					{
						case "bgmplay":	// BGM再生
							{
								if (commands.Length == 2)
								{
									action = new ActionData(ActionType.PlayBgm, commands[1], 0, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);

									bgmList.Add(action.AssetName);
								}
								else if (commands.Length == 3)
								{
									float vol = 0.0f;
									// If the volume fails to parse, TryParse leaves vol at 0.
									float.TryParse(commands[2], out vol);

									action = new ActionData(ActionType.PlayBgm, commands[1], vol, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);

									bgmList.Add(action.AssetName);
								}
								else
								{
									// Warnings print the message after this tag has already been
									// removed.
									Debug.LogWarning(string.Format("Missing bgmName: {0}[{1}]", message, match.Index));
								}
							} break;
						case "seplay":	// SE再生
							{
								if (commands.Length == 2)
								{
									action = new ActionData(ActionType.PlaySe, commands[1], 0, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);

									seList.Add(action.AssetName);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing seName: {0}[{1}]", message, match.Index));
								}
							} break;
						case "seplayloop":	// SEループ再生
							{
								if (commands.Length == 2)
								{
									// Same as seplay except the last flag is true, which the loop
									// variant uses.
									action = new ActionData(ActionType.PlaySe, commands[1], 0, default(Color), true);
									actionEvent = new MessageActionData(lineCount, match.Index, action);

									seList.Add(action.AssetName);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing seName: {0}[{1}]", message, match.Index));
								}
							} break;
						case "stopbgm":	// BGM停止
							{
								if (commands.Length == 2)
								{
									float speed = 0;
									float.TryParse(commands[1], out speed);

									// The parsed number is passed as the action size, with no
									// asset name.
									action = new ActionData(ActionType.StopBgm, null, speed, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing stopBgm: {0}[{1}]", message, match.Index));
								}
							} break;
						case "stopse":	// SE停止
							{
								if (commands.Length == 1)
								{
									action = new ActionData(ActionType.StopSe, null, 0, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing stopSe: {0}[{1}]", message, match.Index));
								}
							} break;
						case "size":	// サイズ変更
							{
								if (commands.Length == 2)
								{
									float size = 0;
									float.TryParse(commands[1], out size);

									// Records only the start and the size; the matching "/size"
									// tag fills in EndIndex later.
									action = new ActionData(ActionType.MessageSize, null, size, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing messageSize: {0}[{1}]", message, match.Index));
								}
							} break;
						case "shakeboard":	// メッセージボード揺らす
							{
								if (commands.Length == 1)
								{
									action = new ActionData(ActionType.ShakeBoard, null, 0, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing shakeBoard: {0}[{1}]", message, match.Index));
								}
							} break;
						case "shakevchara":	// キャラ縦に揺らす
							{
								if (commands.Length == 2)
								{
									float size = 0;
									float.TryParse(commands[1], out size);

									action = new ActionData(ActionType.ShakeVerticalChara, null, size, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing shakeVChara: {0}[{1}]", message, match.Index));
								}
							} break;
						case "shakehchara":	// キャラ横に揺らす
							{
								if (commands.Length == 2)
								{
									float size = 0;
									float.TryParse(commands[1], out size);

									action = new ActionData(ActionType.ShakeHorizontalChara, null, size, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing shakeHChara: {0}[{1}]", message, match.Index));
								}
							} break;
						case "shakeall":	// 全体揺らす
							{
								if (commands.Length == 1)
								{
									action = new ActionData(ActionType.ShakeAll, null, 0, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing shakeAll: {0}[{1}]", message, match.Index));
								}
							} break;
						case "expchara":	// キャラ膨らませて強調する
							{
								if (commands.Length == 2)
								{
									float size = 1;
									float.TryParse(commands[1], out size);

									action = new ActionData(ActionType.ExpansionChara, null, size, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing expansionChara: {0}[{1}]", message, match.Index));
								}
							} break;
						case "expstop":	// キャラ強調の終了
							{
								if (commands.Length == 1)
								{
									action = new ActionData(ActionType.ExpansionStop, null, 0, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing expansionStop: {0}[{1}]", message, match.Index));
								}
							} break;
						case "speed":	// メッセージ表示スピード
							{
								if (commands.Length == 2)
								{
									float size = 0;
									float.TryParse(commands[1], out size);

									// The value becomes the row's reveal speed in characters per
									// second when ExecMessage reaches this position.
									action = new ActionData(ActionType.MessageSpeed, null, size, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing messageSpeed: {0}[{1}]", message, match.Index));
								}
							} break;
						case "wait":
							{
								if (commands.Length == 2)
								{
									float time = 0;
									float.TryParse(commands[1], out time);

									// ExecMessage pauses its reveal for this many seconds.
									action = new ActionData(ActionType.WaitTime, null, time, default(Color), false);
									actionEvent = new MessageActionData(lineCount, match.Index, action);
								}
								else
								{
									Debug.LogWarning(string.Format("Missing waitTime: {0}[{1}]", message, match.Index));
								}
							} break;
						case "/size": // サイズ変更終了
							{
								if (commands.Length == 1)
								{
									// Closes the most recent size command on this row.
									var sizeCommand = messageActionEvents.LastOrDefault(e => e.ActionData.ActionType == ActionType.MessageSize && e.LineCount == lineCount);
									if (sizeCommand != null)
									{
										sizeCommand.EndIndex = match.Index;
									}
									else
									{
										Debug.LogWarning(string.Format("Missing size command: {0}[{1}]", message, match.Index));
									}
								}
							} break;
						default:
							{
								Debug.LogWarning(string.Format("Unknown command: {0}", match.Groups[1].ToString()));
							} break;
					}

					// Only well-formed commands produce an event; "/size" updates an existing one
					// instead.
					if (actionEvent != null)
					{
						// Events are appended row by row in left-to-right order, which is the
						// order ExecMessage fires them.
						messageActionEvents.Add(actionEvent);
					}
				}
				else
				{
					break;
				}
			}

			return message;
		}

		/// <summary>
		/// Unlike message rows, name tags split on '='; only when the first tag is a size tag is
		/// every &lt;...&gt; removed, so "&lt;size=30&gt;Name&lt;/size&gt;" becomes "Name". Any
		/// other name is returned unchanged, tags included.
		/// </summary>
		string DecodeNameStr(string name)
		{
			Regex regex = new Regex(commandRegexFormat);
			Match match = regex.Match(name);

			if (match.Groups.Count == 3)
			{
				string[] commands = match.Groups[1].ToString().Split('=');

				switch (commands[0].ToLower())
				{
					case "size":	// サイズ変更
						{
							string pattern = "<.*?>";
							string replacement = string.Empty;

							return Regex.Replace(name, pattern, replacement);
						}
					default:
						break;
				}
			}

			return name;
		}

	}
}
