/*
 * Asset holding one ScenarioData, with a read-write Data property so its fields can be filled in
 * before playing.
 */
using UnityEngine;

namespace Scenario
{
	public class ScenarioDemoData : ScriptableObject
	{
		[SerializeField]
		private ScenarioData scenarioData;

		public ScenarioData Data
		{
			get
			{
				return scenarioData;
			}
			set
			{
				scenarioData = value;
			}
		}
	}
}
