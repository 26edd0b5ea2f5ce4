/*
 * Caches scenario lists fetched from the server in static fields and unlocks event stories. The
 * main list is one value, character lists are keyed by unit name and event lists by page. Each Get
 * method answers from the cache without a request when it can, otherwise runs the network command
 * and stores the result only on success, so a failed fetch is retried on the next call. Unlocks
 * edit the cached event page to match the server's answer, and Release drops cached data so the
 * next Get goes back to the server.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scenario
{
	public static class ScenarioListApi
	{
		private static NwDataScenarioMainList.OutParameter mainList = null;

		private static Dictionary<GameUnit.Name, NwDataScenarioCharaList.OutParameter> charaList = new Dictionary<GameUnit.Name, NwDataScenarioCharaList.OutParameter>();

		private static Dictionary<int, NwDataScenarioEventList.OutParameter> eventList = new Dictionary<int, NwDataScenarioEventList.OutParameter>();
		
		public static NwDataScenarioMainList.OutParameter MainList => mainList;

		public static Dictionary<GameUnit.Name, NwDataScenarioCharaList.OutParameter> CharaList => charaList;

		public static Dictionary<int, NwDataScenarioEventList.OutParameter> EventList => eventList;

		public static void GetMainList(Action<NwDataScenarioMainList.OutParameter> succeededEvent, Action<NetworkError> failedEvent)
		{
			// A cache hit calls succeededEvent before this method returns; a fetch calls it later,
			// from the network callback.
			if (mainList != null)
			{
				succeededEvent(mainList);
			}
			else
			{
				NwCmdScenarioMainList cmd = new NwCmdScenarioMainList();
				NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
				{
					if (error == null)
					{
						mainList = cmd.Data.OutParam;
						succeededEvent(mainList);
					}
					else
					{
						failedEvent(error);
					}
				});
			}
		}

		public static void GetCharaList(GameUnit.Name charaType, Action<NwDataScenarioCharaList.OutParameter> succeededEvent, Action<NetworkError> failedEvent)
		{
			if (charaList.ContainsKey(charaType))
			{
				succeededEvent(charaList[charaType]);
			}
			else
			{
				NwCmdScenarioCharaList cmd = new NwCmdScenarioCharaList(charaType.GetHashCode());
				NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
				{
					if (error == null)
					{
						charaList[charaType] = cmd.Data.OutParam;
						succeededEvent(charaList[charaType]);
					}
					else
					{
						failedEvent(error);
					}
				});
			}
		}

		public static void GetEventList(int page, Action<NwDataScenarioEventList.OutParameter> succeededEvent, Action<NetworkError> failedEvent)
		{
			if (eventList.ContainsKey(page))
			{
				succeededEvent(eventList[page]);
			}
			else
			{
				NwCmdScenarioEventList cmd = new NwCmdScenarioEventList(page);
				NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
				{
					if (error == null)
					{
						eventList[page] = cmd.Data.OutParam;
						succeededEvent(eventList[page]);
					}
					else
					{
						failedEvent(error);
					}
				});
			}
		}

		public static void UnlockEventChapter(int page, int chapterIndex, Action succeededEvent, Action refleshEvent)
		{
			// A chapter is unlocked by unlocking its first story, index 0.
			UnlockEventStory(page, chapterIndex, 0, succeededEvent, refleshEvent);
		}

		public static void UnlockEventStory(int page, int chapterIndex, int storyIndex, Action succeededEvent, Action refleshEvent)
		{
			// eventList[page] must already be cached, since the dictionary indexer throws for a
			// missing key; chapterIndex and storyIndex are positions in that cached page.
			int chapterId = eventList[page].scenario_list[chapterIndex].chapter_id;
			int storyId = eventList[page].scenario_list[chapterIndex].story_list[storyIndex].story_id;
			ExecUnlockEventScenario(page, chapterId, storyId, delegate
			{
				// The cached entry is edited to match the unlock, so a later GetEventList for this
				// page returns it without a new request.
				eventList[page].scenario_list[chapterIndex].story_list[storyIndex].need_unlock_item_count = 0;
				eventList[page].scenario_list[chapterIndex].story_list[storyIndex].status_code = 1;
				succeededEvent();
			}, delegate(bool isReflesh)
			{
				// refleshEvent runs only when errorEvent reports true, which
				// ExecUnlockEventScenario does for Others-type errors once their popup is closed.
				if (isReflesh)
				{
					refleshEvent();
				}
			});
		}

		private static void ExecUnlockEventScenario(int page, int chapterId, int storyId, Action succeededEvent, Action<bool> errorEvent)
		{
			NwCmdScenarioEventUnlock cmd = new NwCmdScenarioEventUnlock(chapterId, storyId);
			NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
			{
				if (error == null)
				{
					// The item count the server returns is stored on the page, so rows built from
					// this page afterwards see the new holding.
					eventList[page].possession_unlock_item_count = cmd.Data.OutParam.possession_item_count;
					SingletonClass<GameData>.Instance.UserData.UnreadFlags.SetEvent(true);
					succeededEvent();
				}
				else
				{
					// Errors of any type but Others end with errorEvent(false), so the caller's
					// refresh does not run for them.
					NwErrorProcess.Analyze(error, delegate
					{
						if (error.Type != NetworkError.ErrorType.Others)
						{
							errorEvent(false);
						}
						else
						{
							PopupWindowManager.Open(error.ErrorMessage, delegate
							{
								errorEvent(true);
							}, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
						}
					});
				}
			});
		}

		public static void Release()
		{
			mainList = null;
			charaList.Clear();
			eventList.Clear();
		}

		/// <summary>
		/// Clears one category only; any other ScenarioType leaves every cache as it is.
		/// </summary>
		public static void Release(ScenarioType type)
		{
			switch (type)
			{
			case ScenarioType.Main:
				mainList = null;
				break;
			case ScenarioType.Chara:
				charaList.Clear();
				break;
			case ScenarioType.Event:
				eventList.Clear();
				break;
			}
		}
	}
}
