// Stand-in for the scene files of the debug scenes the editor plays directly (the model viewer, the
// special-effect viewer, the scenario demo): each scene's root with its component, the GameController
// the scene holds, the serialized fields the scene sets, everything else a blank placeholder.
using System;
using System.Collections;
using System.Linq;
using Scenario;
using UnityEngine;
using UnityEngine.UI;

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
			// The model viewer's free camera is a camera with the live's camera settings, which its camera motions turn on.
			Placeholders.ExtraComponents["Viewer.mainCamera"] = new[] { typeof(Camera), typeof(LiveCameraSettings) };
			// The viewers' costume toggles: tops, bottoms, shoes.
			Placeholders.ArraySizes["Viewer.changeClothFlag"] = Placeholders.ArraySizes["SpecialEffectViewer.changeClothFlag"] = 3;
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
				root.SetActive(true);
			};
			Scenes["SpecialEffectViewer"] = () => {
				GameObject root = DebugRoot("SpecialEffectViewer", typeof(SpecialEffectViewer));
				Placeholders.Set(root.GetComponent<SpecialEffectViewer>(), "settings", Resources.Load<SpecialEffectViewerSettings>("viewer/SpecialEffectViewerSettings"));
				LiveParts(root, typeof(LiveCameraManager), typeof(Monitor), typeof(LiveFanser), typeof(LiveSeriesComp), typeof(SpecialEffectManager), typeof(LiveEffect2D));
				BuildOutdoorStage();
			};
			Scenes["Viewer"] = () => {
				GameObject root = DebugRoot("Viewer", typeof(Viewer));
				Viewer viewer = root.GetComponent<Viewer>();
				ViewerSettings settings = Resources.Load<ViewerSettings>("viewer/ViewerSettings");
				Placeholders.Set(viewer, "settings", settings);
				// The motions the settings name: blank clips.
				foreach (string motion in settings.unitAnimeNames)
				{
					Resources.Register("CharaMotion/" + motion, new AnimationClip { name = motion });
				}
				foreach (string motion in settings.setCameraSettings)
				{
					Resources.Register("CameraMotion/" + motion, new AnimationClip { name = motion });
				}
				// The back button goes to the title.
				Join((Button)Placeholders.MakeChild(root.transform, "backButton", typeof(Button)), viewer, "OnbackEvent");
				LiveParts(root, typeof(Monitor));
				// The free camera looks at the aim target the sliders move.
				Placeholders.Set(root.GetComponentInChildren<ViewerCamera>(), "target", root.GetComponentsInChildren<Transform>(true).First(t => t.name == "aimTarget" && t.parent == root.transform));
			};
		}

		/// <summary>The live's parts a viewer shows its models with (the units, the lighting, and the others given), woken once filled.</summary>
		static void LiveParts(GameObject root, params Type[] parts)
		{
			foreach (Type part in new[] { typeof(LiveUnit), typeof(LiveLightingManager) }.Concat(parts))
			{
				Placeholders.MakeChild(root.transform, part.Name, part);
			}
			foreach (LiveEffect2D effects in root.GetComponentsInChildren<LiveEffect2D>(true))
			{
				Placeholders.Set(effects, "touchEffectBaseObjArray", Effects("touchEffect", (int)TouchEffectType.Max));
				Placeholders.Set(effects, "reelEffectBaseObjArray", Effects("reelEffect", 2));
			}
			Placeholders.Fill(root);
			BlankMaterials(root);
			CharacterModels();
			root.SetActive(true);
		}

		/// <summary>A debug scene's root (woken once laid out), beside the GameController the scene holds (as Top holds it) and the sign-in its code waits for.</summary>
		static GameObject DebugRoot(string name, Type type)
		{
			GameGenerator generator = new GameObject("GameGenerator").AddComponent<GameGenerator>();
			generator.controller = GameControllerPrefab();
			GameObject root = new GameObject(name);
			root.SetActive(false);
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
