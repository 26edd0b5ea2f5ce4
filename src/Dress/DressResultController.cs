/*
 * Loads and plays the fan-service result sequence shown after a dress battle. The static
 * LoadMyUnitData and LoadOpponentData build asset names from the result and character, store a
 * ResultResourceData in static fields and start asynchronous loads, so they must run before an
 * instance calls ReadyResult. ReadyResult hides dress models, poses the action model, camera and
 * light, and sets up body and face motions. It then freezes the animators and camera, and flags
 * IsReadyResult once the sound CPK is bound. PlayResult unfreezes them, starts effect, voice and
 * SE coroutines, and sets IsResultFinished after waitForEndTime seconds; OnDestroy clears the
 * static data, so a new result needs fresh loads.
 */
using UnityEngine;
using System;
using CRI.Adx2;
using MonoBehaviourExtension;

namespace Dress {
    public class DressResultController : MonoBehaviour {
        #region パブリックプロパティ
        /// <summary>
        /// Set to true by ReadyResult's sound-load callback; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool IsReadyResult { get; set; }
        /// <summary>
        /// Set to true waitForEndTime seconds after PlayResult starts, or by FinishResult.
        /// </summary>
        public bool IsResultFinished { get; set; }
        #endregion




        #region パブリックメソッド
        /// <summary>
        /// マイユニットのリザルトデータを読み込む
        /// </summary>
        /// <param name="resultType">結果タイプ</param>
        /// <param name="charaType">キャラクタータイプ</param>
        public static void LoadMyUnitData(ResultType resultType, GameUnit.Name charaType, Action<bool> finished = null) {
            // GetHashCode on an enum returns its underlying value, so winLoseId is the result
            // type's value minus one; a result value of 2 gives 1.
            int winLoseId = resultType.GetHashCode() - 1;
            int charaId = charaType.GetHashCode();
            // Only an SWin result keeps a character-specific asset; every other result falls back
            // to character ID 1.
            if(resultType != ResultType.SWin) {
                charaId = 1;
            }

            // Example: winLoseId 1 and charaId 1 give "911". The same string is both the asset key
            // and, through TryParse below, the numeric Id that PlayResult uses to name SE files.
            string assetNameString = string.Format(battleFanserFormat, winLoseId, charaId);
            string assetPath = string.Format(GameMaster.GetData<AssetName>().FanserDataPathFormat, assetNameString);
            string assetName = string.Format(GameMaster.GetData<AssetName>().FanserNamePathFormat, assetNameString);
            // Sound path, cue sheet name and voice file are keyed by the real character value, and
            // the voice also by the result type, regardless of the SWin fallback above.
            string soundPath = string.Format(GameMaster.GetData<AssetName>().BattleSoundPathFormat, charaType.GetHashCode());
            string soundName = string.Format(GameMaster.GetData<AssetName>().BattleSoundNameFormat, charaType.GetHashCode());
            string voiceFileName = string.Format(GameMaster.GetData<AssetName>().BattleVoiceFileFormat, charaType.GetHashCode(), resultType.GetHashCode());
            int id = 0;
            int.TryParse(assetNameString, out id);
            resultMyUnitResourceData = new ResultResourceData(id, charaType, assetPath, assetName, soundPath, soundName, voiceFileName);
            // The fanser asset load and the CPK download below run independently, and each passes
            // its own success flag to finished, so that callback can be invoked twice.
            resultMyUnitResourceData.LoadFanserData(finished);

            // Downloads the character's sound CPK so that ReadyResult can later bind it with
            // LoadCpkData.
            LoaderManager.DownloadCpkData(soundPath, () => {
                if(finished != null) {
                    finished.Invoke(true);
                }
            }, () => {
                if(finished != null) {
                    finished.Invoke(false);
                }
            });
        }




        /// <summary>
        /// 相手ユニットのリザルトデータを読み込む
        /// </summary>
        /// <param name="resultType">リザルトタイプ</param>
        /// <param name="charaType">キャラクタータイプ</param>
        public static void LoadOpponentData(ResultType resultType, GameUnit.Name charaType, Action<bool> finished = null) {
            // Uses the same asset-name rules as LoadMyUnitData; the opponent needs no sound, so
            // empty strings fill the sound fields and only the fanser asset is loaded.
            int winLoseId = resultType.GetHashCode() - 1;
            int charaId = charaType.GetHashCode();
            if (resultType != ResultType.SWin) {
                charaId = 1;
            }

            string assetNameString = string.Format(battleFanserFormat, winLoseId, charaId);
            string assetPath = string.Format(GameMaster.GetData<AssetName>().FanserDataPathFormat, assetNameString);
            string assetName = string.Format(GameMaster.GetData<AssetName>().FanserNamePathFormat, assetNameString);
            int id = 0;
            int.TryParse(assetNameString, out id);
            resultOpponentResourceData = new ResultResourceData(id, charaType, assetPath, assetName, string.Empty, string.Empty, string.Empty);
            // Here finished is invoked once, with whether the fanser asset loaded.
            resultOpponentResourceData.LoadFanserData(finished);
        }



