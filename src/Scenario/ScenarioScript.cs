using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// A scenario script: the assets it needs and its commands in playing order.
	/// </summary>
	[Serializable]
	public class ScenarioScript
	{
		[SerializeField] private string initBgName;
		[SerializeField] private List<string> bgNameList = new List<string>();
		[SerializeField] private List<string> charaNameList = new List<string>();
		[SerializeField] private List<string> bgmNameList = new List<string>();
		[SerializeField] private List<string> seNameList = new List<string>();
		[SerializeField] private List<ScenarioCommand> commandList = new List<ScenarioCommand>();

		/// <summary>
		/// Background shown when playing starts.
		/// </summary>
		public string InitBgName { get { return initBgName; } }

		public List<string> BgNameList { get { return bgNameList; } }

		public List<string> CharaNameList { get { return charaNameList; } }

		public List<string> BgmNameList { get { return bgmNameList; } }

		public List<string> SeNameList { get { return seNameList; } }

		public List<ScenarioCommand> CommandList { get { return commandList; } }
	}
}
