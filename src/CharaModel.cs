/*
 * Builds and manages one animated character from a face prefab, a hair model, three costume slots
 * (top, bottom, shoes) and any number of accessories, all loaded asynchronously through
 * ModelLoader. Each load bumps a pending counter, and each callback lowers it and stores the
 * result in a staging dictionary or sets an error flag. When every counter reaches zero with no
 * errors, isApply is set, and the next LateUpdate calls Apply to swap the staged meshes and
 * accessories onto the live ModelData objects. Init must run first, because it creates FaceModel,
 * starts the default costume and hair loads and installs the motion controller. Visibility, spring
 * and shadow settings are kept in fields so that Apply can re-apply them to the newly built
 * meshes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;

// キャラクターのデータ・モーション管理
[RequireComponent (typeof (PlaneShadow))]
public class CharaModel : MonoBehaviour
{
	#region SerializeField

	// 初期化時に生成するモデル
	[SerializeField] private FaceModel[] faceModels;

	// コスチュームパーツ
	[SerializeField] private ModelData topWear;
	[SerializeField] private ModelData bottomWear;
	[SerializeField] private ModelData shoes;

	// キャラクターのモーションデータ
	[SerializeField] private UnitMotionData motionData;

	// モデルのPrefabにくっついているコンポーネント（生成時に代入）
	[SerializeField] private GameObject meshObject;
	[SerializeField] private Transform mainTarget;
	[SerializeField] private Transform headTarget;
	[SerializeField] private Transform effectTarget;
	[SerializeField] private Transform rightHandTarget;
	[SerializeField] private Transform leftHandTarget;
	[SerializeField] private Transform rightFingerTarget;
	[SerializeField] private Transform leftFingerTarget;
	[SerializeField] private CharaAnimeAssist animeAssist;
	[SerializeField] private List<SpringCollider> springColliders;

	#endregion

	#region ReadOnly

	public CharacterMotionController MyMotionController { get; private set; }
	// objectのindex
	public int Index { get; private set; }
	public GameUnit.Name CharaType { get; private set; }
	public FaceModel FaceModel { get; private set; }
	public HairModel HairModel { get; private set; }
	public Dictionary<string, AccessoryMeshData> AccessoryDatas { get; set; }
	public FaceModel[] FaceModels { get { return faceModels; } set { faceModels = value; } }
	public ModelData TopWear { get { return topWear; } set { topWear = value; } }
	public ModelData BottomWear { get { return bottomWear; } set { bottomWear = value; } }
	public ModelData Shoes { get { return shoes; } set { shoes = value; } }
	public GameObject MeshObject { get { return meshObject; } set { meshObject = value; } }
	public Transform MainTarget { get { return mainTarget; } set { mainTarget = value; } }
	public Transform HeadTarget { get { return headTarget; } set { headTarget = value; } }
	public Transform EffectTarget { get { return effectTarget; } set { effectTarget = value; } }
	public Transform RightHandTarget { get { return rightHandTarget; } set { rightHandTarget = value; } }
	public Transform LeftHandTarget { get { return leftHandTarget; } set { leftHandTarget = value; } }
	public Transform RightFingerTarget { get { return rightFingerTarget; } set { rightFingerTarget = value; } }
	public Transform LeftFingerTarget { get { return leftFingerTarget; } set { leftFingerTarget = value; } }
	public Transform LipTarget { get; set; }
	public CharaAnimeAssist AnimeAssist { get { return animeAssist; } set { animeAssist = value; } }
	public List<SpringCollider> SpringColliders { get { return springColliders; } set { springColliders = value; } }
	public UnitMotionData MotionData { get { return motionData; } set { motionData = value; } }
	public List<Transform> AcceRoots { get; set; }
	public bool IsLoadingFinished
	{
		// Both pending counters are involved, but the hair load raises only loadingModelNum, so a
		// hair load in flight also keeps this false.
		get { return this.loadingModelNum == 0 && this.loadingAccessoryNum == 0; }
	}
	public bool IsLoadingError
	{
		// True when any costume slot or the accessory group reported a null load result; hair and
		// face are not tracked here. The flag for a slot is cleared when that slot starts a new
		// load.
		get { return 0 < this.isMeshLoadingErrors.Values.Where (isError => isError).Count (); }
	}
	public bool IsErrorModel
	{
		get
		{
			// Any slot whose SkinnedMesh is still null counts, including before the first Apply.
			// This throws if FaceModel or HairModel has not been created yet.
			return this.TopWear.SkinnedMesh == null || this.BottomWear.SkinnedMesh == null || this.Shoes.SkinnedMesh == null ||
			this.FaceModel.Data.SkinnedMesh == null || this.HairModel.Data.SkinnedMesh == null;
		}
	}
	public float TallRate { get { return this.tallRate; } }
	public Transform HipTarget
	{
		get
		{
			// Searches every descendant of mainTarget on each call, so cache the result in hot
			// paths. It returns null when no bone has that exact name.
			return mainTarget.gameObject.GetComponentsInChildren<Transform> ().FirstOrDefault (t => t.name == "Hips_BB");
		}
	}

	#endregion

	#region PrivateField

	/// <summary>
	/// Costume ids are zero-padded to four digits, e.g. 12 gives "Cos_0012"; accessory id 7 gives
	/// "Acce_0007" below.
	/// </summary>
	private readonly string costumeFormat = "Cos_{0:D4}";
	private readonly string accessoryFormat = "Acce_{0:D4}";
	/// <summary>
	/// Filled with the character enum's name, not a number, to build each character's default
	/// costume name.
	/// </summary>
	private readonly string defaultCostumeFormat = "Cos_{0}";

	private float defaultOutlineLength = 0.002f;
	private float tallRate = 1f;
	/// <summary>
	/// Starts at -1, which GetHairId never returns (it yields 0 or an accessory HairId), so the
	/// first UpdateHairModel always loads hair.
	/// </summary>
	private int curHairId = -1;
	private Vector3 defaultPos = Vector3.zero;
	private Vector3 defaultRot = Vector3.zero;

	/// <summary>
	/// Per-slot load failure flags; only these four keys exist, so indexing with Head or
	/// TopsAndBottoms would throw.
	/// </summary>
	private Dictionary<GameUnit.CharaMeshType, bool> isMeshLoadingErrors = new Dictionary<GameUnit.CharaMeshType, bool> ();
	// ロード完了時に登録しておく
	private Dictionary<GameUnit.CharaMeshType, CharaMeshData> LoadedModelDatas { get; set; }
	/// <summary>
	/// Staging area for loaded accessories, emptied by Apply once they have been instantiated into
	/// AccessoryDatas.
	/// </summary>
	private Dictionary<string, AccessoryMeshData> LoadedAccessoryDatas { get; set; }

	/// <summary>
	/// Reciprocal of the root and head scale, computed in Init and passed to each accessory on
	/// creation.
	/// </summary>
	private float acceScale = 1f;
	private bool isShow = true;
	private bool isSpringEnabled = true;
	private int loadingModelNum;	// ロード中モデル数カウント用
	private int loadingAccessoryNum;	// ロード中アクセサリ数カウント用
	private FollowObject mike;
	private PlaneShadow shadow;
	private int GetHairId
	{
		get
		{
			// The highest HairId among the current accessories decides which hair variant to load;
			// with no accessories it is 0.
			return AccessoryDatas.Count <= 0 ? 0 : AccessoryDatas.Values.Max (d => d.HairId);
		}
	}
	private int nakedCostumeId;
	private CostumeData danceCostume;
	private EyeController eyeController;
	public bool IsLiveScene { private get; set; }
	private bool isApply = false;

	#endregion

	#region LifeCycle

	private void Awake ()
	{
		// Runs before Init, so the dictionaries and components that Init and the load callbacks
		// rely on exist by then.
		this.MyMotionController = GetComponentInChildren<CharacterMotionController> ();
		this.AccessoryDatas = new Dictionary<string, AccessoryMeshData> ();
		this.LoadedModelDatas = new Dictionary<GameUnit.CharaMeshType, CharaMeshData> ();
		this.LoadedAccessoryDatas = new Dictionary<string, AccessoryMeshData> ();
		this.shadow = gameObject.GetComponent<PlaneShadow> ();
		this.eyeController = gameObject.GetComponent<EyeController> ();

		// Pre-seeding the keys lets the callbacks assign by indexer and lets IsLoadingError scan a
		// fixed set.
		this.isMeshLoadingErrors.Add (GameUnit.CharaMeshType.Accessory,  false);
		this.isMeshLoadingErrors.Add (GameUnit.CharaMeshType.TopWear,    false);
		this.isMeshLoadingErrors.Add (GameUnit.CharaMeshType.BottomWear, false);
		this.isMeshLoadingErrors.Add (GameUnit.CharaMeshType.Shoes,      false);
	}

	/// <summary>
	/// LateUpdate runs after Unity's animation update, so the head scale set here and the eye
	/// direction are not overwritten by the Animator in the same frame.
	/// </summary>
	private void LateUpdate ()
	{
		// Applying here, rather than inside the load callbacks, batches all results that finished
		// in the same frame into one Apply.
		if (this.isApply)
		{
			Apply ();
			this.isApply = false;
		}

		if (this.headTarget != null)
		{
			// Re-set every frame from the face's HeadScaleRate, which Release resets to 1.
			this.headTarget.localScale = Vector3.one * this.FaceModel.HeadScaleRate;
		}
		// Eye handling runs only in a live scene with LiveSound present, and it is skipped while a
		// custom facial motion drives the face.
		if (this.IsLiveScene && LiveSound.Instance != null && !this.MyMotionController.IsFacialCustomMotion)
		{
			if (this.eyeController.IsTarget)
			{
				this.eyeController.FollowTarget ();	//3Dライブのみ目が追ってくるのでアニメを止める
			}
			else
			{
				this.MyMotionController.UpdateEyeAnime ();
				// When no eye action is playing, the gaze is centred (Vector2.zero) after the eye
				// animation update.
				if (!this.MyMotionController.IsActionEye) this.eyeController.SetDirection (Vector2.zero);
			}
		}
	}

	#endregion

	public void Init (int index, GameUnit.Name charaType, int danceId, CostumeData costume,
	                  System.Action endEvent = null, bool isDanceModel = false, bool isLiveScene = true)
	{
		Index = index;
		this.CharaType = charaType;
		this.danceCostume = costume;
		this.IsLiveScene = isLiveScene;

		// The enum value is used as a 1-based index into faceModels, so enum value 1 selects
		// faceModels[0]; a value of 0 would give index -1 and throw.
		FaceModel model = this.faceModels[(int)this.CharaType - 1];
		this.FaceModel = Instantiate<FaceModel> (model);
		this.FaceModel.transform.SetParent (transform);
		this.FaceModel.Init (this.HeadTarget, this.MeshObject.transform);
		this.AcceRoots = this.FaceModel.AcceRoots;
		this.tallRate = this.FaceModel.TallRate;
		this.LipTarget = this.FaceModel.LipTarget;
		Texture skinTex = this.FaceModel.SkinTex;	// セット時はApply()前なので退避

		// Scaling the root by tallRate also scales the costume and hair, so acceScale divides by
		// both factors, e.g. tallRate 1.05 and HeadScaleRate 1.1 give 1 / 1.155 ≈ 0.866.
		transform.localScale = Vector3.one * this.tallRate;
		this.acceScale = 1f / (this.tallRate * this.FaceModel.HeadScaleRate);
		TopWear.Init (skinTex);
		BottomWear.Init (skinTex);
		Shoes.Init (skinTex);

		// Starts the hair load (curHairId is -1 at this point) and the default costume loads;
		// their results arrive later through the callbacks, and Apply follows.
		UpdateHairModel ();
		ResetOutlineLength ();
		SetDefaultCostume ();

		// In settings mode the motions come from the stage-specific loader for danceId; otherwise
		// the index- and type-based set is loaded.
		if (LiveData.IsSettings)
		{
			AnimatorOverrideController controller = SingletonClass<CharacterMotionManager>.Instance.
				LoadStageCharacterMotions (index, danceId, CharaType, this.motionData);
			this.MyMotionController.SetOverrideController (index, controller);
		}
		else
		{
			SetOverrideController (index, CharaType);
		}

		// 終了イベントを登録
		if (endEvent != null)
		{
			// Fires endEvent once, on the first Update in which both pending counters are zero. It
			// also fires after loads that failed, because errors do not block IsLoadingFinished.
			this.UpdateAsObservable ()
				.Where (_ => IsLoadingFinished)
				.First ()
				.Subscribe (_ => endEvent ());
		}

		// Here HairModel is still null unless the hair callback completed synchronously, and
		// SetSpringEnabled dereferences HairModel.Data.
		SetSpringEnabled (this.isSpringEnabled);

		this.eyeController.Init (this.FaceModel);
		StartCoroutine (this.MyMotionController.IterateUpdateLid ());

		//ダンスモデルの場合差分時間をセット
		if (isDanceModel && LiveSound.Instance != null)
		{
			StartCoroutine (MyMotionController.UpdateMouthType (SingletonClass<CharacterMotionManager>.Instance.StageLipData));
			MyMotionController.CreateNewFacialSystem ();

			// Only characters after index 0 get a dance time offset.
			if (0 < this.Index)
			{
				this.MyMotionController.SetDanceDiffTime ();
			}

			// 記録されたモーション開始フレームを起点にダンス開始（Updateでなくともよいのだが、
			// 通常モードではカメラ用の音楽開始をトリガーにしているため）。
			this.UpdateAsObservable ()
				.Where (_ => LiveSound.Instance.CurLiveTime > LiveData.StartMotionTime)
				.Take (1)
				.Subscribe (_ =>
				{
					// The offset from SetDanceDiffTime is read when the live time first passes
					// StartMotionTime; Take(1) makes the dance start only once.
					float diffTime = this.MyMotionController.DanceDiffTime;
					this.MyMotionController.PlayBodyMotion (CharacterMotions.Body.MainDance, null, diffTime, true);
					this.MyMotionController.PlayNewFacialSystem ();
				});
		}
	}

	//ベースモーションをセットする
	public void SetBaseMotion ()
	{
		// An empty extra-motion array loads only the base set, which index 0 then uses before
		// forcing the "Stand0" state.
		AnimatorOverrideController controller = SingletonClass<CharacterMotionManager>.Instance.
			LoadBaseCharacterMotions (CharaType, this.motionData, new CharacterMotionManager.ExtraMotion[0]);
		this.MyMotionController.SetOverrideController (0, controller);
		this.MyMotionController.MyAnimator.Play ("Stand0");
	}

	//既存のモーションに加えて引数のモーションの追加ロード
	//ビューワモード用でペンライト、着ぐるみのみ想定
	public void SetViewerMotion (params CharacterMotionManager.ExtraMotion[] extraMotions)
	{
		AnimatorOverrideController controller = SingletonClass<CharacterMotionManager>.Instance.
			LoadBaseCharacterMotions (CharaType, this.motionData, extraMotions);
		this.MyMotionController.SetOverrideController (0, controller);
		// Snaps the gaze to the target at once; SetEyeTarget blinks first for Immediately.
		SetEyeTarget (true, EyeController.ChangeType.Immediately);
	}

	#region Transform

	public void SetDefaultTrans (Vector3 pos, Vector3 rot)
	{
		this.defaultPos = pos;
		this.defaultRot = rot;
		// The stored defaults are what ResetTrans later restores.
		ResetTrans ();
	}

	public void SetCustomTrans (Transform target)
	{
		transform.position = target.position;
	}

	public void SetCustomTrans (Vector3 pos, Vector3 rot)
	{
		transform.position = pos;
		transform.localEulerAngles = rot;
	}

	public void ResetTrans ()
	{
		transform.position = this.defaultPos;
		transform.localEulerAngles = this.defaultRot;
		// 片脚関連のターゲットの対処法
		mainTarget.localPosition = Vector3.zero;
	}

	#endregion

	/// <summary>
	/// Destroys hair and face and empties all three accessory dictionaries without calling Release
	/// on the accessories, then restores unit scale. Resetting curHairId means the next
	/// UpdateHairModel reloads hair.
	/// </summary>
	public void Release ()
	{
		if (this.HairModel != null)
		{
			this.HairModel.Remove ();
			this.HairModel = null;
		}
		if (this.FaceModel != null)
		{
			this.FaceModel.Remove ();
			this.FaceModel = null;
		}
		AccessoryDatas.Clear ();
		LoadedModelDatas.Clear ();
		LoadedAccessoryDatas.Clear ();
		curHairId = -1;
		transform.localScale = Vector3.one;
		headTarget.localScale = Vector3.one;
	}

	#region  ChangeCostume

	// DanceSceneでダンサー着せ替え
	public void SetCostume ()
	{
		if (this.danceCostume != null)
		{
			// Applies every entry of the dance costume in list order; ids of 0 or below are
			// skipped by the int overload.
			foreach (CostumeData.Costume cos in this.danceCostume.CostumeList)
			{
				SetCostume (cos.costumeId, cos.type);
			}
		}
	}

	public void SetCostume (GameUnit.CharaMeshType type)
	{
		if (this.danceCostume != null)
		{
			// Uses only the first list entry of the requested type.
			CostumeData.Costume cos = this.danceCostume.CostumeList.FirstOrDefault (l => l.type == type);
			if (cos != null)
			{
				SetCostume (cos.costumeId, cos.type);
			}
		}
	}

	public void SetCostume (int costumeId, GameUnit.CharaMeshType type)
	{
		// Non-positive ids mean "no change" for every slot type, including accessories.
		if (costumeId <= 0) return;
		if (type != GameUnit.CharaMeshType.Accessory)
		{
			SetCostume (string.Format (this.costumeFormat, costumeId), type);
		}
		else
		{
			SetAccessory (costumeId);
		}
	}

	public void SetCostume (string costumeName, GameUnit.CharaMeshType type)
	{
		switch (type)
		{
		case GameUnit.CharaMeshType.TopWear:
		case GameUnit.CharaMeshType.BottomWear:
		case GameUnit.CharaMeshType.Shoes:
			ModelData data = this.GetModelData (type);
			// object付け替え処理
			if (data != null && data.Name != costumeName)
			{
				this.loadingModelNum++;
				this.isMeshLoadingErrors [type] = false;
				ModelLoader.LoadModel (costumeName, type, this.OnFinishLoadedMesh);
			}
			break;
		// Both halves load under the same name, e.g. "Cos_0012" for TopWear and BottomWear, so
		// this raises the pending count by up to two.
		case GameUnit.CharaMeshType.TopsAndBottoms:
			SetCostume (costumeName, GameUnit.CharaMeshType.TopWear);
			SetCostume (costumeName, GameUnit.CharaMeshType.BottomWear);
			break;
		default:
			Debug.LogWarning (string.Format ("Failed SetCostume: {0}({1})", costumeName, type.ToString()));
			break;
		}
	}

	public void RemoveCostume (GameUnit.CharaMeshType type)
	{
		switch (type)
		{
		case GameUnit.CharaMeshType.TopWear:
		// GetModelData maps TopsAndBottoms to the top slot, so only TopWear is removed for it.
		case GameUnit.CharaMeshType.TopsAndBottoms:
		case GameUnit.CharaMeshType.BottomWear:
		case GameUnit.CharaMeshType.Shoes:
			ModelData data = this.GetModelData (type);
			if (data != null)
			{
				data.Remove ();
			}
			break;
		case GameUnit.CharaMeshType.Accessory:
			ReleaseAccessory ();
			break;
		default:
			Debug.LogWarning (string.Format ("Failed RemoveCostume: {0}", type.ToString()));
			break;
		}
	}

	public void SetDefaultCostume ()
	{
		string costumeName = string.Format (this.defaultCostumeFormat, this.CharaType.ToString ());
		SetCostume (costumeName, GameUnit.CharaMeshType.TopWear);
		SetCostume (costumeName, GameUnit.CharaMeshType.BottomWear);
		SetCostume (costumeName, GameUnit.CharaMeshType.Shoes);
		// Clearing accessories also re-runs UpdateHairModel, which may reload hair if an accessory
		// had raised the hair id.
		ReleaseAccessory ();
	}

	public void SetDefaultCostume (GameUnit.CharaMeshType type)
	{
		string costumeName = string.Format (this.defaultCostumeFormat, this.CharaType.ToString ());
		SetCostume (costumeName, type);
	}

	public void SetNaked ()
	{
		SetCostume (string.Format (this.costumeFormat, this.nakedCostumeId), GameUnit.CharaMeshType.TopWear);
		SetCostume (string.Format (this.costumeFormat, this.nakedCostumeId), GameUnit.CharaMeshType.BottomWear);
		SetCostume (string.Format (this.costumeFormat, this.nakedCostumeId), GameUnit.CharaMeshType.Shoes);
		ReleaseAccessory ();
		// Only hair and face switch to the unlit white material; the costume slots get whatever
		// mesh the naked costume name loads.
		HairModel.Data.ChangeMaterial (GameUnit.MaterialType.UnlitWhite, false);
		FaceModel.Data.ChangeMaterial (GameUnit.MaterialType.UnlitWhite, false);
	}

	#endregion

	#region ObjectCreate

	public void Apply ()
	{
		// When the matching table marks the staged bottoms and shoes as short, Apply swaps in the
		// shoes' shortMeshData variant where one exists.
		bool bottomShoesMatching = CheckBottomsShoesMatching ();
		foreach (KeyValuePair<GameUnit.CharaMeshType, CharaMeshData> model in this.LoadedModelDatas)
		{
			CharaMeshData data = model.Value;
			if (bottomShoesMatching && model.Key == GameUnit.CharaMeshType.Shoes && data.shortMeshData != null)
			{
				data = data.shortMeshData;
			}
			SetSkinnedMeshData (data);
		}

		// 取得したデータから生成。すでに生成されているものはすべて削除する[前半]。
		if (0 < this.LoadedAccessoryDatas.Count)
		{
			foreach (var acceData in this.AccessoryDatas.Values)
			{
				acceData.Release ();
			}
			this.AccessoryDatas.Clear ();
		}

		// 取得したデータから生成。すでに生成されているものはすべて削除する[後半]。
		foreach (KeyValuePair<string, AccessoryMeshData> data in this.LoadedAccessoryDatas)
		{
			AccessoryMeshData acceData = Instantiate (data.Value);
			acceData.Init (this.AcceRoots, this.acceScale);
			// Add throws on a duplicate key, but AccessoryDatas was cleared just above whenever
			// this loop has entries.
			this.AccessoryDatas.Add (data.Key, acceData);
		}
		this.LoadedAccessoryDatas.Clear ();

		// Runs after the accessories are rebuilt because GetHairId reads AccessoryDatas.
		UpdateHairModel ();
		UpdateShadow ();
		if (this.isShow) Show ();
		else Hide ();
		// Re-sends the stored visibility and spring state so the newly assigned meshes follow the
		// current settings.
		SetSpringEnabled (this.isSpringEnabled);
	}

	private bool CheckBottomsShoesMatching ()
	{
		bool isShort = false;
		// Both parts must be staged; otherwise the check defaults to not short.
		if (LoadedModelDatas.ContainsKey (GameUnit.CharaMeshType.BottomWear) &&
			LoadedModelDatas.ContainsKey (GameUnit.CharaMeshType.Shoes))
		{
			// ブーツとズボンがマッチングしているかチェック
			MatchingCostumes data = SingletonClass<GameData>.Instance.DefaultAsset.GetData<MatchingCostumes> ();
			isShort = data.IsShort (LoadedModelDatas [GameUnit.CharaMeshType.BottomWear],
			                        LoadedModelDatas [GameUnit.CharaMeshType.Shoes]);
		}
		return isShort;
	}

	private void SetSkinnedMeshData (CharaMeshData meshData)
	{
		if (meshData == null)
		{
			Debug.LogWarning (string.Format ("MeshData is missing: {0}", name));
			return;
		}
		ModelData data = GetModelData (meshData);	// null以外は呼び出せないのでチェック

		// object付け替え処理
		if (data != null && data.Name != meshData.meshName)
		{
			data.SetData (meshData);
			// 布を揺らす骨
			data.SetExtraBone (meshData.extraBoneDatas, MainTarget, SpringColliders);
		}
	}

	//アクセサリつけかえ
	public void SetAccessory (int acceId)
	{
		SetAccessory (new int[] { acceId });
	}

	public void SetAccessory (int[] acceIds)
	{
		// The whole request is dropped, not queued, while an earlier accessory load is still
		// pending.
		if (0 < this.loadingAccessoryNum) return;
		ReleaseAccessory ();

		foreach (int acceId in acceIds)
		{
			LoadAccessoryModel (acceId);
		}
	}

	public void AddAccessory (string acceName)
	{
		// Loads without releasing current accessories, but Apply will still replace the whole
		// current set with the staged one.
		LoadAccessoryModel (acceName);
	}

	public void RemoveAccessory (string acceName)
	{
		if (this.AccessoryDatas.ContainsKey (acceName))
		{
			this.AccessoryDatas [acceName].Release ();
			this.AccessoryDatas.Remove (acceName);
		}
		// Called even when the name is absent, so the hair may reload whenever the max HairId
		// changes.
		UpdateHairModel ();
	}

	public void ReleaseAccessory ()
	{
		foreach (AccessoryMeshData acceData in this.AccessoryDatas.Values)
		{
			acceData.Release ();
		}
		this.AccessoryDatas.Clear ();
		UpdateHairModel ();
	}

	#endregion

	public void UpdateHairModel ()
	{
		// 髪交換でアニメーションのオーバーライドが無駄で残るため、実際はapply以降にする
		if (this.curHairId == GetHairId)
		{
			// 既に髪が生成されている場合は再計算のみ
			this.MyMotionController.Rebind (true);
			return;
		}

		this.curHairId = GetHairId;
		if (this.HairModel != null)
		{
			this.HairModel.Remove ();
			this.HairModel = null;
		}
		this.loadingModelNum++;
		ModelLoader.LoadHairModel (this.CharaType, this.curHairId, OnFinishLoadedHairModel);
	}

	private void LoadAccessoryModel (int acceId)
	{
		// Id 0 means no accessory and starts no load.
		if (acceId == 0) return;
		LoadAccessoryModel (string.Format (this.accessoryFormat, acceId));
	}

	public void LoadAccessoryModel (string acceName)
	{	
		// The counter rises before the load call, so a loader that answers synchronously still
		// finds a matching count to decrement.
		++this.loadingAccessoryNum;
		this.isMeshLoadingErrors [GameUnit.CharaMeshType.Accessory] = false;
		ModelLoader.LoadAccessoryModel (acceName, this.OnFinishLoadedAccessoryModel);
	}

	private ModelData GetModelData (CharaMeshData meshData)
	{
		// The meshData parameter must not be null, because its type is read here.
		return GetModelData (meshData.type);
	}

	private ModelData GetModelData (GameUnit.CharaMeshType type)
	{
		ModelData data = null;
		switch (type)
		{
		case GameUnit.CharaMeshType.TopWear:
		case GameUnit.CharaMeshType.TopsAndBottoms:
			data = TopWear;
			break;
		case GameUnit.CharaMeshType.BottomWear:
			data = BottomWear;
			break;
		case GameUnit.CharaMeshType.Shoes:
			data = Shoes;
			break;
		}
		return data;
	}

	// 一旦キャラの小物はモデル毎にロードしてあとでまとめて取得＆生成している
	void OnFinishLoadedMesh (GameUnit.CharaMeshType type, CharaMeshData meshData)
	{
		// Clamped at 0, so a surplus callback cannot drive the counter negative and lock
		// IsLoadingFinished.
		this.loadingModelNum = Mathf.Max (0, this.loadingModelNum - 1);
		// 着せ替え抜けると重くなるので念の為ロード終わったら即着替えてもらう。
		if (meshData != null)
		{
			this.LoadedModelDatas [type] = meshData;
			if (IsLoadingFinished && !IsLoadingError)
			{
				// LoadedModelDatasにあるものがロード終了したものとなっているのでアプデしてもらう。
				this.isApply = true;
			}
		}
		else
		{
			this.isMeshLoadingErrors [type] = true;
		}
	}

	/// <summary>
	/// Hair does not go through staging: it is instantiated and bound at once, and this callback
	/// never sets isApply.
	/// </summary>
	void OnFinishLoadedHairModel (HairModel loadedModel)
	{
		// 髪の毛は一つだけなので生成処理をはしらせるだけ
		HairModel = Instantiate (loadedModel);
		// Its spring bones are given the character's colliders.
		HairModel.Init (HeadTarget, MeshObject.transform, SpringColliders);
		this.loadingModelNum = Mathf.Max (0, this.loadingModelNum - 1);
		// Rebinding makes the Animator pick up the new hair bones.
		this.MyMotionController.Rebind (true);
	}

	// ロード毎にコールバック関数に入ってくる
	void OnFinishLoadedAccessoryModel (string acceName, AccessoryMeshData loadedModel)
	{
		// 生成はキャラ毎のapplyにまとめているためキャラの小物ロードさえ終わってればロード終了。
		if (loadedModel != null)
		{
			// A name that is already staged is overwritten, so a second load of the same accessory
			// creates only one copy in Apply.
			this.LoadedAccessoryDatas [acceName] = loadedModel;
		}
		else
		{
			this.isMeshLoadingErrors [GameUnit.CharaMeshType.Accessory] = true;
		}
		this.loadingAccessoryNum = Mathf.Max (0, this.loadingAccessoryNum - 1);
		// Apply runs only when costume loads are also done; hair completing last without another
		// callback leaves isApply unset until a later load ends.
		if (IsLoadingFinished && !IsLoadingError)
		{
			// LoadedAccessoryDatasにあるものがロード終了したものとなっているのでアプデしてもらう。
			this.isApply = true;
		}
	}

	#region ChangeMaterial

	public void ResetMaterial (GameUnit.CharaMeshType type)
	{
		switch (type)
		{
		// Head covers both hair and face.
		case GameUnit.CharaMeshType.Head:
			HairModel.Data.ResetMaterial ();
			FaceModel.Data.ResetMaterial ();
			break;
		case GameUnit.CharaMeshType.TopWear:
		case GameUnit.CharaMeshType.TopsAndBottoms:
			TopWear.ResetMaterial ();
			break;
		case GameUnit.CharaMeshType.BottomWear:
			BottomWear.ResetMaterial ();
			break;
		case GameUnit.CharaMeshType.Shoes:
			Shoes.ResetMaterial ();
			break;
		}
	}

	public void ResetMaterials ()
	{
		HairModel.Data.ResetMaterial ();
		FaceModel.Data.ResetMaterial ();
		TopWear.ResetMaterial ();
		BottomWear.ResetMaterial ();
		Shoes.ResetMaterial ();
	}

	#endregion

	public void SetSpringEnabled (bool isEnabled)
	{
		HairModel.Data.SetSpringEnabled (isEnabled);
		FaceModel.Data.SetSpringEnabled (isEnabled);
		TopWear.SetSpringEnabled (isEnabled);
		BottomWear.SetSpringEnabled (isEnabled);
		Shoes.SetSpringEnabled (isEnabled);
		// Stored so Apply can re-apply it after new meshes are assigned; requires HairModel and
		// FaceModel to exist.
		this.isSpringEnabled = isEnabled;
	}

	public void UpdateShadow (Transform lightTrans = null)
	{
		if (this.shadow == null) return;
		// Without an explicit light, the live scene's main light is used when a
		// LiveLightingManager exists; otherwise the light setting is left unchanged.
		if (lightTrans == null && LiveLightingManager.Instance != null)
		{
			lightTrans = LiveLightingManager.Instance.MainLight.transform;
		}
		if (lightTrans != null)
		{
			//影の方向、投影の位置、遮蔽の設定
			this.shadow.SetLight (lightTrans);
		}
		// The shadow matrix is rebuilt even when no light was found.
		this.shadow.UpdateMatrix (true);
	}

	public void SetOutlineLength (float width)
	{
		TopWear.SetOutlineLength (width);
		BottomWear.SetOutlineLength (width);
		Shoes.SetOutlineLength (width);
	}

	public void ResetOutlineLength ()
	{
		// Default width is 0.002; face and hair are not included.
		TopWear.SetOutlineLength (this.defaultOutlineLength);
		BottomWear.SetOutlineLength (this.defaultOutlineLength);
		Shoes.SetOutlineLength (this.defaultOutlineLength);
	}
	
	public void UpdateLocalBounds ()
	{
		// カメラが一番近くににいくととてつもなくフリーズするケースがあるので、Boundを拡大して対処(ToT)
		Vector3 localBoundSize = Vector3.one * 1000f;
		FaceModel.Data.SkinnedMesh.localBounds = new Bounds (Vector3.zero, localBoundSize);
		HairModel.Data.SkinnedMesh.localBounds = new Bounds (Vector3.zero, localBoundSize);
		TopWear.SkinnedMesh.localBounds = new Bounds (Vector3.zero, localBoundSize);
		BottomWear.SkinnedMesh.localBounds = new Bounds (Vector3.zero, localBoundSize);
		Shoes.SkinnedMesh.localBounds = new Bounds (Vector3.zero, localBoundSize);
	}

	//キャラを止める
	public void Pause ()
	{
		// Only Animator speed changes; coroutines and the eye and lid updates keep running.
		this.MyMotionController.MyAnimator.speed = 0f;
	}

	//キャラのスピードを変える
	public void ChangeSpeed (float speed)
	{
		this.MyMotionController.MyAnimator.speed = speed;
	}

	//キャラを進める
	public void ResumeSpeed ()
	{
		this.MyMotionController.MyAnimator.speed = 1f;
	}

	public void Show ()
	{
		// Showing does not re-show the microphone; ShowMike has to be called separately.
		this.MeshObject.SetActive (true);
		foreach (var acceData in this.AccessoryDatas.Values)
		{
			acceData.Show ();
		}
		this.isShow = true;
	}

	public void Hide ()
	{
		this.MeshObject.SetActive (false);
		foreach (var acceData in this.AccessoryDatas.Values)
		{
			acceData.Hide ();
		}
		// Hide also hides the microphone, and the stored flag makes Apply keep the character
		// hidden after a later costume swap.
		HideMike ();
		this.isShow = false;
	}

	private void SetOverrideController (int index, GameUnit.Name charaType)
	{
		AnimatorOverrideController controller = SingletonClass<CharacterMotionManager>.Instance.
			LoadCharacterMotions (index, charaType, this.motionData);
		this.MyMotionController.SetOverrideController (index, controller);
	}

	//CharacterMotionController経由から呼ばれる
	public void PlayLidShot (CharacterMotions.LidShotType lidShotType)
	{
		//まばたき系表情から呼ばれる
		MyMotionController.BlinkLid (lidShotType);
	}

	public void SetEyeTarget (bool isTarget, EyeController.ChangeType changeType = EyeController.ChangeType.Normal)
	{
		// A blink covers the sudden eye jump for Immediately and Sync changes.
		if (changeType == EyeController.ChangeType.Immediately || changeType == EyeController.ChangeType.Sync)
		{
			this.MyMotionController.BlinkLid (CharacterMotions.LidShotType.Blink);
		}
		this.eyeController.SetTarget (isTarget, changeType);
	}

	public void CreateMike (FollowObject mike)
	{
		// Only the first prefab is ever instantiated; later calls are ignored while one exists.
		// The copy follows the left hand and starts hidden.
		if (this.mike == null)
		{
			this.mike = Instantiate (mike);
			this.mike.target = LeftHandTarget;
			this.mike.transform.SetParent (transform);
			HideMike ();
		}
	}

	public void ShowMike ()
	{
		if (mike != null) mike.gameObject.SetActive (true);
	}

	public void HideMike ()
	{
		if (mike != null) mike.gameObject.SetActive (false);
	}

	public void ChangeMikeTarget (Transform target)
	{
		if (mike != null) mike.target = target;
	}

	#region KeepCheckBoxSetting

	public void SetShadowAvailable (bool isAvailable)
	{
		// Nothing changes when the object has no PlaneShadow; only bottoms and shoes take part,
		// alongside the plane shadow.
		if (shadow != null)
		{
			BottomWear.SetShadowAvailable (isAvailable);
			Shoes.SetShadowAvailable (isAvailable);
			shadow.SetAvailable (isAvailable);
		}
	}

	public void SetShaderQuality (bool isHighQuality)
	{
		// Needs FaceModel and HairModel to exist, so call it after Init and the hair load.
		FaceModel.Data.IsHighQuality = isHighQuality;
		HairModel.Data.IsHighQuality = isHighQuality;
		TopWear.IsHighQuality = isHighQuality;
		BottomWear.IsHighQuality = isHighQuality;
		Shoes.IsHighQuality = isHighQuality;
	}

	#endregion
}