        /// <summary>
        /// リザルトを再生する準備をする
        /// </summary>
        /// <param name="unitManager">ユニットマネージャー</param>
        /// <param name="cameraManager">カメラマネージャー</param>
        /// <param name="light">ライト</param>
        /// <param name="isLoose">負けているかどうか</param>
        /// <param name="effect">エフェクトコントローラー</param>
        public void ReadyResult(UnitManager unitManager, CameraManager cameraManager, Transform light, bool isLoose, EffectController effect) {
            // A background texture in the fanser data replaces the live stage: the stage and
            // cyalume are hidden and the texture goes to the effect controller.
            if(resultMyUnitResourceData.FanserData.BgTexture != null) {
                Stage.LiveStageMain.Instance.Hide();
                Stage.LiveStageMain.Instance.CyalumeHide();
                effect.SetBgTexture(resultMyUnitResourceData.FanserData.BgTexture);
            }
            this.isLoose = isLoose;
            // When losing, only the player's dress models are hidden, so the opponent stays
            // visible as the winner; otherwise all of them are hidden.
            if (this.isLoose) {
                unitManager.HideDressModels(UnitType.MyUnit);
            } else {
                unitManager.HideDressModels(UnitType.All);
            }
            unitManager.ActionModel.Show();
            unitManager.ActionModel.SetSpringEnabled(true);
            unitManager.ActionModel.SetOutlineLength(0.001f);
            // FanserCenter is applied first; when losing, the two serialized transforms override
            // it and place each model.
            unitManager.ActionModel.SetCustomTrans(Stage.LiveStageMain.Instance.StageModel.FanserCenter);
            if (this.isLoose) {
                unitManager.ActionModel.SetCustomTrans(loserTransWhenLoose);
                unitManager.OpponentModel.SetCustomTrans(winnerTransWhenLoose);
            }

            // The camera follows the same center, is scaled by the action model's TallRate, starts
            // the fanser camera motion and is paused at once, so it holds until PlayResult calls
            // ResumeSpeed.
            cameraManager.MainDressCamera.Anime.SetLayerWeight(0, 0f);
            cameraManager.MainDressCamera.SetCustomTrans(Stage.LiveStageMain.Instance.StageModel.FanserCenter);
            cameraManager.MainDressCamera.SetScale(unitManager.ActionModel.TallRate);
            cameraManager.PlayOverAnimation(DressCamera.AnimeType.Fanser, resultMyUnitResourceData.FanserData.CameraMotion, false);
            cameraManager.MainDressCamera.Settings.UpdateBloomIntensity(LiveCameraSettings.BloomType.Normal);
            cameraManager.MainDressCamera.Settings.enabled = true;
            cameraManager.MainDressCamera.Pause();
            // A fixed light pose for the result; UpdateShadow must follow so the model's shadow
            // uses the new light position.
            light.localPosition = new Vector3(0f, 4f, 14f);
            light.localEulerAngles = new Vector3(340f, 0f, 0f);
            unitManager.ActionModel.UpdateShadow(light);

            if (resultMyUnitResourceData.FanserData.HasMike) {
                unitManager.ActionModel.ShowMike();
            } else {
                unitManager.ActionModel.HideMike();
            }

            unitManager.ActionModel.MyMotionController.OverrideMotion(CharacterMotions.Body.Fanser, resultMyUnitResourceData.FanserData.BodyMotion);
            unitManager.ActionModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.Fanser);
            // A per-character AnimationClip face motion takes priority; when FaceMotion returns
            // null, each FaceMotionDatas entry is played as its own coroutine instead.
            if (resultMyUnitResourceData.FaceMotion != null) {
                unitManager.ActionModel.MyMotionController.OverrideMotion(CharacterMotions.Facial.Custom, resultMyUnitResourceData.FaceMotion);
                unitManager.ActionModel.MyMotionController.PlayCustomFacialMotion();
            } else {
                foreach(SpecialEffect.FaceMotionData data in resultMyUnitResourceData.FanserData.FaceMotionDatas) {
                    StartCoroutine(effect.PlayFacial(unitManager.ActionModel, data));
                }
            }
            // Speed 0 holds the body motion on its first frame until PlayResult sets it back to 1.
            unitManager.ActionModel.MyMotionController.MyAnimator.speed = 0f;

