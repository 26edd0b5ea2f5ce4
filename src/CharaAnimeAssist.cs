/*
 * Takes speed and particle messages on a character object, applying the speed to the Animator and
 * playing particles either through LiveEffect2D or at the model's head.
 */
using UnityEngine;

/// <summary>
/// キャラアニメーション補助
/// </summary>
[RequireComponent(typeof(CharaModel))]
[RequireComponent(typeof(Animator))]
public class CharaAnimeAssist : MonoBehaviour {
	private CharaModel model;
	private Animator animator;

	private void Awake() {
		model = gameObject.GetComponent<CharaModel>();
		animator = gameObject.GetComponent<Animator>();
	}

	/// <summary>
	/// スピード変更受取
	/// </summary>
	/// <param name="speed"></param>
	private void OnChangeSpeed(float speed) {
		animator.speed = speed;
	}

	/// <summary>
	/// 2Dパーティクル再生受取
	/// </summary>
	/// <param name="particle"></param>
	private void OnPlay2DParticle(ParticleSortingLayer particle) {
		LiveEffect2D.Instance.Play(particle, Vector3.zero);
	}

	/// <summary>
	/// 顔パーティクル再生受取
	/// </summary>
	/// <param name="particle"></param>
	private void OnPlayFaceParticle(ParticleSortingLayer particle) {
		// The particle is spawned at the head's position and rotation, then parented to it so it
		// follows the head.
		var obj = Instantiate(particle, model.HeadTarget.position, model.HeadTarget.rotation) as ParticleSortingLayer;
		obj.transform.SetParent(model.HeadTarget);
	}
}
