/*
 * Loads costume and accessory assets for three character models, the player's unit, the opponent
 * and the action model, and spawns each model only after all pending loads are done. Every load
 * raises a static counter that its callback lowers, and each Create method waits on the per-frame
 * update stream until the counter is zero before instantiating the prefab. Each model's Init
 * callback then parents it under its UnitTrans, sets its offset and costume, and hides it. A load
 * that returns no asset can set DressBattle.IsLoadFailed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GameUnit;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Dress
{
    public class UnitManager : MonoBehaviour
    {
        /// <summary>
        /// Deck costume ids are zero-padded to four digits, e.g. id 12 gives Cos_0012; the default
        /// format takes the character name instead.
        /// </summary>
        private const string costumeNameFormat = "Cos_{0:D4}";
        private const string defaultCostumeNameFormat = "Cos_{0}";
        /// <summary>
        /// Accessory ids use the same padding, e.g. 5 gives Acce_0005.
        /// </summary>
        private const string accessoryNameFormat = "Acce_{0:D4}";
        private const string defaultMotion = "Stand0";

        [SerializeField]
        private CharaModel modelPrefs;
        [SerializeField]
        private UnitTrans oshimenTrans;
        [SerializeField]
        private UnitTrans myUnitTrans;
        [SerializeField]
        private UnitTrans opponentTrans;

        [SerializeField]
        private float transOffsetX = 0.7f;

        private int actionIndex;
        /// <summary>
        /// Indexes passed to CharaModel.Init for each model; the action model uses actionIndex,
        /// which stays at its default of 0.
        /// </summary>
        private int myUnitIndex = 1;
        private int opponentIndex = 2;

        /// <summary>
        /// Mesh slots that LoadDefaultCostumes fills for a character before its deck costumes.
        /// </summary>
        private static readonly ReadOnlyCollection<CharaMeshType> defaultMeshTypes =
            Array.AsReadOnly(new[]
            {
                CharaMeshType.TopWear,
                CharaMeshType.BottomWear,
                CharaMeshType.Shoes
            });

        /// <summary>
        /// Number of asset loads still in flight; it is static, so it is shared by every
        /// UnitManager and each Create call also waits for loads started by other instances.
        /// </summary>
        private static int loadCount = 0;

        private CharaModel actionModel;
        public CharaModel ActionModel { get { return actionModel; } }

        private CharaModel myUnit;
        public CharaModel MyUnit { get { return myUnit; } }

        private CharaModel opponentModel;
        public CharaModel OpponentModel { get { return opponentModel; } }

        private CostumeData favoriteCostume;
        private CostumeData myUnitCostume;
        private CostumeData opponentCostume;

        public bool IsLoadedFinished
        {
            get
            {
                // All three models must exist and have finished loading, so this stays false until
                // every Create method has run its deferred spawn.
                return this.ActionModel != null
                    && this.ActionModel.IsLoadingFinished
                    && this.myUnit != null
                    && this.myUnit.IsLoadingFinished
                    && this.opponentModel != null
                    && this.opponentModel.IsLoadingFinished;
            }
        }

        public void ShowDressModels()
        {
            this.myUnit.Show();
            this.opponentModel.Show();
        }

        /// <summary>
        /// Any value other than MyUnit or Opponent, including the All default, hides both.
        /// </summary>
        public void HideDressModels(UnitType type = UnitType.All)
        {
            switch (type)
            {
                case UnitType.MyUnit:
                    this.myUnit.Hide();
                    break;
                case UnitType.Opponent:
                    this.opponentModel.Hide();
                    break;
                default:
                    this.myUnit.Hide();
                    this.opponentModel.Hide();
                    break;
            }
        }

        /// <summary>
        /// Unlike ShowDressModels, this also plays on the action model, so all three models must
        /// have been created.
        /// </summary>
        public void PlayDefaultMotion()
        {
            this.myUnit.MyMotionController.MyAnimator.Play(UnitManager.defaultMotion);
            this.opponentModel.MyMotionController.MyAnimator.Play(UnitManager.defaultMotion);
            this.actionModel.MyMotionController.MyAnimator.Play(UnitManager.defaultMotion);
        }

        public void UpdateShadows(Transform light)
        {
            this.myUnit.UpdateShadow(light);
            this.opponentModel.UpdateShadow(light);
        }

		public void CreateMyUnit(GameUnit.Name charaType, int[] costumeIds)
		{
			// Costume data is built and loaded only on the first call; later calls reuse it and
			// ignore the new costumeIds.
			if(myUnitCostume == null)
			{
				myUnitCostume = new CostumeData(costumeIds);
				LoadDeckCostumes(myUnitCostume);
			}

			// Waits for the first frame on which no loads are pending, spawns the model once, and
			// Take(1) then ends the subscription.
			this.UpdateAsObservable()
				.Where(_ => UnitManager.loadCount == 0)
				.Take(1)
				.Subscribe(_ =>
				{
					this.myUnit = Instantiate(this.modelPrefs, this.myUnitTrans.transform.position, this.myUnitTrans.transform.rotation) as CharaModel;
					this.myUnit.SetShadowAvailable(true);
					this.myUnit.Init(myUnitIndex, charaType, 1, myUnitCostume, () =>
						{
							this.myUnit.transform.SetParent (this.myUnitTrans.transform, false);
							this.myUnitTrans.SetCharaModel (this.myUnit);
                            // Shifts the unit left by transOffsetX, -0.7 with the default, while
                            // the opponent goes to +0.7, so the two stand apart.
                            this.myUnit.SetDefaultTrans(new Vector3(-this.transOffsetX, 0, 0), Vector3.zero);

							this.myUnit.SetCostume();
							this.myUnit.ResetMaterials ();
							this.myUnit.ResetOutlineLength ();
							// The shadow is set with no light here; UpdateShadows later passes the
							// scene light.
							this.myUnit.UpdateShadow (null);
							this.myUnit.Hide();
						}, false, false);
				});
		}

		public void CreateOpponent(GameUnit.Name charaType, int[] costumeIds)
		{
			if(opponentCostume == null)
			{
				// Same first-call-only rule as CreateMyUnit.
				opponentCostume = new CostumeData(costumeIds);
				LoadDeckCostumes(opponentCostume);
			}

			this.UpdateAsObservable()
				.Where(_ => UnitManager.loadCount == 0)
				.Take(1)
				.Subscribe(_ =>
				{
					this.opponentModel = Instantiate(this.modelPrefs, this.opponentTrans.transform.position, this.opponentTrans.transform.rotation) as CharaModel;
					this.opponentModel.SetShadowAvailable(true);
					this.opponentModel.Init(opponentIndex, charaType, 1, opponentCostume, () =>
						{
							this.opponentModel.transform.SetParent(this.opponentTrans.transform, false);
							this.opponentTrans.SetCharaModel(this.opponentModel);
                            this.opponentModel.SetDefaultTrans(new Vector3(this.transOffsetX, 0, 0), Vector3.zero);

							this.opponentModel.SetCostume();
							this.opponentModel.ResetMaterials ();
							this.opponentModel.ResetOutlineLength ();
							this.opponentModel.UpdateShadow (null);
							this.opponentModel.Hide();
						}, false, false);
				});
		}

		public void CreateActionUnit(GameUnit.Name charaType, int[] costumeIds, Transform light, Action finished)
		{
			// Unlike the other two, this loads default costumes and rebuilds favoriteCostume on
			// every call.
			LoadDefaultCostumes(charaType);

			favoriteCostume = new CostumeData(costumeIds);
			LoadDeckCostumes(favoriteCostume);

			var danceId = 1;

			this.UpdateAsObservable()
				.Where(_ => UnitManager.loadCount == 0)
				.Take(1)
				.Subscribe(_ =>
				{
					this.actionModel = Instantiate(this.modelPrefs, this.oshimenTrans.transform.position, this.oshimenTrans.transform.rotation) as CharaModel;
					this.actionModel.Init(this.actionIndex, charaType, danceId, this.favoriteCostume, () =>
						{
							this.actionModel.transform.SetParent(this.oshimenTrans.transform, false);
							this.oshimenTrans.SetCharaModel(this.actionModel);
                            this.actionModel.SetDefaultTrans(Vector3.zero, Vector3.zero);

							this.actionModel.UpdateShadow (light);
							this.actionModel.Hide();

							// finished fires only after the model is spawned, parented and hidden,
							// so the caller can use ActionModel from inside it.
							if(finished != null)
							{
								finished();
							}
						}, false, false);
				});
		}

		/// <summary>
		/// 上着, 下着, 靴のデフォルトコスチュームをロードする
		/// </summary>
		/// <param name="unitType">Unit type.</param>
		private static void LoadDefaultCostumes(Name unitType)
		{
			// The name uses the enum's text, e.g. a value named X gives Cos_X, and that one name
			// is loaded for each of the three default mesh types.
			var costumeName = string.Format(UnitManager.defaultCostumeNameFormat, unitType.ToString());

			foreach(var type in defaultMeshTypes)
			{
				LoadCostumeData(costumeName, type);
			}
		}

		/// <summary>
		/// コスチュームおよびアクセサリのロードを行う
		/// </summary>
		/// <param name="costumeData">costumes and accessories</param>
		private static void LoadDeckCostumes(CostumeData costumeData)
		{
			foreach (var data in costumeData.CostumeList) {
				LoadCostumeData (data);
			}
		}

		/// <summary>
		/// コスチュームおよびアクセサリのロードを行う
		/// </summary>
		/// <param name="data">Data.</param>
		private static void LoadCostumeData(CostumeData.Costume data)
		{
			// Non-accessory entries load as mesh costumes through the string overload; accessories
			// load only for positive ids, so 0 or less means none.
			if (data.type != CharaMeshType.Accessory) {
				var textureAssetName = string.Format (costumeNameFormat, data.costumeId);
				LoadCostumeData (textureAssetName, data.type);
			} else if(0 < data.costumeId)
			{
				// The counter rises before the request, so a waiting spawn cannot see zero between
				// the request and its callback.
				loadCount += 1;
				var costumeId = string.Format (accessoryNameFormat, data.costumeId);
				var costumeName = costumeId;

				ModelLoader.LoadAccessoryModel (costumeName,
					(assetName, asset) =>
					{
						// Passes false, so a null asset from this load marks the load as failed.
						OnLoadedEvent (asset, false);
						--loadCount;
					});
			}
		}

		/// <summary>
		/// コスチュームのロードを行う
		/// </summary>
		/// <param name="costumeName">costume asset name</param>
		/// <param name="meshType">mesh type</param>
		private static void LoadCostumeData(string costumeName, CharaMeshType meshType)
		{
			// This callback passes true, so a null asset from LoadModel leaves IsLoadFailed as it
			// was.
			++loadCount;
			ModelLoader.LoadModel(costumeName, meshType, (type, asset) =>
				{
					OnLoadedEvent(asset, true);
					--loadCount;
				});
		}

		private static void OnLoadedEvent(UnityEngine.Object loadedAsset, bool isSucceeded)
		{
			if(loadedAsset == null)
			{
				// ここでfalseの時は失敗が確定した時, trueの時はロード中なので
				// 失敗判定は既存の失敗判定が無かった時だけ実行する
				DressBattle.IsLoadFailed |= !isSucceeded;
			}
		}

		/// <summary>
		/// Starts the default costumes for both characters and both decks' costumes without
		/// creating models or storing the costume data in this instance.
		/// </summary>
		public static void DownloadCostumeData(Name unitType, Name opponentType, CostumeData myUnitCostume, CostumeData opponentCostume)
		{
			LoadDefaultCostumes(unitType);
			LoadDefaultCostumes(opponentType);

			LoadDeckCostumes(myUnitCostume);
			LoadDeckCostumes(opponentCostume);
		}
    }
}
