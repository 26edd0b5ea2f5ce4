namespace Scenario
{
	/// <summary>
	/// Kind of a scenario script command.
	/// </summary>
	public enum ScenarioCommandType
	{
		Message = 0,
		Action = 1
	}
}
