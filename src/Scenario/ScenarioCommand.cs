using System;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// One command of a scenario script: a message, or a staging action.
	/// </summary>
	[Serializable]
	public class ScenarioCommand
	{
		[SerializeField] private ScenarioCommandType commandType;
		[SerializeField] private MessageData messageData;
		[SerializeField] private ActionData actionData;

		public ScenarioCommandType CommandType { get { return commandType; } }

		/// <summary>
		/// Set when CommandType is Message.
		/// </summary>
		public MessageData MessageData { get { return messageData; } }

		/// <summary>
		/// Set when CommandType is Action.
		/// </summary>
		public ActionData ActionData { get { return actionData; } }
	}
}
