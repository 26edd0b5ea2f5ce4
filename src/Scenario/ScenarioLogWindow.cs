/*
 * Backlog window: Play shows the window and builds one log row per message read so far, and the
 * close button plays the close animation and, once it has run to its end, destroys those rows and
 * hides the window.
 */
using VELBEVEX;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
	public class ScenarioLogWindow : MonoBehaviour
	{
		[SerializeField]
		private Animator windowAnime;

		[SerializeField]
		private ScenarioLogItem logItem;

		[SerializeField]
		private Transform contentTarget;

		[SerializeField]
		private Button closeButton;

		private List<ScenarioLogItem> createdItems = new List<ScenarioLogItem>();

		public void Play(int readIndex, Dictionary<int, ScenarioMessage> messageList)
		{
			base.gameObject.SetActive(true);
			// Inclusive bound: readIndex 4 builds rows for keys 0 to 4, so every key up to
			// readIndex must be present in messageList.
			for (int i = 0; i <= readIndex; i++)
			{
				ScenarioLogItem scenarioLogItem = UnityEngine.Object.Instantiate(logItem);
				scenarioLogItem.transform.SetParent(contentTarget);
				scenarioLogItem.transform.localPosition = Vector3.zero;
				scenarioLogItem.transform.localScale = Vector3.one;
				scenarioLogItem.SetData(messageList[i].MessageData, messageList[i].PureMessages);
				createdItems.Add(scenarioLogItem);
			}
			closeButton
				.OnClickAsObservable()
				.Subscribe(delegate
				{
					Close();
				})
				.AddTo(base.gameObject);
		}

		private void Close()
		{
			windowAnime.Play("Close", 0, 0f);
			// Waits for a state update whose normalizedTime is past 1, meaning the close animation
			// has played through, and acts on the first such update only.
			windowAnime
				.GetBehaviour<ObservableStateMachineTrigger>()
				.OnStateUpdateAsObservable()
				.Where((ObservableStateMachineTrigger.OnStateInfo info) => info.StateInfo.normalizedTime > 1f)
				.First()
				.Subscribe(delegate
				{
					foreach (ScenarioLogItem createdItem in createdItems)
					{
						UnityEngine.Object.Destroy(createdItem.gameObject);
					}
					createdItems.Clear();
					base.gameObject.SetActive(false);
				});
		}
	}
}
