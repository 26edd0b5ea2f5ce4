/*
 * Plays the enhancement animation for one card. Set assigns the card texture, the material icons
 * and a level particle; Play starts the animator state and particles after waitTime; PlayEnd jumps
 * the state to its end. IsPlayEnd is shared with the caller, which sets it to skip the animation
 * and reads it to learn that the animation finished. Particles are destroyed once the state
 * reaches its end, and OnDestroy clears the rest.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using AnimatorExtension;

public class EnhanceEffectController : MonoBehaviour
{
    /// <summary>強化アニメーションのステート名</summary>
    private const string enhanceAnimState = "CardEnhanceAnim";

    /// <summary>演出で表示する素材アイコン</summary>
    [SerializeField]
    private List<Image> materialIconList;
    /// <summary>強化するカードの画像</summary>
    [SerializeField]
    private RawImage cardIcon;
    /// <summary>演出再生用のアニメータ</summary>
    [SerializeField]
    private Animator animator;

    /// <summary>解放されたレベルによって出現させるパーティクル</summary>
    [SerializeField]
    private List<GameObject> levelParticles;
    /// <summary>強化時と強化後決定時の特殊エフェクト</summary>
    [SerializeField]
    private ParticleSystem[] particles;

    [SerializeField]
    private float waitTime;

    public Animator EnhanceAnimator { get { return animator; } }

	/// <summary>
	/// Set true by the animation's completion callback or by the caller on a tap; if it is already
	/// true, Play doesn't start the animation.
	/// </summary>
	public bool IsPlayEnd { get; set; }

    private void Start()
    {
        // Watches each frame for the enhance state on layer 0 reaching normalized time 1, which
        // also happens after PlayEnd, then destroys the special particles once.
        this.UpdateAsObservable().Where(_ => EnhanceAnimator.GetCurrentAnimatorStateInfo(0).IsName(enhanceAnimState) && EnhanceAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1).Take(1).Subscribe(_ =>
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                if (particles[i] != null && particles[i].gameObject != null)
                {
                    Object.Destroy(particles[i].gameObject);
                }
            }
        })
        .AddTo(gameObject);
    }
    private void OnDestroy()
    {
        for (int i = 0; i < particles.Length; ++i)
        {
            if (particles[i] != null && particles[i].gameObject != null)
            {
                Object.Destroy(particles[i].gameObject);
            }
        }

        for (int i = 0; i < levelParticles.Count; ++i)
        {
            if (levelParticles[i] != null)
            {
                Object.Destroy(levelParticles[i]);
            }
        }

        for (int i = 0; i < materialIconList.Count; ++i)
        {
            materialIconList[i].sprite = null;
        }

        materialIconList.Clear();

        cardIcon.texture = null;

    }
    /// <summary>演出再生</summary>
    public void Play()
    {
        // Delays the start by waitTime; a skip during that wait leaves the animation and particles
        // unplayed.
        Observable.Interval(System.TimeSpan.FromSeconds(waitTime)).Take(1).Subscribe(_ =>
        {
            if (!IsPlayEnd)
            {
                StartCoroutine(EnhanceAnimator.Play(enhanceAnimState,() =>
                {
                    IsPlayEnd = true;
                }));

                foreach (var particle in particles) { particle.Play(true); }
            }
        })
        .AddTo(gameObject);
    }
	/// <summary>演出終了時</summary>
	public void PlayEnd()
	{
		// Jumps layer 0 to the end of the enhance state, normalized time 1.
		EnhanceAnimator.Play(enhanceAnimState, 0, 1.0f);
	}
    /// <summary>演出に使うカード画像・素材・解放レベルをセット</summary>
    public void Set(Texture2D cardIcon, Sprite[] materialSprites, int releaseSkillLevel)
    {
        this.cardIcon.texture = cardIcon;

        int materialCount = materialSprites.Length;
        for (int i = 0; i < materialCount; ++i)
        {
            materialIconList[i].sprite = materialSprites[i];
            materialIconList[i].gameObject.SetActive(true);
        }

        // Level particles begin at level 2: level 2 uses index 0 and level 5 index 3, while level
        // 1 shows none; materialIconList needs at least as many entries as materialSprites.
        if (releaseSkillLevel >= 2)
        {
            levelParticles[releaseSkillLevel - 2].gameObject.SetActive(true);
        }
    }
}
