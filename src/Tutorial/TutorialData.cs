/*
 * Defines a ScriptableObject for one tutorial. It holds an array of Scenario steps, stored API
 * response strings, and three multiline path strings for asset bundles, hashed resources and CPK
 * files. Scenario and PageData are serializable holders that are edited in the inspector and read
 * through getters; only the three path strings can also be set.
 */
using UnityEngine;

namespace Tutorial {

	/// <summary>
	/// Adds a creation menu entry for this asset; new assets default to the file name Tutorial_000.
	/// </summary>
	[CreateAssetMenu(
		menuName = "ScriptableObject/TutorialData",
		fileName = "Tutorial_000",
		order = 110
	)]

	public class TutorialData : ScriptableObject {

		[SerializeField]
		Scenario[] scenarioList;
		[SerializeField]
		string[] apiResponse;
		/// <summary>
		/// Each path list is stored as one multiline string, and these three are the only fields
		/// that have setters.
		/// </summary>
		[SerializeField, Multiline]
		string assetBundlePaths;
		[SerializeField, Multiline]
		string resourcePathsWithHash;
		[SerializeField, Multiline]
		string cpkPaths;

		/// <summary>
		/// Returns the serialized array itself rather than a copy, so changes to its elements reach
		/// the asset.
		/// </summary>
		public Scenario[] ScenarioList {
			get { return scenarioList; }
		}
		public string[] ApiResponse {
			get { return apiResponse; }
		}
		public string AssetBundlePaths {
			get { return assetBundlePaths; }
			set { assetBundlePaths = value; }
		}
		public string ResourcePathsWithHash {
			get { return resourcePathsWithHash; }
			set { resourcePathsWithHash = value; }
		}
		public string CpkPaths {
			get { return cpkPaths; }
			set { cpkPaths = value; }
		}
	}

	/// <summary>
	/// One tutorial step; every field is read-only outside the inspector.
	/// </summary>
	[System.Serializable]
	public class Scenario {
		[SerializeField]
		ActionType actionType;
		[SerializeField]
		string actionName;
		[SerializeField]
		float actionTime;
		[SerializeField]
		int actionId;
		[SerializeField]
		float waitTime;
		[SerializeField, Multiline]
		string message;
		[SerializeField]
		bool isNextStep;
		[SerializeField]
		float iconRotateZ;
		[SerializeField]
		PageData[] pageDatas;
		[SerializeField]
		bool isExistTitle;
		/// <summary>
		/// The save-point flag and id sit next to the resume scene, menu and API types stored for
		/// each step.
		/// </summary>
		[SerializeField]
		bool isSavePoint;
		[SerializeField]
		SceneType resumeSceneType;
		[SerializeField]
		MenuType resumeMenuType;
		[SerializeField]
		ApiType resumeApiType;
		/// <summary>
		/// Field initializers give new scenarios these values: blocking on, a clear block colour,
		/// pickup and effect on, an icon offset of -50 and a save-point id of 1.
		/// </summary>
		[SerializeField]
		bool isUIBlock = true;
		[SerializeField]
		Color blockColor = Color.clear;
		[SerializeField]
		bool isActivePickup = true;
		[SerializeField]
		bool isShowEffect = true;
		[SerializeField]
		float iconDiffHeight = -50;
		[SerializeField]
		int savePointId = 1;

		public ActionType ActionType {
			get { return actionType; }
		}
		public string ActionName {
			get { return actionName; }
		}
		public float ActionTime {
			get { return actionTime; }
		}
		public int ActionId {
			get { return actionId; }
		}
		public float WaitTime {
			get { return waitTime; }
		}
		public string Message {
			get { return message; }
		}
		public bool IsUIBlock {
			get { return isUIBlock; }
		}
		public Color BlockColor {
			get { return blockColor; }
		}
		public bool IsActivePickup {
			get { return isActivePickup; }
		}
		public bool IsShowEffect {
			get { return isShowEffect; }
		}
		public bool IsNextStep {
			get { return isNextStep; }
		}
		public float IconDiffHeight {
			get { return iconDiffHeight; }
		}
		public float IconRotateZ {
			get { return iconRotateZ; }
		}
		public PageData[] PageDatas {
			get { return pageDatas; }
		}
		public bool IsExistTitle {
			get { return isExistTitle; }
		}
		public bool IsSavePoint {
			get { return isSavePoint; }
		}
		public int SavePointId {
			get { return savePointId; }
		}
		public SceneType ResumeSceneType {
			get { return resumeSceneType; }
		}
		public MenuType ResumeMenuType {
			get { return resumeMenuType; }
		}
		public ApiType ResumeApiType {
			get { return resumeApiType; }
		}
	}

	/// <summary>
	/// Pairs an image with a message; each scenario holds an array of these pages.
	/// </summary>
	[System.Serializable]
	public class PageData {
		[SerializeField]
		Texture image;
		[SerializeField, Multiline]
		string message;

		public Texture Image {
			get { return image; }
		}
		public string Message {
			get { return message; }
		}
	}
}
