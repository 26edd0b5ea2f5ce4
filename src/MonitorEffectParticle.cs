/*
 * Particle loop effect with one material and texture slot per particle system. UpdateEffect
 * restarts the systems at startTime, and the end is reported once the main system stops playing.
 */
using UnityEngine;

public class MonitorEffectParticle : MonitorEffect
{
    [SerializeField]
    private ParticleSystem mainParticle;

    [SerializeField]
    private ParticleSystem[] particles;

    void Update()
    {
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

    public override int GetTextureNum()
    {
        return particles.Length;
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
            // Simulate restarts each system and advances it by startTime seconds, so the 2 passed
            // by Monitor.Initialize starts the effect as if it had already run for two seconds.
            // The false argument limits this to the system itself.
            item.Simulate(startTime, false); // 親が動いてるとだめ
            item.Play(false); // 親が止まってると
            item.gravityModifier = effectData.Speed.y;
        }
    }
}
