/*
 * Runs timed effects for a dress-room sequence as coroutines: each Play method waits its delay,
 * then plays a facial motion, a sound or a spawned effect. Spawned 2D and 3D effects are cloned
 * from a prefab and given a fresh material loaded from Resources by type name. They are recorded
 * in cloneObjs so Release can destroy them, while Init only empties that list. The background is a
 * serialized SpecialEffectBg that SetBgTexture turns on and ReleaseBg turns off, and IsBgAction
 * reports its active state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CRI.Adx2;

namespace Dress {
	public class EffectController : MonoBehaviour {

		[SerializeField] private SpecialEffectBg bg;

		#region private val

		/// <summary>
		/// Filled with the effect's matType name to form the Resources path. The loaded material is
		/// then instantiated, so each clone gets its own copy.
		/// </summary>
		private readonly string materialNameFormat = "SpecialEffect/{0}";

		/// <summary>
		/// Every clone spawned by PlayEffect2D or PlayEffect3D, kept so Release can destroy any
		/// that are still present.
		/// </summary>
		private List<SpecialEffect> cloneObjs = new List<SpecialEffect>();

		#endregion

		public bool IsBgAction {
			get { return bg.gameObject.activeSelf; }
		}

		/// <summary>
		/// Empties the clone list only; objects already spawned are not destroyed here.
		/// </summary>
		public void Init() {
			cloneObjs.Clear();
		}

		public void SetBgTexture(Texture tex) {
            bg.SetTexture(tex);
			bg.gameObject.SetActive(true);
		}

		public void ReleaseBg() {
			bg.gameObject.SetActive(false);
		}

		public IEnumerator PlayFacial(CharaModel model, SpecialEffect.FaceMotionData motion) {
			yield return StartCoroutine(WaitForTime(motion.time));
			model.MyMotionController.PlayFacialMotion(motion.type, false);
		}

        /// <summary>
        /// Unlike the FaceMotionData overload, this one calls the single-argument PlayFacialMotion
        /// and then sets eye tracking from isFollowEye.
        /// </summary>
        public IEnumerator PlayFacial(CharaModel model, SpecialEffect.NewFacialData facialData) {
			yield return StartCoroutine(WaitForTime(facialData.time));
			model.MyMotionController.PlayFacialMotion(facialData.facialType);
			model.SetEyeTarget(facialData.isFollowEye);
        }

		public IEnumerator PlayEffect2D(SpecialEffect.Effect2D effect) {
			yield return StartCoroutine(WaitForTime(effect.delayTime));
			SpecialEffect clone = UnityEngine.Object.Instantiate(effect.effect) as SpecialEffect;
			Material material = UnityEngine.Object.Instantiate(Resources.Load<Material>(string.Format(materialNameFormat, effect.matType.ToString()))) as Material;
			clone.transform.SetParent(transform);
			clone.transform.localPosition = effect.pos;
			clone.SetMaterial(material, effect.tex);

			// delayTime has already been waited out above and is passed on to PlayEffect as well.
			clone.PlayEffect(effect.delayTime);

			cloneObjs.Add(clone);

			// A playTime of zero or less leaves the effect running until Release destroys it.
			// Otherwise the effect is stopped after that many seconds, unless Unity's null check
			// shows it was destroyed in the meantime.
			if (0 < effect.playTime) {
				yield return StartCoroutine(WaitForTime(effect.playTime));
				if (clone != null) {
					clone.Stop();
				}
			}
		}

		public IEnumerator PlayEffect3D(CameraManager cameraManager, CharaModel model, SpecialEffect.Effect3D effect) {
			yield return StartCoroutine(WaitForTime(effect.delayTime));
			SpecialEffect clone = UnityEngine.Object.Instantiate(effect.effect) as SpecialEffect;
			Vector3 effectPos = effect.pos;
			Transform target = null;
			// None adds the model's world position to the offset and leaves target null. The other
			// types pick a model point or the camera target. A value not listed here also leaves
			// target null, with no model offset.
			switch (effect.targetType) {
				case SpecialEffect.ModelTargetType.None:
					effectPos += model.transform.position;
					break;
				case SpecialEffect.ModelTargetType.Main:
					target = model.MainTarget;
					break;
				case SpecialEffect.ModelTargetType.Lip:
					target = model.LipTarget;
					break;
				case SpecialEffect.ModelTargetType.RightHand:
					target = model.RightFingerTarget;
					break;
				case SpecialEffect.ModelTargetType.LeftHand:
					target = model.LeftFingerTarget;
					break;
				case SpecialEffect.ModelTargetType.Camera:
					target = cameraManager.CameraTarget;
					break;
				case SpecialEffect.ModelTargetType.Hip:
					target = model.HipTarget;
					break;
			}

			// Constrained effects are parented to the target and follow it, with pos and rot read
			// as local values. Unconstrained effects are placed once in world space at target
			// position plus pos; for example, a target at (0,1,0) with pos (0,0.5,0) gives
			// (0,1.5,0).
			if (effect.isConstraint) {
				clone.transform.SetParent(target);
				clone.transform.localPosition = effectPos;
				clone.transform.localEulerAngles = effect.rot;
			} else {
				Vector3 targetPos = target == null ? Vector3.zero : target.position;
				clone.transform.position = targetPos + effectPos;
				clone.transform.eulerAngles = effect.rot;
			}

			Material material = UnityEngine.Object.Instantiate(Resources.Load<Material>(string.Format(materialNameFormat, effect.matType.ToString()))) as Material;
			clone.SetMaterial(material, effect.tex);

			clone.PlayEffect(effect.delayTime);

			cloneObjs.Add(clone);

			// Uses 0.01 as the threshold instead of the 2D method's zero, so a play time such as
			// 0.005 counts as endless.
			if (0.01f < effect.playTime) {
				yield return StartCoroutine(WaitForTime(effect.playTime));
				if (clone != null) {
					clone.Stop();
				}
			}
		}

		/// <summary>
		/// The two-argument overloads pass only the cue name to PlayCpk; the three-argument ones
		/// also pass the sheet name.
		/// </summary>
		public IEnumerator PlayVoice(float delayTime, string voiceName) {
			yield return StartCoroutine(WaitForTime(delayTime));
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.VOICE, voiceName);
		}
		public IEnumerator PlayVoice(float delayTime, string sheetName, string voiceName) {
			yield return StartCoroutine(WaitForTime(delayTime));
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.VOICE, sheetName, voiceName);
		}

		public IEnumerator PlaySe(float delayTime, string seName) {
			yield return StartCoroutine(WaitForTime(delayTime));
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.SE, seName);
		}
		public IEnumerator PlaySe(float delayTime, string sheetName, string seName) {
			yield return StartCoroutine(WaitForTime(delayTime));
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.SE, sheetName, seName);
		}

		/// <summary>
		/// WaitForSeconds runs on scaled time, so a change to Time.timeScale also stretches or
		/// shrinks these delays.
		/// </summary>
		private IEnumerator WaitForTime(float delayTime) {
			yield return new WaitForSeconds(delayTime);
		}

		/// <summary>
		/// Hides the background, then destroys each recorded clone and clears the list, so a later
		/// call has nothing left to destroy.
		/// </summary>
		public void Release() {
			ReleaseBg();

			foreach (SpecialEffect obj in cloneObjs) {
				if (obj.gameObject != null) {
					GameObject.Destroy(obj.gameObject);
				}
			}
			cloneObjs.Clear();
		}
	}
}
