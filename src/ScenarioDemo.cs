/*
 * Plays a scenario from a configured demo asset. Once login has the user info, it fills in the
 * asset's corner id and story title according to the scenario type, then starts playback through
 * the Menu scene. Main scenarios look up their chapter in the main list and load corner data
 * first. Character scenarios take the title from the character list, and event scenarios use the
 * debug values directly. Network errors are only logged, and nothing plays.
 */
using VELBEVEX;
using VELBEVEX.Network;
using Scenario;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniLinq;

public class ScenarioDemo : MonoBehaviour
{
	[SerializeField]
	private ScenarioDemoData demoData;
	[SerializeField]
	private int debugCornerId;
	[SerializeField]
	private string debugStoryTitle;

	private IEnumerator Start()
	{
		// Polls once per frame until login has the user info.
		while (!LoginController.IsGetUserInfo)
		{
			yield return null;
		}

		switch (demoData.Data.Type)
		{
			//メイン話のみ一覧から情報を取ってきます
			case ScenarioType.Main:
				ScenarioListApi.GetMainList(
					data =>
					{
						var list = new List<NwDataScenarioMainList.OutParameter.Scenario>(data.scenario_list);
						// Matched by chapter id; with no match, debugCornerId and debugStoryTitle
						// are used instead.
						var targetScenario = list.FirstOrDefault(l => l.chapter_id == demoData.Data.ChapterId);

						if (targetScenario != null)
						{
							demoData.Data.CornerId = targetScenario.corner_id;

							// StoryId is one-based, so StoryId 3 reads story_list[2]; 0 or a value
							// above the list length leaves StoryTitle as it was.
							if (0 < demoData.Data.StoryId && demoData.Data.StoryId <= targetScenario.story_list.Length)
							{
								demoData.Data.StoryTitle = targetScenario.story_list[demoData.Data.StoryId - 1].story_title;
							}

							LoadCornerData(targetScenario.corner_id);
						}
						else
						{
							Debug.Log("デバッグシナリオデータを読み込みます");

							demoData.Data.CornerId = debugCornerId;
							demoData.Data.StoryTitle = debugStoryTitle;
							LoadCornerData(debugCornerId);
						}
					},
					error =>
					{
						Debug.Log("NetworkError");
					}
				);
				break;
			case ScenarioType.Chara:
			{
				// ChapterId is reused here as the character unit name.
				ScenarioListApi.GetCharaList((GameUnit.Name)demoData.Data.ChapterId,
				data =>
				{
					if (0 < demoData.Data.StoryId && demoData.Data.StoryId <= data.scenario_data.story_list.Length)
					{
						demoData.Data.StoryTitle = data.scenario_data.story_list[demoData.Data.StoryId - 1].story_title;
					}
					else
					{
						// Unlike the main branch, an out-of-range story id falls back to the debug
						// title here.
						demoData.Data.StoryTitle = debugStoryTitle;
					}

					PlayScenario();
				},
				error =>
				{
					Debug.Log("NetworkError");
				});

				break;
			}
			case ScenarioType.Event:
				demoData.Data.CornerId = debugCornerId;
				demoData.Data.StoryTitle = debugStoryTitle;
				PlayScenario();
				break;
		}
	}

	private void LoadCornerData(int cornerId)
	{
		// PlayScenario runs only from the first callback; the second does nothing.
		ScenarioAssetLoader.GetMainCornerData(
			cornerId,
			d =>
			{
				PlayScenario();
			},
			id=>
			{
			}
		);
	}


	private void PlayScenario()
	{
		// NextMenu and PlayData are set before the scene load so they are in place when the Menu
		// scene starts.
		Menu.NextMenu = MenuType.Scenario;
		global::Scenario.Scenario.PlayData = demoData.Data;
		SceneManager.LoadScene("Menu");
	}
}
