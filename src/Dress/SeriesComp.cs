/*
 * Plays the series-complete scene on a character model. SetInstances and SetData supply the
 * camera, model and card data, LoadData fetches the asset and the sound package, and Play binds
 * the sound before running OnBindFinished. That coroutine drives the motions, camera, effects and
 * sounds on a fixed schedule, then fades out through StartAction and calls the end callback.
 * Release sets the shared seriesCompData to null, and the coroutine checks it after its waits, so
 * an early release stops the rest of the sequence. PlayId builds data for one ID and plays it once
 * the asset loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CRI.Adx2;
using Stage;

namespace Dress {
	public class SeriesComp : MonoBehaviour {

		[SerializeField] private EffectController effectController;
		[SerializeField] private StartAction startAction;

		#region private val

		private LiveSeriesComp.Data seriesCompData;
		private CharaModel actionModel;
		private CameraManager cameraManager;
		/// <summary>
		/// Stored by Play and invoked once, at the very end of OnBindFinished.
		/// </summary>
		private event Action EndEvent;

		#endregion

		public void SetInstances(CameraManager cameraManager, CharaModel model) {
			this.cameraManager = cameraManager;
			this.actionModel = model;
		}

		public void SetData(int seriesCompId, Card.Rarity rarity) {
			this.seriesCompData = new LiveSeriesComp.Data(seriesCompId, rarity);
		}

		/// <summary>
		/// Loading is asynchronous. assetData is filled only when the callback receives a non-null
		/// asset; a null asset calls errorEvent, which StartAction uses to skip this scene. The
		/// sound package download starts with no callbacks.
		/// </summary>
		public void LoadData(Action errorEvent) {
			LoaderManager.LoadData<SeriesCompleteData>(seriesCompData.assetPath, seriesCompData.assetName,
				(assetName, asset) => {
					if (asset != null) {
						seriesCompData.assetData = asset;
					}
					else {
						errorEvent();
						return;
					}
				}
			);

			LoaderManager.DownloadCpkData(seriesCompData.soundPath,
				null, null
			);
		}

		/// <summary>
		/// Hides the microphone and turns spring physics off; springs come back on one second into
		/// OnBindFinished. A failed sound bind is only logged, and the sequence still continues.
		/// </summary>
		public void Play(Action endEvent) {
			actionModel.HideMike();
			actionModel.SetSpringEnabled(false);

			EndEvent = endEvent;
			LoaderManager.LoadCpkData(BinderType.Music, seriesCompData.soundPath, seriesCompData.soundFileName,
				isSucceeded => {
					if (!isSucceeded) {
						VELBEVEX.LHDebug.LogError("Fanser voice binding...");
                    }

					StartCoroutine(OnBindFinished());
				}
			);
		}

		private IEnumerator OnBindFinished() {
			// Only when the rarity's integer value is 11 or more and the asset has a background
			// texture is the stage hidden and the texture shown as the background.
			if (11 <= (int)seriesCompData.rarity && seriesCompData.assetData.BgTexture != null) {
                SingletonMonoBehaviour<LiveStageMain>.Instance.Hide();
				effectController.SetBgTexture(seriesCompData.assetData.BgTexture);
            }

			actionModel.MyMotionController.OverrideMotion(CharacterMotions.Body.SeriesComp, seriesCompData.assetData.BodyMotion);
			// A facial motion on the data overrides the custom facial slot and plays as one clip.
			// Otherwise each FaceMotionData entry starts its own timed coroutine.
			if (seriesCompData.FaceMotion != null) {
				actionModel.MyMotionController.OverrideMotion(CharacterMotions.Facial.Custom, seriesCompData.FaceMotion);
			}
			actionModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.SeriesComp);

			if (seriesCompData.FaceMotion != null) {
				actionModel.MyMotionController.PlayCustomFacialMotion();
			} else {
				foreach (SpecialEffect.FaceMotionData facialMotionData in seriesCompData.assetData.FaceMotionDatas) {
					StartCoroutine(PlayFacial(facialMotionData));
				}
			}

			this.cameraManager.MainDressCamera.SetScale(actionModel.TallRate);

			// isComplete selects camera animation B and the completion sound with its voice;
			// otherwise animation A and the plain sound play. The 2D series animation plays only
			// when the run is complete and a LiveUI instance exists.
			if (!seriesCompData.isComplete) {
				cameraManager.PlayMainAnimation(DressCamera.AnimeType.SeriesCompA);
			} else {
				cameraManager.PlayMainAnimation(DressCamera.AnimeType.SeriesCompB);
			}

			if (seriesCompData.isComplete && SingletonMonoBehaviour<LiveUI>.Instance != null) {
				SingletonMonoBehaviour<LiveEffect2D>.Instance.PlaySeriesAnime();
			}

			foreach (SpecialEffect.Effect2D effect2D in seriesCompData.assetData.Effect2DList) {
				StartCoroutine(effectController.PlayEffect2D(effect2D));
			}
			foreach (SpecialEffect.Effect3D effect3D in seriesCompData.assetData.Effect3DList) {
				StartCoroutine(effectController.PlayEffect3D(cameraManager, actionModel, effect3D));
			}

			if (seriesCompData.isComplete) {
				StartCoroutine(effectController.PlayVoice(seriesCompData.assetData.VoiceDelayTime, seriesCompData.soundFileName));
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_seriescomp_04);
			} else {
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_seriescomp_00);
			}

			// Timeline from here: springs come back on after 1 second and the cheer plays, then a
			// further 1 second (incomplete) or 3 seconds (complete), then a 2-second fade. A
			// complete run therefore takes about 1+3+2 = 6 seconds before EndEvent.
			yield return new WaitForSeconds(1);

			actionModel.SetSpringEnabled(true);
			// Release may run during the wait, for example from StartAction.SetFinished, so null
			// data ends the coroutine here.
			if (seriesCompData == null) {
				yield break;
			}
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cheer_02);

			if (!seriesCompData.isComplete) {
				yield return new WaitForSeconds(1);
			} else {
				yield return new WaitForSeconds(3);
			}

			if (seriesCompData == null) {
				yield break;
			}
			startAction.HideSkip();
			yield return StartCoroutine(startAction.FadeOut(2.0f));
			// Release runs before EndEvent, so the callback sees the stage shown, the camera scale
			// reset and the data cleared.
			Release();

			EndEvent();
		}

		/// <summary>
		/// Undoes the sequence: destroys effects, hides the background, shows the stage and resets
		/// the camera scale and face. Each step checks its instance for null, so the method can run
		/// again from OnDestroy after an earlier release.
		/// </summary>
		public void Release() {
			effectController.Release();

			if (SingletonMonoBehaviour<LiveStageMain>.Instance != null) {
				SingletonMonoBehaviour<LiveStageMain>.Instance.Show();
			}
			if (cameraManager != null) {
				cameraManager.MainDressCamera.ResetScale();
			}

			if (actionModel != null) {
				actionModel.MyMotionController.PlayFacialMotion(CharacterMotions.Facial.Default, false);
			}

			if (seriesCompData != null) {
				seriesCompData = null;
			}
		}

		void OnDestroy() {
			Release();
		}
	
		/// Series comp id
		public void PlayId(int seriescompId, Action endEvent = null) {
			// Always uses SuperRare rarity. Unlike LoadData it never starts the sound download,
			// and if the asset fails to load, Play is never called.
			seriesCompData = new LiveSeriesComp.Data(seriescompId, Card.Rarity.SuperRare);
			LoaderManager.LoadData<SeriesCompleteData>(seriesCompData.assetPath, seriesCompData.assetName,
				(assetName, asset) => {
					if (asset != null) {
						seriesCompData.assetData = asset;
						Play(endEvent);
					}
				}
			);
		}

		/// <summary>
		/// Waits the entry's time, then plays its facial type on this component's model with false
		/// as the second argument.
		/// </summary>
		private IEnumerator PlayFacial(SpecialEffect.FaceMotionData motion) {
			yield return StartCoroutine(WaitForTime(motion.time));
			actionModel.MyMotionController.PlayFacialMotion(motion.type, false);
		}

		private IEnumerator WaitForTime(float delayTime) {
			yield return new WaitForSeconds(delayTime);
		}
	}
}
