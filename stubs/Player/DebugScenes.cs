// Stand-in for the scene files of the debug scenes the editor plays directly (the model viewer, the
// special-effect viewer, the scenario demo): each scene's root with its component, the GameController
// the scene holds, the serialized fields the scene sets, everything else a blank placeholder.
using System;
using System.Collections;
using Scenario;
using UnityEngine;

namespace Player
{
	public static partial class SceneList
	{
		static void DebugScenes()
		{
			Scenes["ScenarioDemo"] = () => {
				GameObject root = DebugRoot("ScenarioDemo", typeof(ScenarioDemo));
				ScenarioDemo demo = root.GetComponent<ScenarioDemo>();
				Placeholders.Set(demo, "demoData", Resources.Load<ScenarioDemoData>("scenario/ScenarioDemoData"));
				// The corner of the shipped script, when the server's chapter list does not hold the chapter; the demo loads its data, which refers to the corner effect prefab.
				Placeholders.Set(demo, "debugCornerId", 1);
				if (!Resources.Load<CornerEffect>("scenario/CornerEffect"))
				{
					Resources.Register("scenario/CornerEffect", Placeholders.MakePrefab("CornerEffect", typeof(CornerEffect)));
				}
				Placeholders.Fill(root);
			};
		}

		/// <summary>A debug scene's root, beside the GameController the scene holds (as Top holds it) and the sign-in its code waits for.</summary>
		static GameObject DebugRoot(string name, Type type)
		{
			GameGenerator generator = new GameObject("GameGenerator").AddComponent<GameGenerator>();
			generator.controller = GameControllerPrefab();
			GameObject root = new GameObject(name);
			root.AddComponent<EditorSignIn>();
			root.AddComponent(type);
			return root;
		}

		/// <summary>
		/// The signed-in app the editor plays a debug scene with (the title's part, which the scene
		/// skips): boot, login with the stored account or entry of a new one past the tutorial, the
		/// default assets and the user's data.
		/// </summary>
		public class EditorSignIn : MonoBehaviour
		{
			IEnumerator Start()
			{
				if (LoginController.IsGetUserInfo)
				{
					yield break;
				}
				yield return GameController.WaitForReady();
				LoginController.Instance.Initialize();
				while (!LoginController.IsInitialized)
				{
					yield return null;
				}
				Tutorial.TutorialManager.End();
				LoginController.Instance.ExecEntryOrLogin(() => LoginController.GetDefaultAsset(() => LoginController.Instance.GetUserInfo(() => { })), () => { });
			}
		}
	}
}
