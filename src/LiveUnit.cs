/*
 * Loads the costume assets for a live performance, builds the dancer models from the current live
 * script and passes performance events on to them. The static LoadCostumeData fills
 * favoriteCostume and backDancerCostumeList, and CreateUnit reads both, so it must run after
 * loading. CreateUnit places one model per unitTrans slot, plus an extra event model for slot 0,
 * with each model dressed from those statics. ActionEvent sends script events to the motion,
 * facial, eye, lid and effect methods, which pick their target models through GetUnitList. The
 * static costume list outlives the instance until OnDestroy clears it.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniLinq;
using UnityEngine;

/// <summary>
/// ライブに登場するユニットを管理します。
/// </summary>
public class LiveUnit : SingletonMonoBehaviour<LiveUnit>
{

	#region Constants
	/// <summary>お気に入りのユニットのリスト上のインデックス</summary>
	private static readonly int favoriteIndex = 0;
	/// <summary>デフォルト衣装ID：クラシック</summary>
	private static int defaultFavoriteCostumeId = 3;
	/// <summary>デフォルトアクセサリID：クラシック</summary>
	private static int defaultFavoriteAccessoryId = 1;
	/// <summary>デフォルト衣装ID：クラシック</summary>
	private static int defaultBackDancerCostumeId = 1;
	/// <summary>衣装リソース名書式</summary>
	private static readonly string costumeNameFormat = "Cos_{0:D4}";
	/// <summary>デフォルト衣装リソース名書式</summary>
	private static readonly string defaultCostumeNameFormat = "Cos_{0}";
	/// <summary>デフォルトアクセサリリソース名書式</summary>
	private static readonly string accessoryNameFormat = "Acce_{0:D4}";
	#endregion

	#region Properties
	/// <summary>踊るキャラクター数</summary>
	public int UnitNum { get; private set; }
	/// <summary>ライブに登場するモデルのリスト</summary>
	public List<CharaModel> GetUnits { get { return this.units; } }
	#endregion

	#region PropertiesMember
	/// <summary>ゲームの中で表示するキャラクターのリスト</summary>
	private List<CharaModel> units = new List<CharaModel>();
	/// <summary>推しメン担当モデル</summary>
	private CharaModel oshimenUnit;
	/// <summary>推しメン以外のモデルのリスト</summary>
	private List<CharaModel> otherUnits;
	/// <summary>演出で使用するモデル</summary>
	private CharaModel eventModel;
	/// <summary>お気に入りの衣装データ</summary>
	private static CostumeData favoriteCostume = null;
	/// <summary>バックダンサーの衣装データリスト</summary>
	private static List<CostumeData> backDancerCostumeList = new List<CostumeData>();
	#endregion

	#region InspectorParams
	/// <summary>ユニットのTransform</summary>
	[SerializeField] private UnitTrans[] unitTrans;
	/// <summary>演出で使用するモデルのTransform</summary>
	[SerializeField] private UnitTrans eventTrans;
	/// <summary>モデルの雛型</summary>
	[SerializeField] private CharaModel baseModel;
	/// <summary>マイク</summary>
	[SerializeField] private FollowObject mike;
	/// <summary>表情アニメ</summary>
	[SerializeField] private GameObject[] unitEffects;
	#endregion

	#region Accessors
	/// <summary>推しメン担当モデル</summary>
	public static CharaModel OshimenUnit
	{
		get
		{
			// Lazily takes the model at list position 0 as the favorite and caches it; while no
			// units exist it stays null and the property returns null.
			if (Instance.oshimenUnit == null && 0 < Instance.units.Count)
			{
				Instance.oshimenUnit = Instance.units[favoriteIndex];
			}
			return Instance.oshimenUnit;
		}
	}
	/// <summary>推しメン以外のモデルのリスト</summary>
	private List<CharaModel> OtherUnits
	{
		get
		{
			// Built once and cached; CreateUnit clears the cache when it rebuilds units, so the
			// list is built again from the new models.
			if (this.otherUnits == null)
			{
				// Filters by each model's own Index value rather than by list position; the result
				// is cached until CreateUnit resets otherUnits to null.
				this.otherUnits = this.units.Where(u => u.Index != 0).ToList();
			}
			return this.otherUnits;
		}
	}
	/// <summary>演出で使用するモデル</summary>
	public static CharaModel EventModel { get { return Instance.eventModel; } }

	/// <summary>お気に入りの衣装データ</summary>
	public static CostumeData FavoriteCostume => LiveUnit.favoriteCostume;
	/// <summary>バックダンサーの衣装データリスト（LIVE_WIN時）</summary>
	public static List<CostumeData> BackDancerCostumeList => LiveUnit.backDancerCostumeList;
	#endregion

	#region Loadings
	/// <summary>ローディング完了したか</summary>
	public static bool IsLoadingFinished
	{
		get
		{
			// With no units the Where part is trivially true, so the result then rests on the
			// event model alone; EventModel is only assigned in CreateUnit, so reading this
			// earlier dereferences null and throws.
			return Instance.units.Where(unit => !unit.IsLoadingFinished).Count() == 0
				&& EventModel.IsLoadingFinished;
		}
	}
	/// <summary>ローディング失敗か</summary>
	public static bool IsLoadingError
	{
		get
		{
			// True as soon as any single dance model or the event model reports an error, even
			// while the others are still loading.
			return 0 < Instance.units.Where(unit => unit.IsLoadingError).Count() || EventModel.IsLoadingError;
		}
	}
	#endregion

	#region AssetLoading
	/// <summary> ロードデータの読み込みと格納をする</summary>
	public static void LoadCostumeData(Action<bool> succeededEvent)
	{
		// ライブ開始時はこちらをロード
		if (VELBEVEX.Network.NetworkSetting.IsNetworkConnection)
		{
			// デフォルト衣装を読み込む
			{
				// Formats id 0 with four-digit padding into "Cos_0000", which is then requested
				// once for each of the top, bottom and shoe mesh types.
				var defaultCostumeName = string.Format(costumeNameFormat, 0);
				LoadCostumeData(defaultCostumeName, GameUnit.CharaMeshType.TopWear, succeededEvent);
				LoadCostumeData(defaultCostumeName, GameUnit.CharaMeshType.BottomWear, succeededEvent);
				LoadCostumeData(defaultCostumeName, GameUnit.CharaMeshType.Shoes, succeededEvent);
			}

			// 推しメンデフォルト衣装を読み込む
			{
				// This name is not padded: it is "Cos_" followed directly by the favorite's name,
				// again requested for all three mesh types.
				var defaultCostumeName = string.Format(defaultCostumeNameFormat, LiveData.OshimenName);
				LoadCostumeData(defaultCostumeName, GameUnit.CharaMeshType.TopWear, succeededEvent);
				LoadCostumeData(defaultCostumeName, GameUnit.CharaMeshType.BottomWear, succeededEvent);
				LoadCostumeData(defaultCostumeName, GameUnit.CharaMeshType.Shoes, succeededEvent);
			}

			// The selected deck's costume ids become the favorite's CostumeData, and each piece is
			// loaded through the per-piece overload, which handles accessories separately.
			var costumeIdArray = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCostumeIds();

			// 衣装を読み込む
			LiveUnit.favoriteCostume = new CostumeData(costumeIdArray);
			foreach (var costumeInfo in LiveUnit.FavoriteCostume.CostumeList)
			{
				LoadCostumeData(costumeInfo, succeededEvent);
			}

			// A null list and a list that adds nothing both end with one default entry (costume id
			// 1, accessory 0), so CreateUnit can always index element 0.
			if (null != LivePlayData.BackCostumeList)
			{
				// リストに格納されているバックダンサー用の衣装データのリストを分解
				foreach (var costumeData in LivePlayData.BackCostumeList)
				{
					// Entries are appended without clearing first, so entries from an earlier live
					// stay in the list until OnDestroy clears it.
					LiveUnit.backDancerCostumeList.Add(costumeData);
					foreach (var costume in costumeData.CostumeList)
					{
						LoadCostumeData(costume, succeededEvent);
					}
				}
				if (0 == LiveUnit.backDancerCostumeList.Count)
				{
					// デフォルトの衣装を格納
					LiveUnit.backDancerCostumeList.Add(new CostumeData(defaultBackDancerCostumeId, 0));
				}
			}
			else
			{
				// デフォルトの衣装を格納
				LiveUnit.backDancerCostumeList.Add(new CostumeData(defaultBackDancerCostumeId, 0));
			}
		}
		// ライブ終了後はこちらをロード
		else
		{
			// The offline path loads no assets at all; it only records default ids (costume 3 with
			// accessory 1 for the favorite, costume 1 for back dancers).
			LiveUnit.favoriteCostume = new CostumeData(defaultFavoriteCostumeId, defaultFavoriteAccessoryId);
			LiveUnit.backDancerCostumeList.Add(new CostumeData(defaultBackDancerCostumeId, 0));
		}
	}

	/// <summary> 衣装データ一つづつ読み込む</summary>
	static void LoadCostumeData(CostumeData.Costume data, Action<bool> succeededEvent)
	{
		// succeededEvent is only ever invoked with false, once per failed asset, so a caller may
		// get several failure calls and never a success call from these loaders.
		if (GameUnit.CharaMeshType.Accessory != data.type)
		{
			// Costume id 12, for example, becomes "Cos_0012", loaded with the piece's own mesh
			// type.
			string costumeName = string.Format(costumeNameFormat, data.costumeId);
			LoadCostumeData(costumeName, data.type, succeededEvent);
		}
		else
		{
			// An accessory id of 0 or below means no accessory and nothing is loaded; id 5 would
			// load "Acce_0005".
			if (0 < data.costumeId)
			{
				var costumeName = string.Format(accessoryNameFormat, data.costumeId);
				ModelLoader.LoadAccessoryModel(costumeName, (assetName, asset) =>
				{
					if (asset == null)
					{
						succeededEvent(false);
						VELBEVEX.LHDebug.LogError("LoadCostumeData()");
					}
				});
			}
		}
	}

	/// <summary> 衣装データを柔軟に読み込む</summary>
	static void LoadCostumeData(string costumeName, GameUnit.CharaMeshType meshType, Action<bool> succeededEvent)
	{
		// Accessory mesh types are ignored here; accessories are only loaded through
		// LoadAccessoryModel in the per-piece overload.
		if (GameUnit.CharaMeshType.Accessory != meshType)
		{
			ModelLoader.LoadModel(costumeName, meshType, (type, asset) =>
			{
				if (asset == null)
				{
					succeededEvent(false);
					VELBEVEX.LHDebug.LogError("LoadCostumeData()");
				}
			});
		}
	}

	#endregion

	#region Effects
	/// <summary>
	/// ユニットの生成
	/// </summary>
	public void CreateUnit()
	{
		var danceInfos = LiveData.CurLiveScript.danceInfos;
		// UnitNum counts script entries, but the loop stops at the number of unitTrans slots, so
		// with 5 dance infos and 3 slots UnitNum is 5 while units holds 3 models.
		this.UnitNum = danceInfos.Count;

		// 破棄
		foreach (var unit in this.units)
		{
			Destroy(unit.gameObject);
		}
		this.units.Clear();
		// Drops the cached back-dancer view so OtherUnits rebuilds it from the new models.
		this.otherUnits = null;

		for (int i = 0; i < this.UnitNum; i++)
		{
			if (this.unitTrans.Length <= i)
			{
				break;
			}
			// ユニット構築
			CostumeData costume;
			if (i == favoriteIndex)
			{
				costume = LiveUnit.favoriteCostume;
			}
			else
			{
				// Back dancers are offset by one because slot 0 is the favorite; with 2 dancer
				// costumes and 5 models, i=1 and i=2 take entries 0 and 1, and i=3 and i=4 fall
				// back to entry 0.
				int index = i - 1;
				if (index < backDancerCostumeList.Count)
				{
					costume = backDancerCostumeList[index];
				}
				else
				{
					costume = backDancerCostumeList[0];
				}
			}

			GameUnit.Name unitType;
			// A saved position id for this slot overrides the script's unit type; slots beyond the
			// saved list use danceInfos.
			if (i < LivePlayData.SaveData.PositionIds.Count)
			{
				unitType = (GameUnit.Name)LivePlayData.SaveData.PositionIds[i];
			}
			else
			{
				unitType = (GameUnit.Name)danceInfos[i].unitType;
			}

			// Spawns a copy of the template at the slot's transform, then parents it there and
			// applies the script's local position and rotation.
			var baseCharaModel = GameObject.Instantiate(this.baseModel, this.unitTrans[i].transform.position, this.unitTrans[i].transform.rotation) as CharaModel;
			baseCharaModel.Init(i, unitType, danceInfos[i].danceId, costume, null, true, true);
			baseCharaModel.transform.SetParent(this.unitTrans[i].transform); // Hierarchy上のParent設定（モデルの大きさを変えない機能は使わない）
			baseCharaModel.SetDefaultTrans(danceInfos[i].unitPos, danceInfos[i].unitRot);
			baseCharaModel.CreateMike(mike);
			baseCharaModel.SetShadowAvailable(true);
			baseCharaModel.UpdateShadow(null);
			this.unitTrans[i].SetCharaModel(baseCharaModel);
			this.units.Add(baseCharaModel);
		}

		// お気に入りだけ演出用も生成
		GameUnit.Name eventType;
		// The event model picks its type with the same rule as slot 0, and it needs at least one
		// dance info entry, because danceInfos[0] is read even when no slot models were created.
		if (favoriteIndex < LivePlayData.SaveData.PositionIds.Count)
		{
			eventType = (GameUnit.Name)LivePlayData.SaveData.PositionIds[favoriteIndex];
		}
		else
		{
			eventType = (GameUnit.Name)danceInfos[favoriteIndex].unitType;
		}
		this.eventModel = GameObject.Instantiate(this.baseModel, this.eventTrans.transform.position, this.eventTrans.transform.rotation) as CharaModel;
		// The event model shares the favorite's index, dance and costume, and gets a callback that
		// hides it when Init invokes it.
		this.eventModel.Init(favoriteIndex, eventType, danceInfos[favoriteIndex].danceId, LiveUnit.favoriteCostume, () =>
		{
			this.eventModel.Hide();
		}, false, true);
		this.eventModel.transform.SetParent(this.eventTrans.transform); // Hierarchy上のParent設定（モデルの大きさを変えない機能は使わない）
		// Zero offsets keep the event model exactly at eventTrans.
		this.eventModel.SetDefaultTrans(Vector3.zero, Vector3.zero);
		this.eventModel.CreateMike(mike);
		this.eventModel.UpdateShadow(null);
		this.eventTrans.SetCharaModel(this.eventModel);
	}
	#endregion
	#region Actions
	/// <summary>
	/// 演出でキャラクターのアクションを行う
	/// </summary>
	/// <param name="eventData">アクション情報</param>
	/// <param name="actionId">0＝推しメン　以外＝バックダンサー</param>
	public void ActionEvent(LiveEventChara eventData, int actionId)
	{
		// actionId is cast to MotionUnitType for every case; Visible and Move have no effect here.
		switch (eventData.eventType)
		{
			case LiveEventChara.EventType.Visible:
				break;
			case LiveEventChara.EventType.FollowEye:
				SetEyeTarget((CharacterMotions.MotionUnitType)actionId, eventData.isAction, eventData.actionName);
				break;
			case LiveEventChara.EventType.AnimationPlay:
				// The action id given to the motion is always 0 here; only the event's name and
				// time are passed on.
				PlayMotion((CharacterMotions.MotionUnitType)actionId, eventData.actionName, 0, eventData.actionTime);
				break;
			case LiveEventChara.EventType.FacialPlay:
				PlayFacialMotion((CharacterMotions.MotionUnitType)actionId, eventData.actionName);
				break;
			case LiveEventChara.EventType.PlayFaceEffect:
				PlayFaceEffect((CharacterMotions.MotionUnitType)actionId, eventData.actionName);
				break;
			case LiveEventChara.EventType.Move:
				break;
			case LiveEventChara.EventType.LidShot:
				PlayLidShot((CharacterMotions.MotionUnitType)actionId, eventData.actionName);
				break;
		}
	}

	/// <summary>待機モーションに戻す</summary>
	public void PlayWaitLoop()
	{
		foreach (var unit in this.units)
		{
			unit.MyMotionController.PlayWaitLoop();
		}
	}

	/// <summary>演出でのモーション再生</summary>
	public void PlayMotion(CharacterMotions.MotionUnitType motionType, string actionName, int actionId = 0, float actionTime = 0.0f)
	{
		// GetUnitList is called in its default specified mode, so the motion type's numeric value
		// is used as a position in units.
		var targetList = this.GetUnitList(motionType);

		foreach (var target in targetList)
		{
			target.MyMotionController.Play(actionName, actionId, actionTime);
		}
	}

	/// <summary>演出でのFacialの再生</summary>
	void PlayFacialMotion(CharacterMotions.MotionUnitType motionType, string animeName)
	{
		var facialType = CharacterMotions.Facial.Default;
		try
		{
			// A name that does not parse is ignored silently and Default is played; only models
			// whose controller reports IsScriptFacial react.
			facialType = (CharacterMotions.Facial)Enum.Parse(typeof(CharacterMotions.Facial), animeName);
		}
		catch { }

		var targetList = this.GetUnitList(motionType);

		foreach (var target in targetList)
		{
			if (target.MyMotionController.IsScriptFacial)
			{
				target.MyMotionController.PlayFacialMotion(facialType, true);
			}
		}
	}

	/// <summary>演出でのFacialの再生</summary>
	void PlayLidShot(CharacterMotions.MotionUnitType motionType, string lidShotTypeName)
	{
		var lidShotType = CharacterMotions.LidShotType.Open;
		try
		{
			// If parsing fails, Open is kept and an error is logged; targets are then resolved by
			// group (All, Oshimen, BackDancer).
			lidShotType = (CharacterMotions.LidShotType)Enum.Parse(typeof(CharacterMotions.LidShotType), lidShotTypeName);
		}
		catch
		{
			VELBEVEX.LHDebug.LogError(string.Format("Not found lidShotType: {0}", lidShotType));
		}

		var targetList = this.GetUnitList(motionType, false);
		foreach (var target in targetList)
		{
			target.PlayLidShot(lidShotType);
		}
	}

	/// <summary>視線のターゲットをセットする</summary>
	public void SetEyeTarget(CharacterMotions.MotionUnitType motionType, bool isAction, string changeTypeName)
	{
		EyeController.ChangeType changeType = EyeController.ChangeType.Normal;
		try
		{
			// If the name does not parse, Normal is kept and an error is logged before the eye
			// target is applied by group.
			changeType = (EyeController.ChangeType)Enum.Parse(typeof(EyeController.ChangeType), changeTypeName);
		}
		catch
		{
			VELBEVEX.LHDebug.LogError(string.Format("Not found changeTypeName: {0}", changeTypeName));
		}

		var targetList = this.GetUnitList(motionType, false);
		foreach (var target in targetList)
		{
			target.SetEyeTarget(isAction, changeType);
		}
	}
	/// <summary>
	/// ユニットのリストを取得します。
	/// </summary>
	/// <param name="motionType"></param>
	/// <param name="isSpecified">イベント(演出)向け = 指定</param>
	/// <returns></returns>
	private List<CharaModel> GetUnitList(CharacterMotions.MotionUnitType motionType, bool isSpecified = true)
	{
		List<CharaModel> targetList = new List<CharaModel>();

		if (isSpecified)
		{
			// For an enum, GetHashCode gives its underlying value, so a value of 2 targets
			// units[2] when at least 3 models exist, and gives an empty list otherwise.
			int index = motionType.GetHashCode();
			if (0 <= index && index < units.Count)
			{
				targetList.Add(this.units[index]);
			}
		}
		else
		{
			switch (motionType)
			{
				case CharacterMotions.MotionUnitType.All:
					// Returns the live units list itself, and BackDancer returns the cached
					// OtherUnits list, so a caller that changes the result changes that state; any
					// other enum value yields an empty list.
					targetList = this.units;
					break;
				// マスターかバックダンサーか
				case CharacterMotions.MotionUnitType.Oshimen:
					// Adds null when no units exist, because OshimenUnit is then null.
					targetList.Add(OshimenUnit);
					break;
				case CharacterMotions.MotionUnitType.BackDancer:
					targetList = this.OtherUnits;
					break;
			}
		}
		return targetList;
	}

	/// <summary>ダンスユニットを表示する</summary>
	public void ShowDanceUnits()
	{
		foreach (var unit in this.units)
		{
			unit.Show();
			unit.ShowMike();
		}
	}

	/// <summary>ダンスユニットを非表示にする</summary>
	public void HideDanceUnits()
	{
		foreach (var unit in this.units)
		{
			unit.Hide();
		}
	}

	/// <summary>FaceのEffectを出す</summary>
	public void PlayFaceEffect(CharacterMotions.MotionUnitType motionType, string effectName)
	{
		var targetList = this.GetUnitList(motionType);

		foreach (var target in targetList)
		{
			// Always instantiates the first effect prefab at each target's head, keeping the
			// prefab's own rotation, and parents it to the head so it follows the model.
			var effectPrefab = unitEffects[0];
			var effect = GameObject.Instantiate(effectPrefab, target.HeadTarget.position, effectPrefab.transform.rotation) as GameObject;
			effect.transform.SetParent(target.HeadTarget); // Hierarchy上のParent設定
		}
	}
	#endregion


	#region SetStatuses
	/// <summary>メイン光源と比較してシャドウの更新をする</summary>
	public void UpdateLightShadow()
	{
		foreach (var unit in this.units)
		{
			unit.UpdateShadow(null);
		}
	}

	/// <summary>ゲーム中でアクションを一時的に止める</summary>
	public void Pause()
	{
		foreach (var unit in this.units)
		{
			unit.Pause();
		}
	}
	/// <summary>ゲーム中でアクションを元に戻す</summary>
	public void Resume()
	{
		foreach (var unit in this.units)
		{
			unit.ResumeSpeed();
		}
	}

	/// <summary>ゲーム中でダンスループを再開する</summary>
	public void ResumeDanceMotion()
	{
		foreach (var unit in this.units)
		{
			unit.MyMotionController.ResumeDanceMotion();
		}
	}

	/// <summary> ビルボードシェーダーのクオリティ管理 </summary>
	public void SetShaderQuality(bool isHighQuality)
	{
		foreach (var unit in this.units)
		{
			unit.SetShaderQuality(isHighQuality);
		}
	}

	#endregion

	protected override void OnDestroy()
	{
		// Clears the static dancer list so the next LoadCostumeData starts from an empty list;
		// favoriteCostume is not cleared here, but every LoadCostumeData path assigns it again.
		LiveUnit.BackDancerCostumeList.Clear();
		base.OnDestroy();
	}
}
