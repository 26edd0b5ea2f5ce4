/*
 * Particle loop effect that also plays an animator state. Each particle system gets its own
 * material, emission and gravity come from the effect data, and the end is reported once the main
 * particle system stops playing.
 */
using UnityEngine;

public class MonitorEffectAnimeParticle : MonitorEffect
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private ParticleSystem mainParticle;

    [SerializeField]
    private ParticleSystem[] particles;

    void Update()
    {
        // Stop only halts the systems. The end callback runs here once the main system has
        // stopped, and again every frame after that.
        if (!mainParticle.isPlaying)
        {
            base.Stop();
        }
    }

    public override void Init(MonitorLoopEffectData effectData, float startTime)
    {
        foreach (var item in particles)
        {
            var material = GetMonitorMaterial(effectData.MatType);
            item.gameObject.GetComponent<Renderer>().sharedMaterial = material;
            materials.Add(material);
        }

        UpdateEffect(effectData, startTime);
    }

    public override void Stop()
    {
        foreach (var item in particles)
        {
            item.Stop();
        }
    }

    public override void FadeOut()
    {
        SetDestroyEvent();
        Stop();
    }

    public override void UpdateEffect(MonitorLoopEffectData effectData, float startTime)
    {
        base.UpdateEffect(effectData, startTime);

        var mainEmmit = mainParticle.emission;
        mainEmmit.rate = new ParticleSystem.MinMaxCurve(effectData.Density);
        foreach (var item in particles)
        {
            item.gravityModifier = effectData.Speed.y;
        }
        // startTime is in seconds into the named state on layer 0.
        animator.PlayInFixedTime(effectData.AnimeName, 0, startTime);
    }
}
