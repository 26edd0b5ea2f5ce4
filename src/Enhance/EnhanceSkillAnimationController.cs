/*
 * Runs the card enhancement effect. Set assigns the card and material textures, enables a level
 * effect and shows or hides a stamp. Play waits waitTime seconds, then starts the animator state
 * with a sound and particles, and PlayEnd jumps that state to its end. Start watches the animator
 * every frame and destroys the particle objects once the state has run to its end. OnDestroy
 * releases particles, level effects and textures. IsPlayEnd is set from the completion callback
 * and also stops a delayed Play from starting.
 */
using System;
using AnimatorExtension;
using CRI.Adx2;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Enhance
{
	public class EnhanceSkillAnimationController : MonoBehaviour
	{
		private const string enhanceAnimState = "CardEnhanceAnim";

		[SerializeField] private System.Collections.Generic.List<RawImage> materialIconList;
		[SerializeField] private RawImage cardIcon;
		[SerializeField] private Animator animator;
		[SerializeField] private System.Collections.Generic.List<GameObject> levelParticles;
		[SerializeField] private ParticleSystem[] particles;
		[SerializeField] private float waitTime;
		[SerializeField] private Image stampImage;

		/// <summary>
		/// Guards PlayEndSe so the end sound plays at most once per instance, however often PlayEnd
		/// is called.
		/// </summary>
		private bool isPlayedEndse = false;

		/// <summary>
		/// スキルアニメーション制御対象コンポーネント
		/// </summary>
		public Animator EnhanceAnimator { get { return this.animator; } }

		/// <summary>
		/// 演出が終了したら
		/// </summary>
		public bool IsPlayEnd { get; set; }

		private void Start()
		{
			// アニメーション停止タイミングを監視する
			this.UpdateAsObservable()
				.Where(_ => {
					var currentState = this.EnhanceAnimator.GetCurrentAnimatorStateInfo(0);
					// normalizedTime reaches 1 when the state has played through once, and Take(1)
					// below ends the watch after the first frame that matches.
					return currentState.IsName(enhanceAnimState) &&
							this.EnhanceAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
				})
				.Take(1)
				.Subscribe(_ => {
					// 合成エフェクト削除
					for (var i = 0; i < this.particles.Length; i++)
					{
						if (this.particles[i] != null && this.particles[i].gameObject != null)
						{
							Destroy(this.particles[i].gameObject);
							// Slots are nulled so OnDestroy skips objects that were already
							// destroyed here.
							this.particles[i] = null;
						}
					}
				}).AddTo(gameObject);
		}

		private void OnDestroy()
		{
			// 合成エフェクト削除
			for (var i = 0; i < this.particles.Length; i++)
			{
				if (this.particles[i] != null && this.particles[i].gameObject != null)
				{
					UnityEngine.Object.Destroy(this.particles[i].gameObject);
					this.particles[i] = null;
				}
			}

			// レベル解放エフェクトも
			for (var i = 0; i < this.levelParticles.Count; i++)
			{
				if (this.levelParticles[i] != null)
				{
					// levelParticles holds GameObjects, so the element itself is destroyed, unlike
					// the particles array where each component's gameObject is destroyed.
					UnityEngine.Object.Destroy(this.levelParticles[i]);
				}
			}

			// 素材画像は開放
			for (var i = 0; i < this.materialIconList.Count; i++)
			{
				this.materialIconList[i].texture = null;
			}
			this.materialIconList.Clear();

			// カード画像は開放
			this.cardIcon.texture = null;
		}

		/// <summary>
		/// 演出を再生する
		/// </summary>
		public void Play()
		{
			// 一定タイミングになったら演出を再生する
			Observable.Interval(TimeSpan.FromSeconds(this.waitTime)).Take(1).Subscribe(_ =>
			{
				// Interval with Take(1) fires once after waitTime seconds. If IsPlayEnd is already
				// true by then, the animation, sound and particles are all skipped.
				if (!this.IsPlayEnd)
				{
					this.StartCoroutine(this.EnhanceAnimator.Play(enhanceAnimState, () =>
					{
						// Set from the completion callback, so callers can poll IsPlayEnd to learn
						// that the state has finished.
						this.IsPlayEnd = true;
					}, 0, 0f, 1f));

					// スキル強化演出再生時のSE
					SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_cardenhance_01, false);

					// エフェクト再生
					foreach (var effect in this.particles)
					{
						// Play(true) also starts child particle systems.
						effect.Play(true);
					}
				}
			}).AddTo(gameObject);
		}

		/// <summary>
		/// 演出を過ぎたところまで再生する
		/// </summary>
		public void PlayEnd()
		{
			// Starts the state on layer 0 at normalized time 1, that is at its end, skipping the
			// animation.
			this.EnhanceAnimator.Play(enhanceAnimState, 0, 1);
			this.PlayEndSe();
		}

		/// <summary>
		/// 演出を過ぎたところを再生する時の音を鳴らす
		/// </summary>
		public void PlayEndSe()
		{
			if (this.isPlayedEndse == false)
			{
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cardenhance_02, false);
				this.isPlayedEndse = true;
			}
		}

		/// <summary>
		/// 強化結果のカードの見た目を設定
		/// </summary>
		/// <param name="cardIcon">カードのアイコン画像</param>
		/// <param name="materialTextures">素材のカードの画像のリスト</param>
		/// <param name="releaseSkillLevel">現在解放しているスキルレベル</param>
		public void Set(Texture2D cardIcon, Texture[] materialTextures, int releaseSkillLevel)
		{
			this.cardIcon.texture = cardIcon;

			var materialCount = materialTextures.Length;
			for (var i = 0; i < materialCount; i++)
			{
				// materialIconList needs at least as many entries as materialTextures. Set does
				// not turn off entries beyond the texture count. Separately, a level effect is
				// enabled only from releaseSkillLevel 2, at index releaseSkillLevel - 2, so level
				// 3 uses levelParticles[1].
				this.materialIconList[i].texture = materialTextures[i];
				this.materialIconList[i].gameObject.SetActive(true);
			}

			// スキルレベルに応じてエフェクトを変更する
			if (releaseSkillLevel >= 2)
			{
				// エフェクトを表示する
				this.levelParticles[releaseSkillLevel - 2].gameObject.SetActive(true);
			}

			// シリアルスタンプを表示する
			var sprite = SingletonClass<CardDataManager>.Instance.GetBackStamp(new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard));
			if (sprite != null)
			{
				stampImage.sprite = sprite;
			}
			else
			{
				// Without a back stamp, the stamp image is hidden rather than left showing an
				// earlier sprite.
				stampImage.gameObject.SetActive(false);
			}
		}
	}
}
