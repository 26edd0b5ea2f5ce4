using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// One character slot on the scenario stage; effects follow the slot whose character they
	/// name.
	/// </summary>
	public class ScenarioChara : MonoBehaviour
	{
		/// <summary>
		/// Character standing in this slot; Free when the slot is empty.
		/// </summary>
		public CharaType CurCharaType { get; set; } = CharaType.Free;
	}
}
