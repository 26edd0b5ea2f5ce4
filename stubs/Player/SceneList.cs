// Stand-in for the Unity player's build settings: the scenes by name, each built from its root objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Scene name -> the builder of that scene's root objects (with the prefabs the scene refers to).
	/// The scenes themselves are added by the other parts of this class (see TopScene).
	/// </summary>
	public static partial class SceneList
	{
		public const string FirstScene = "Top";

		/// <summary>The scenes, by name.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		/// <summary>Checks that tell whether a request or a download is still going.</summary>
		public static readonly List<Func<bool>> BusyChecks = new List<Func<bool>>();

		static SceneList()
		{
			AddScenes();
			AddGameScenes();
			DebugScenes();
		}

		static partial void AddScenes();

		/// <summary>The scene builder handed to SceneManager.</summary>
		public static void Build(string name)
		{
			Action build;
			if (Scenes.TryGetValue(name, out build))
			{
				build();
			}
			else
			{
				Debug.LogWarning("Scene '" + name + "' is not in the scene list.");
			}
		}

		/// <summary>Checks that tell a play against the clock is running (a live): commands then wait for no settling.</summary>
		public static readonly List<Func<bool>> TimedChecks = new List<Func<bool>>();

		public static bool IsTimed()
		{
			return TimedChecks.Any(timed => timed());
		}

		public static bool IsBusy()
		{
			return BusyChecks.Any(busy => busy());
		}
	}
}