            // Opponent data is read only when losing, so LoadOpponentData must have completed only
            // in that case.
            if (isLoose) {
                unitManager.OpponentModel.MyMotionController.OverrideMotion(CharacterMotions.Body.Fanser, resultOpponentResourceData.FanserData.BodyMotion);
                unitManager.OpponentModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.Fanser);
                if (resultOpponentResourceData.FaceMotion != null) {
                    unitManager.OpponentModel.MyMotionController.OverrideMotion(CharacterMotions.Facial.Custom, resultOpponentResourceData.FaceMotion);
                    unitManager.OpponentModel.MyMotionController.PlayCustomFacialMotion();
                } else {
                    foreach (SpecialEffect.FaceMotionData data in resultOpponentResourceData.FanserData.FaceMotionDatas) {
                        StartCoroutine(effect.PlayFacial(unitManager.OpponentModel, data));
                    }
                }
                unitManager.OpponentModel.MyMotionController.MyAnimator.speed = 0f;
            }

            // IsReadyResult is set whether or not the binding succeeded; a failure is only logged.
            LoaderManager.LoadCpkData(CRI.Adx2.BinderType.Music, resultMyUnitResourceData.SoundPath, resultMyUnitResourceData.SoundName, (isSucceeded) => {
                if(!isSucceeded) {
                    VELBEVEX.LHDebug.LogError("Fanser voice binding...");
                }
                IsReadyResult = true;
            });
        }




        /// <summary>
        /// リザルトを再生する
        /// </summary>
        /// <param name="unitManager">ユニットマネージャー</param>
        /// <param name="cameraManager">カメラマネージャー</param>
        /// <param name="effect">エフェクトコントローラー</param>
        public void PlayResult(UnitManager unitManager, CameraManager cameraManager, EffectController effect) {
            unitManager.ActionModel.MyMotionController.MyAnimator.speed = 1f;
            // The opponent animator is resumed even when the player did not lose.
            unitManager.OpponentModel.MyMotionController.MyAnimator.speed = 1f;
            cameraManager.MainDressCamera.ResumeSpeed();

            // Every listed 2D and 3D effect runs as a separate coroutine on this component.
            foreach(SpecialEffect.Effect2D data in resultMyUnitResourceData.FanserData.Effect2DList) {
                StartCoroutine(effect.PlayEffect2D(data));
            }

            foreach (SpecialEffect.Effect3D data in resultMyUnitResourceData.FanserData.Effect3DList) {
                StartCoroutine(effect.PlayEffect3D(cameraManager, unitManager.ActionModel, data));
            }

            //Voice
            StartCoroutine(effect.PlayVoice(resultMyUnitResourceData.FanserData.VoiceDelayTime, resultMyUnitResourceData.SoundName, resultMyUnitResourceData.VoiceFileName));
            //Se
            for(int i = 0; i < resultMyUnitResourceData.FanserData.SeDelayTimes.Count; i++) {
                // SE file names combine the Id parsed from the asset string with a 1-based index,
                // so Id 911 with two delays gives files for (911, 1) and (911, 2), each played
                // after its matching delay.
                string assetName = string.Format(GameMaster.GetData<AssetName>().FanserSeFileFormat, resultMyUnitResourceData.Id, i+1);
                StartCoroutine(effect.PlaySe(resultMyUnitResourceData.FanserData.SeDelayTimes[i], resultMyUnitResourceData.SoundName, assetName));
            }
            // DelayTime comes from MonoBehaviourExtension; with the default 3.5 seconds,
            // IsResultFinished turns true 3.5 seconds after PlayResult starts, independent of when
            // effects or sounds end.
            this.DelayTime(waitForEndTime, () => {
                IsResultFinished = true;
            });
        }




        /// <summary>
        /// Clears the static data shared by all instances, so after this object is destroyed both
        /// Load methods must run again before the next ReadyResult.
        /// </summary>
        void OnDestroy() {
            if(resultMyUnitResourceData != null) {
                resultMyUnitResourceData = null;
            }
            if(resultOpponentResourceData != null) {
                resultOpponentResourceData = null;
            }
        }
        #endregion




        #region インナークラス
        /// <summary>
        /// リザルトデータ
        /// </summary>
        private class ResultResourceData {
            #region プライベートメンバ変数
            /// <summary>
            /// Holds one unit's asset and sound names and, once LoadFanserData succeeds, the loaded
            /// FanserData; the sound fields stay empty for the opponent.
            /// </summary>
            private int id;
            private string assetPath;
            private string assetName;
            private string soundPath;
            private string soundName;
            private string voiceFileName;
            private FanserData assetData;
            private GameUnit.Name charaType;
            #endregion




            #region コンストラクタ
            /// <summary>
            /// リザルトデータを作る
            /// </summary>
            /// <param name="id">ID</param>
            /// <param name="charaType">キャラクタータイプ</param>
            /// <param name="assetPath">アセットパス</param>
            /// <param name="assetName">アセット名</param>
            /// <param name="soundPath">サウンドパス</param>
            /// <param name="soundName">サウンド名</param>
            /// <param name="voiceFileName">ボイスファイル名</param>
            public ResultResourceData(int id, GameUnit.Name charaType, string assetPath, string assetName, string soundPath = "", string soundName = "", string voiceFileName = "") {
                this.id = id;
                this.charaType = charaType;
                this.assetPath = assetPath;
                this.assetName = assetName;
                this.soundPath = soundPath;
                this.soundName = soundName;
                this.voiceFileName = voiceFileName;
            }
            #endregion




            #region パブリックプロパティ
            /// <summary>
            /// ID
            /// </summary>
            public int Id {
                get {
                    return id;
                }
            }



            /// <summary>
            /// アセットパス
            /// </summary>
            public string AssetPath {
                get {
                    return assetPath;
                }
            }



            /// <summary>
            /// アセット名
            /// </summary>
            public string AssetName {
                get {
                    return assetName;
                }
            }



            /// <summary>
            /// サウンドパス
            /// </summary>
            public string SoundPath {
                get {
                    return soundPath;
                }
            }



            /// <summary>
            /// サウンド名
            /// </summary>
            public string SoundName {
                get {
                    return soundName;
                }
            }


            /// <summary>
            /// ボイスファイル名
            /// </summary>
            public string VoiceFileName {
                get {
                    return voiceFileName;
                }
            }



            /// <summary>
            /// ファンサデータ
            /// </summary>
            public FanserData FanserData {
                get {
                    return assetData;
                }
            }



            /// <summary>
            /// 表情用モーションデータ
            /// </summary>
            public AnimationClip FaceMotion {
                get {
                    // Indexes FaceMotions by the character's enum value minus one; with value 3
                    // and only two clips, 2 >= 2 gives null and callers fall back to
                    // FaceMotionDatas. It reads assetData, so the load must have completed first.
                    return charaType.GetHashCode() - 1 >= assetData.FaceMotions.Count ? null : assetData.FaceMotions[charaType.GetHashCode() - 1];
                }
            }
            #endregion




            #region パブリックメソッド
            /// <summary>
            /// ファンサデータを読み込む
            /// </summary>
            public void LoadFanserData(Action<bool> finished) {
                // On a null asset, assetData keeps its previous value and finished receives false.
                LoaderManager.LoadData<FanserData>(assetPath, this.assetName, (assetName, asset) => {
                    bool isSucceeded = false;
                    if(asset != null) {
                        assetData = asset;
                        isSucceeded = true;
                    } 
                    if(finished != null) {
                        finished.Invoke(isSucceeded);
                    }
                });
            }




            /// <summary>
            /// Drops the reference to the loaded FanserData when the instance is finalized.
            /// </summary>
            ~ResultResourceData() {
                if(assetData != null) {
                    assetData = null;
                }
            }
            #endregion
        }
        #endregion




        #region プライベート変数
        /// <summary>
        /// 負けた場合の行動モデルの表示位置
        /// </summary>
        [SerializeField]
        private Transform loserTransWhenLoose;

        /// <summary>
        /// 負けた場合の相手の表示位置
        /// </summary>
        [SerializeField]
        private Transform winnerTransWhenLoose;
        #endregion




        #region プライベート静的変数
        /// <summary>
        /// リザルト用マイユニットリソースデータ
        /// </summary>
        private static ResultResourceData resultMyUnitResourceData;


        /// <summary>
        /// リザルト用相手ユニットリソースデータ
        /// </summary>
        private static ResultResourceData resultOpponentResourceData;
        #endregion




        #region プライベート定数
        /// <summary>
        /// バトル用ファンサアセット名フォマット
        /// </summary>
        private const string battleFanserFormat = "9{0}{1}";
        #endregion




        #region プライベートメンバ変数
        /// <summary>
        /// 負けているかどうか
        /// </summary>
        private bool isLoose;

        /// <summary>
        /// リザルトが終了するまで待機する時間
        /// </summary>
        [SerializeField]
        private float waitForEndTime = 3.5f;
        #endregion




        #region プライベートメソッド
        /// <summary>
        /// Sets the same flag that PlayResult's delayed callback sets.
        /// </summary>
        private void FinishResult() {
            IsResultFinished = true;
        }
        #endregion
    }
}
