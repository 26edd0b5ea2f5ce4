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
			// The live's model template is a prefab; the live camera's motions are a blank override controller.
			Placeholders.PrefabFields.Add("LiveUnit.baseModel");
			Placeholders.Values["LiveCamera.baseController"] = new AnimatorOverrideController { name = "baseController" };
			// The fan service label's stars, one for each rarity above Failed, each shown at its start time.
			int stars = Enum.GetValues(typeof(LiveFanser.Rarity)).Length - 1;
			Placeholders.ArraySizes["LiveFanserLabel.stars"] = stars;
			Placeholders.Values["LiveFanserLabel.startTimes"] = new float[stars];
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
			Scenes["SpecialEffectViewer"] = () => {
				GameObject root = DebugRoot("SpecialEffectViewer", typeof(SpecialEffectViewer));
				Placeholders.Set(root.GetComponent<SpecialEffectViewer>(), "settings", Resources.Load<SpecialEffectViewerSettings>("viewer/SpecialEffectViewerSettings"));
				LiveParts(root);
			};
		}

		/// <summary>The live's parts a viewer plays its models and clips with, and the stage they stand on.</summary>
		static void LiveParts(GameObject root)
		{
			root.SetActive(false);
			foreach (Type part in new[] { typeof(LiveUnit), typeof(LiveCameraManager), typeof(LiveLightingManager), typeof(Monitor), typeof(LiveFanser), typeof(LiveSeriesComp), typeof(SpecialEffectManager), typeof(LiveEffect2D) })
			{
				Placeholders.MakeChild(root.transform, part.Name, part);
			}
			LiveEffect2D effects = root.GetComponentInChildren<LiveEffect2D>(true);
			Placeholders.Set(effects, "touchEffectBaseObjArray", Effects("touchEffect", (int)TouchEffectType.Max));
			Placeholders.Set(effects, "reelEffectBaseObjArray", Effects("reelEffect", 2));
			Placeholders.Fill(root);
			BlankMaterials(root);
			CharacterModels();
			BuildOutdoorStage();
			root.SetActive(true);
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
