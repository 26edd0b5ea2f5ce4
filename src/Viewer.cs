/*
 * Runs a character viewer scene. It waits for the user info and live data, builds the featured
 * unit (LiveUnit.OshimenUnit), then fills the stage, character, costume, accessory, animation,
 * facial and mouth dropdowns from ViewerSettings lists and enums, and wires them up through UniRx
 * subscriptions. The current top, bottom and shoes names and the equipped accessory list are
 * shared state: every character change reapplies them through UpdateCostume and UpdateAccessory.
 * The camera is driven either by the ViewerCamera sliders or by a camera Animator clip, and
 * StopCameraAnime hands control back and reapplies the slider values. When the search text
 * changes, the costume and accessory dropdowns are rebuilt and their previous subscription is
 * disposed.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using UniRx;

/// <summary>
/// ビューワーのロジック.<br />
/// Viewer logic.
/// </summary>
public class Viewer : MonoBehaviour
{
	#region Unity設定値
	/// <summary>
	/// ユニット用AnimatorController.
	/// </summary>
	[SerializeField]
	RuntimeAnimatorController animatorUnitController;

	/// <summary>
	/// カメラ用AnimatorController.
	/// </summary>
	[SerializeField]
	RuntimeAnimatorController animatorCameraController;

	/// <summary>
	/// カメラアニメーター.
	/// </summary>
	[SerializeField]
	Animator cameraAnime;
	
	/// <summary>
	/// メインカメラ.
	/// </summary>
	[SerializeField]
	ViewerCamera mainCamera;

	/// <summary>
	/// エイムターゲット.
	/// </summary>
	[SerializeField]
	Transform aimTarget;

	/// <summary>
	/// 着せ替え対象のトグル.
	/// </summary>
	[SerializeField]
	Toggle[] changeClothFlag;

	/// <summary>
	/// ビューワー設定.
	/// </summary>
	[SerializeField]
	ViewerSettings settings;
	
	/// <summary>
	/// 衣装の変更用ドロップダウン.
	/// </summary>
	[SerializeField]
	Dropdown costumeDropdown;
	
	/// <summary>
	/// アクセの変更用ドロップダウン.
	/// </summary>
	[SerializeField]
	Dropdown acceDropdown;
	
	/// <summary>
	/// アニメーション変更用ドロップダウン.
	/// </summary>
	[SerializeField]
	Dropdown animeDropdown;
	
	/// <summary>
	/// キャラクター変更用ドロップダウン.
	/// </summary>
	[SerializeField]
	Dropdown charaDropdown;

	/// <summary>
	/// 背景変更用ドロップダウン.
	/// </summary>
	[SerializeField]
	Dropdown bgDropdown;
	
	/// <summary>
	/// 表情変更用ドロップダウン.
	/// </summary>
	[SerializeField]
	Dropdown facialDropdown;

	/// <summary>
	/// 口形状変更用ドロップダウン.
	/// </summary>
	[SerializeField]
	Dropdown mouthDropdown;
	
	/// <summary>
	/// ユニットアニメーションスライダー.
	/// </summary>
	[SerializeField]
	Slider unitAnimeSlider;

	/// <summary>
	/// ライトの回転スライダー.
	/// </summary>
	[SerializeField]
	Slider lightRotSlider;
	
	/// <summary>
	/// カメラの回転スライダー.
	/// </summary>
	[SerializeField]
	Slider cameraRotSlider;

	/// <summary>
	/// カメラのZ位置スライダー.
	/// </summary>
	[SerializeField]
	Slider cameraDistSlider;

	/// <summary>
	/// カメラのY位置スライダー.
	/// </summary>
	[SerializeField]
	Slider cameraHeightSlider;
	
	/// <summary>
	/// カメラの注視位置スライダー.
	/// </summary>
	[SerializeField]
	Slider cameraAimSlider;
	
	/// <summary>
	/// 口の開き具合スライダー.
	/// </summary>
	[SerializeField]
	Slider mouthSlider;
	
	/// <summary>
	/// 視線追従トグル.
	/// </summary>
	[SerializeField]
	Toggle followEyeToggle;

	/// <summary>
	/// 衣装検索.
	/// </summary>
	[SerializeField]
	InputField cosInputField;
	
	/// <summary>
	/// アクセ検索.
	/// </summary>
	[SerializeField]
	InputField acceInputField;

	#endregion

	#region 内部変数
	/// <summary>
	/// アクセ検索.
	/// </summary>
	string acceFind = string.Empty;

	/// <summary>
	/// 衣装検索.
	/// </summary>
	string cosFind = string.Empty;
	
	/// <summary>
	/// 装備しているアクセサリのリスト.
	/// </summary>
	List<string> equipAcceNames = new List<string>();

	/// <summary>
	/// 上半身の着替え名前.
	/// </summary>
	string curTopWearName = string.Empty;

	/// <summary>
	/// 下半身の着替え名前.
	/// </summary>
	string curBottomWearName = string.Empty;

	/// <summary>
	/// 靴の着替え名前.
	/// </summary>
	string curShoesName = string.Empty;

	/// <summary>
	/// メッシュ名の正規表現.
	/// </summary>
	string regexFormat = @"^(\d+)(.+)$";

	/// <summary>
	/// 衣装ドロップダウンのオブザーバー.
	/// </summary>
	IDisposable cosDispose;

	/// <summary>
	/// アクセドロップダウンのオブザーバー.
	/// </summary>
	IDisposable acceDispose;

	
	#endregion

	/// <summary>
	/// Coroutine: once the user's data is there, loads the live data the units are built from (as the
	/// special-effect viewer does), then initializes.
	/// </summary>
	IEnumerator Start()
	{
		// Fixed debug play data is set first, with constant arguments, before any loading below.
		LivePlayData.SetDebug(1, 1, Live.LevelType.Easy, 0, string.Empty);

		// Polls once per frame with no timeout, so the viewer stays here until the user info flag
		// turns true.
		while (!LoginController.IsGetUserInfo)
		{
			yield return null;
		}

		// The callback's success flag is ignored, so Initialize starts whether or not loading
		// succeeded; StartCoroutine is needed because the callback itself is a plain delegate.
		LiveData.LoadLiveData(isSucceeded => this.StartCoroutine(this.Initialize()));
	}

	/// <summary>
	/// コルーチン：ビューワーの初期化.<br />
	/// Coroutine: Initialize.
	/// </summary>
	IEnumerator Initialize()
	{		
		// Unit creation starts loading here, and the loop below waits on
		// LiveUnit.IsLoadingFinished before OshimenUnit is touched.
		SingletonMonoBehaviour<LiveUnit>.Instance.CreateUnit();

		SingletonMonoBehaviour<Monitor>.Instance.Initialize( 6 );

		while( LiveUnit.IsLoadingFinished == false )
		{
			yield return null;
		}

		LiveUnit.OshimenUnit.SetViewerMotion();

		// The defaults must be stored before ChangeUnit, because ChangeUnit applies whatever these
		// fields and equipAcceNames hold.
		this.curTopWearName = settings.defaultTopsName;
		this.curBottomWearName = settings.defaultBottomsName;
		this.curShoesName = settings.defaultShoesName;

		foreach (var acceName in settings.defaultAcceNames) {
			this.equipAcceNames.Add(acceName);
		}

		// ChangeUnit releases and re-inits the unit for the default character, then applies the
		// costume and accessories just seeded.
		this.ChangeUnit(settings.defaultCharaName);

		LiveUnit.OshimenUnit.UpdateHairModel();
		LiveUnit.OshimenUnit.UpdateShadow( null );
		var bgDatas = new List<Dropdown.OptionData>();

		foreach (var stageName in settings.stageNames) {
			bgDatas.Add(new Dropdown.OptionData(stageName));
		}

		// The handler indexes stageNames directly by the option index, so the mapping holds only
		// while the dropdown's options are exactly these names.
		this.bgDropdown.AddOptions(bgDatas);
		// AddTo ties the subscription's lifetime to this GameObject, so it is disposed when the
		// viewer is destroyed.
		this.bgDropdown.onValueChanged.AsObservable().Subscribe(idx =>
		                                                        {
			this.StartCoroutine(this.OnLoadStage(settings.stageNames[idx]));
		}).AddTo(this.gameObject);

		var charaDatas = new List<Dropdown.OptionData>();
		
		// Enum.GetValues returns the values in order of their numeric value, and the same array is
		// captured by the handler, so option i maps to unitNames[i].
		var unitNames = (GameUnit.Name[])Enum.GetValues( typeof( GameUnit.Name ) );
		
		foreach( GameUnit.Name unitName in unitNames )
		{
			charaDatas.Add( new Dropdown.OptionData( unitName.ToString() ) );
		}

		this.charaDropdown.AddOptions(charaDatas);
		this.charaDropdown.onValueChanged.AsObservable().Subscribe(idx =>
		{
			this.ChangeUnit(unitNames[idx]);
		}).AddTo(this.gameObject);
		
		this.InitCostume();
		this.InitAccessory();			
		
		// The search fields are optional; each change of text stores the filter and rebuilds the
		// matching dropdown from scratch.
		if (acceInputField != null)
		{
			acceInputField.onValueChanged.AsObservable().Subscribe(_input =>
			                                                       {
				this.acceFind = _input;
				this.InitAccessory();
			}).AddTo(this.gameObject);
		}
		
		if (cosInputField != null)
		{
			cosInputField.onValueChanged.AsObservable().Subscribe(_input =>
			                                                      {
				this.cosFind = _input;
				this.InitCostume();
			}).AddTo(this.gameObject);
		}

		var animeDatas = new List<Dropdown.OptionData>();
		
		foreach (var animeName in settings.unitAnimeNames) {
			animeDatas.Add(new Dropdown.OptionData(animeName));
		}
		
		this.animeDropdown.AddOptions(animeDatas);
		this.animeDropdown.onValueChanged.AsObservable().Subscribe(idx =>
		{
			// setCameraSettings must be parallel to unitAnimeNames: choosing option 2 plays
			// unitAnimeNames[2] with camera setCameraSettings[2].
			this.OnPlayUnitAnime(settings.unitAnimeNames[idx], settings.setCameraSettings[idx]);
		}).AddTo(this.gameObject);

		var facialDatas = new List<Dropdown.OptionData>();
		
		var facialTypes = Enum.GetValues (typeof (CharacterMotions.NewFacialType));

		foreach (CharacterMotions.NewFacialType facialType in facialTypes) {
			facialDatas.Add(new Dropdown.OptionData(facialType.ToString()));
		}
		
		this.facialDropdown.AddOptions(facialDatas);
		this.facialDropdown.onValueChanged.AsObservable().Subscribe(idx =>
		{
			// The option index is cast straight to the enum value, so option i selects the
			// NewFacialType whose value is i.
			this.OnChangeFacial((CharacterMotions.NewFacialType)idx);
		}).AddTo(this.gameObject);

		var mouthDatas = new List<Dropdown.OptionData>();
		
		var mouthTypes = Enum.GetValues (typeof (CharacterMotions.MouthType));

		foreach (CharacterMotions.MouthType mouthType in mouthTypes) {
			// None gets no option, so this dropdown has one entry fewer than MouthType has values.
			if (mouthType != CharacterMotions.MouthType.None) {
				mouthDatas.Add(new Dropdown.OptionData(mouthType.ToString()));
			}
		}
		
		this.mouthDropdown.AddOptions(mouthDatas);
		this.mouthDropdown.onValueChanged.AsObservable().Subscribe(idx =>
		{
			// As with facials, the option index is cast directly to MouthType.
			this.OnChangeMouth((CharacterMotions.MouthType)idx);
		}).AddTo(this.gameObject);

		// Sliders take their defaults from settings before the 0.2 second fade from black reveals
		// the scene.
		this.OnResetCameraSettings();
		
		SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn( 0.2f, Color.black );
	}
	
	/// <summary>
	/// Strips a leading run of digits for display: with the pattern ^(\d+)(.+)$, "01Ribbon" becomes
	/// "Ribbon"; an all-digit name such as "123" becomes "3", since .+ needs at least one
	/// character.
	/// </summary>
	string ConvertMeshName(string meshName)
	{
		var r = new Regex(regexFormat);
		
		var match = r.Match(meshName);

		if (match.Groups.Count == 3)
		{
			meshName = match.Groups[2].ToString();
		}
		
		return meshName;
	}

	/// <summary>
	/// ステージを読み込む.
	/// </summary>
	/// <returns>The load stage.</returns>
	/// <param name="stageName">Stage name.</param>
	public IEnumerator OnLoadStage(string stageName)
	{
		// Any stage already loaded is found by its object name and destroyed immediately, so that
		// the next stage scene does not load next to it.
		var liveStage = GameObject.Find("LiveStage");

		if (liveStage != null)
		{
			DestroyImmediate(liveStage);
		}

		// "Gray" loads no scene, so picking it leaves no stage at all once the old one is removed.
		var isGrayStage = stageName == "Gray";

		if (!isGrayStage)
		{
			var async = SceneManager.LoadSceneAsync(stageName, LoadSceneMode.Additive);
			yield return async;
		}

		// Shadows are refreshed after the stage changes, and also for the Gray case.
		LiveUnit.OshimenUnit.UpdateShadow(null);
	}


	/// <summary>
	/// ユニットを変更.
	/// </summary>
	/// <param name="charaType">Chara type.</param>
	void ChangeUnit(GameUnit.Name charaType)
	{
		// The chosen character is written to the user data before the unit is released and rebuilt
		// with it.
		SingletonClass<GameData>.Instance.UserData.OshimenType = charaType;
		LiveUnit.OshimenUnit.Release ();
		LiveUnit.OshimenUnit.Init (
			0,
			charaType,
			1,
			LiveUnit.FavoriteCostume,
			null,
			false);
		// Reapplying the stored wear and accessory state makes the user's choices survive a
		// character change.
		this.UpdateCostume();
		this.UpdateAccessory();	
		LiveUnit.OshimenUnit.SetViewerMotion();
	}

	void UpdateCostume()
	{
		// Each slot is set from its own field; ChangeCostume changes only the fields whose toggles
		// are on.
		LiveUnit.OshimenUnit.SetCostume(this.curTopWearName, GameUnit.CharaMeshType.TopWear);
		LiveUnit.OshimenUnit.SetCostume(this.curBottomWearName, GameUnit.CharaMeshType.BottomWear);
		LiveUnit.OshimenUnit.SetCostume(this.curShoesName, GameUnit.CharaMeshType.Shoes);
	}

	void UpdateAccessory()
	{
		// All accessories are removed and then re-added from equipAcceNames; "CLEAR" entries are
		// skipped.
		LiveUnit.OshimenUnit.ReleaseAccessory();
		
		foreach( var acceName in this.equipAcceNames )
		{
			if (acceName != "CLEAR")
			{
				LiveUnit.OshimenUnit.AddAccessory(acceName);
			}
		}
	}
	
	/// <summary>
	/// 着替える.
	/// </summary>
	/// <param name="clothName">Cloth name.</param>
	public void ChangeCostume(string clothName)
	{
		// Needs at least three toggles: 0 top, 1 bottom, 2 shoes. With all three off, clothName is
		// dropped, but the current outfit is still reapplied.
		if (this.changeClothFlag[0].isOn)
		{
			this.curTopWearName = clothName;
		}
		
		if (this.changeClothFlag[1].isOn)
		{
			this.curBottomWearName = clothName;
		}
		
		if (this.changeClothFlag[2].isOn)
		{
			this.curShoesName = clothName;
		}
		
		this.UpdateCostume();
	}

	/// <summary>
	/// アクセを装備する.
	/// </summary>
	/// <param name="acceName">Acce name.</param>
	public void ChangeAccessory(string acceName)
	{
		// Acts as a toggle: choosing an equipped accessory removes it, and any other choice adds
		// it, so the list holds no duplicates through this path. "CLEAR" empties the whole list.
		if( acceName != "CLEAR" )
		{	
			var acce = this.equipAcceNames.FirstOrDefault( n => n == acceName);

			if (acce != null)
			{
				this.equipAcceNames.Remove(acceName);
			}
			else
			{
				this.equipAcceNames.Add(acceName);
			}
		}
		else
		{
			this.equipAcceNames.Clear();
		}
		
		this.UpdateAccessory();
	}

	/// <summary>
	/// ユニットのアニメーション再生.<br />
	/// Plays animation of unit.
	/// </summary>
	/// <param name="animeName">Animation name.</param>
	public void OnPlayUnitAnime(string animeName, string cameraName)
	{	
		// The clip is loaded from Resources at CharaMotion/<name> and put into the "ViewerBase"
		// slot; the "ViewerPlay" state then restarts at time 0 on layer 0.
		var extraMotion = new CharacterMotionManager.ExtraMotion("ViewerBase", Resources.Load<AnimationClip>(string.Format("CharaMotion/{0}", animeName)));
		LiveUnit.OshimenUnit.SetViewerMotion(new CharacterMotionManager.ExtraMotion[] { extraMotion });
		LiveUnit.OshimenUnit.MyMotionController.MyAnimator.Play ("ViewerPlay", 0, 0f);
		this.unitAnimeSlider.gameObject.SetActive(true);
		
		// The slider tracks the state's normalizedTime, and First() ends the subscription once the
		// time passes 1, which hides the slider after one pass of the clip.
		var observer = LiveUnit.OshimenUnit.MyMotionController.MyAnimator.GetBehaviour<ObservableStateMachineTrigger>();
		observer
			.OnStateUpdateAsObservable()
			.Do(info =>
			{
				this.unitAnimeSlider.value = info.StateInfo.normalizedTime;
			})
			.Where(info => info.StateInfo.normalizedTime > 1)
			.First()
			.Subscribe( _ =>
			{
				this.unitAnimeSlider.gameObject.SetActive(false);
			});

		// An empty camera name or "None" hands the camera back to the sliders instead of playing a
		// camera clip.
		if (!string.IsNullOrEmpty(cameraName) && cameraName != "None")
		{
			this.OnPlayCameraAnime(cameraName);
		}
		else
		{
			this.StopCameraAnime();
		}
	}
	
	/// <summary>
	/// カメラのアニメーション再生.<br />
	/// Plays animation of camera.
	/// </summary>
	/// <param name="animeName">Animation name.</param>
	public void OnPlayCameraAnime(string animeName)
	{
		// ViewerCamera is turned off and LiveCameraSettings turned on while the Animator drives
		// the camera; StopCameraAnime reverses both.
		this.mainCamera.enabled = false;
		this.mainCamera.gameObject.GetComponent<LiveCameraSettings>().enabled = true;
		
		// Each call builds a new override controller that maps "ViewerBase" to the clip loaded
		// from CameraMotion/<name>.
		var overrideController = new AnimatorOverrideController ();
		overrideController.runtimeAnimatorController = this.animatorCameraController;
		overrideController[ "ViewerBase" ] = Resources.Load<AnimationClip>(string.Format("CameraMotion/{0}", animeName)) as AnimationClip;
		this.cameraAnime.runtimeAnimatorController = overrideController;
		this.cameraAnime.enabled = true;
		this.cameraAnime.Play ("Play", 0, 0f);

		// Once the "Play" state's normalizedTime passes 1, the camera animation stops and slider
		// control resumes.
		var observer = this.cameraAnime.GetBehaviour<ObservableStateMachineTrigger>();
		
		observer
			.OnStateUpdateAsObservable()
				.Where(info => info.StateInfo.normalizedTime > 1)
				.First()
				.Subscribe( _ =>
				{
					this.StopCameraAnime();
				});
	}
	
	/// <summary>
	/// 表情を変更.
	/// </summary>
	/// <param name="facialType">Facial type.</param>
	void OnChangeFacial(CharacterMotions.NewFacialType facialType)
	{
		LiveUnit.OshimenUnit.MyMotionController.PlayFacialMotion(facialType);
	}

	void OnChangeMouth(CharacterMotions.MouthType mouthType)
	{
		LiveUnit.OshimenUnit.MyMotionController.SetMouthType(mouthType, 0f);
	}

	/// <summary>
	/// カメラのアニメーション再生を停止する.<br />
	/// Stops the camera animation.
	/// </summary>
	void StopCameraAnime()
	{
		// The slider values are reapplied after re-enabling ViewerCamera, so the view returns to
		// the user's settings rather than where the clip left it.
		this.mainCamera.gameObject.GetComponent<LiveCameraSettings>().enabled = false;
		this.cameraAnime.enabled = false;
		
		this.mainCamera.enabled = true;
		
		LiveLightingManager.Instance.SetCustomRotation (Vector3.up * this.lightRotSlider.value);
		mainCamera.rotY = this.cameraRotSlider.value;
		mainCamera.dist = this.cameraDistSlider.value;
		mainCamera.height = this.cameraHeightSlider.value;
		this.aimTarget.position = Vector3.up * this.cameraAimSlider.value;
	}
	
	/// <summary>
	/// カメラの初期設定にリセット.
	/// </summary>
	public void OnResetCameraSettings()
	{		
		// Only the slider values are written here; the camera and light pick them up through the
		// slider handlers or StopCameraAnime.
		this.lightRotSlider.value = this.settings.defaultLightRotate;
		this.cameraRotSlider.value = this.settings.defaultCameraRotate;
		this.cameraDistSlider.value = this.settings.defaultCameraDistance;
		this.cameraHeightSlider.value = this.settings.defaultCameraHeight;
		this.cameraAimSlider.value = this.settings.defaultCameraAimHeight;
	}
	
	/// <summary>
	/// 衣装変更用ドロップダウンの初期化.
	/// </summary>
	void InitCostume() {
		// This runs only on a rebuild. The value is reset while the old subscription is still
		// live, so if the value was not already 0, the old handler runs once for option 0.
		if (this.cosDispose != null)
		{
			this.costumeDropdown.value = 0;
			this.costumeDropdown.ClearOptions();
			this.cosDispose.Dispose();
			this.cosDispose = null;
		}

		var costumeDatas = new List<Dropdown.OptionData>();
		var costumeRawNames = new List<string>();
		
		// The filter matches prefixes of the raw mesh names, digits included, so "01" matches
		// "01Ribbon" but "Rib" does not.
		var targetMeshName = !string.IsNullOrEmpty(cosFind) ? settings.costumeMeshNames.Where(meshName => meshName.StartsWith(cosFind)).ToList() : settings.costumeMeshNames;
		
		foreach (var meshName in targetMeshName) {
			costumeDatas.Add(new Dropdown.OptionData(ConvertMeshName(meshName)));
			costumeRawNames.Add(meshName);
		}

		// "default" goes to index 0 unless a display name already equals it; costumeRawNames is
		// inserted into as well, so the two lists stay index-parallel.
		if (costumeDatas.Find(optionData => optionData.text == "default") == null)
		{
			costumeDatas.Insert( 0, new Dropdown.OptionData( "default" ) );
			costumeRawNames.Insert( 0, "default" );
		}
		
		costumeDropdown.AddOptions(costumeDatas);
		this.cosDispose = costumeDropdown.onValueChanged.AsObservable().Subscribe(idx =>
		{
			// Example: with "default" inserted, idx 1 is the first filtered mesh, so
			// costumeRawNames[1] is looked up in costumeMeshNames to pick the matching
			// costumeNames entry.
			var text = costumeDatas[idx].text;

			if (text != "default")
			{
				// The lookup uses the raw mesh name kept for each option; costumeNames must be
				// parallel to costumeMeshNames.
				var index = settings.costumeMeshNames.IndexOf(costumeRawNames[idx]);
				this.ChangeCostume(settings.costumeNames[index]);
			}
			else
			{
				// Choosing "default" restores the unit's own costume and does not touch the stored
				// slot names.
				LiveUnit.OshimenUnit.SetDefaultCostume();
			}
		}).AddTo(this.gameObject);
	}

	/// <summary>
	/// アクセドロップダウンの初期化.
	/// </summary>
	void InitAccessory()
	{
		if (this.acceDispose != null)
		{
			this.acceDispose.Dispose();
			this.acceDispose = null;
			// Here the subscription is disposed before the reset, so setting the value to 0 does
			// not trigger ChangeAccessory.
			this.acceDropdown.value = 0;
			this.acceDropdown.ClearOptions();
		}

		var acceDatas = new List<Dropdown.OptionData>();
		
		// Accessories show the raw mesh names unchanged, because the handler looks options up by
		// their text.
		var targetMeshName = !string.IsNullOrEmpty(acceFind) ? settings.acceMeshNames.Where(meshName => meshName.StartsWith(acceFind)).ToList() : settings.acceMeshNames;
		
		foreach (var meshName in targetMeshName) {
			acceDatas.Add(new Dropdown.OptionData(meshName));
		}

		// "CLEAR" is inserted at index 0 when the list lacks it.
		if (acceDatas.Find(optionData => optionData.text == "CLEAR") == null)
		{
			acceDatas.Insert( 0, new Dropdown.OptionData( "CLEAR" ) );
		}

		acceDropdown.AddOptions(acceDatas);
		this.acceDispose = acceDropdown.onValueChanged.AsObservable().Subscribe(idx =>
		{
			var text = acceDatas[idx].text;
			// acceNames must be parallel to acceMeshNames; the option text is located in
			// acceMeshNames and the same index selects the accessory name.
			var index = settings.acceMeshNames.IndexOf(text);
			this.ChangeAccessory(settings.acceNames[index]);
		}).AddTo(this.gameObject);
	}

	/// <summary>
	/// ビューワー側の戻るイベント.
	/// </summary>
	public void OnbackEvent()
	{
		// Fades to black over 0.3 seconds, then loads the "Top" scene from the completion
		// callback.
		SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut( 0.3f, Color.black, () =>
		                                                           {
			SceneManager.LoadScene( "Top" );
		});              
	}
	
	/// <summary>
	/// ゲームを終了
	/// </summary>
	public void OnQuitEvent()
	{
		// Application.Quit has no effect in the Unity editor.
		Application.Quit();
	}
	

	/// <summary>
	/// 速度を変更する.
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void OnChangeSpeed(float speed)
	{
		// The speed is handed to the unit unchanged.
		LiveUnit.OshimenUnit.ChangeSpeed(speed);
	}
	
	/// <summary>
	/// ライトの回転を変更する.<br />
	/// Rotates the light.
	/// </summary>
	/// <param name="slider">Slider.</param>
	public void OnLightRotate(Slider slider)
	{
		// Only the Y component is set, so the slider value rotates the light around the vertical
		// axis.
		LiveLightingManager.Instance.SetCustomRotation (Vector3.up * slider.value);
	}

	public void OnSetLotY(Slider slider)
	{
		// These three setters write slider values straight into ViewerCamera, which
		// StopCameraAnime also writes when it takes control back.
		this.mainCamera.rotY = slider.value;
	}

	public void OnSetDist(Slider slider)
	{
		this.mainCamera.dist = slider.value;
	}

	public void OnSetHeight(Slider slider)
	{
		this.mainCamera.height = slider.value;
	}
	
	/// <summary>
	/// 注視位置を変更する.<br />
	/// Aims the position.
	/// </summary>
	/// <param name="slider">Slider.</param>
	public void OnAimTarget(Slider slider)
	{
		// The aim target stays on the world vertical axis at (0, value, 0).
		this.aimTarget.position = Vector3.up * slider.value;
	}

	public void OnOpenMouth(Slider slider)
	{
	}

	public void OnFollowEye(Toggle toggle)
	{
		// The toggle state switches eye following on or off, using the Normal change type.
		LiveUnit.OshimenUnit.SetEyeTarget(toggle.isOn, EyeController.ChangeType.Normal);
	}

	public void OnTrigger(string triggerName)
	{
		// Fires the named trigger on the unit's Animator; a name the controller lacks only draws a
		// Unity warning.
		LiveUnit.OshimenUnit.MyMotionController.MyAnimator.SetTrigger(triggerName);
	}

	void OnDestroy()
	{
		// Live data and cached resources are released when the viewer is destroyed, for example
		// when OnbackEvent loads "Top".
		LiveData.ReleaseLiveData ();
		ResourceManager.Clear();
	}
}
