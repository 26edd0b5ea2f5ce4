/*
 * One pooled tap effect that plays one particle system chosen by id. If the effect starts while
 * time is stopped, it is rewound and then advanced by hand through UpdateEffect using unscaled
 * elapsed time; otherwise it plays normally. Stop just deactivates the object.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour
{
    [SerializeField] private ParticleSystem[] particles;
    private float startTime;
    private float prevTime;
    private int effectId;

    public float StartTime
    {
        set
        {
            startTime = value;
        }

        get
        {
            return startTime;
        }
    }
    
    public bool IsStopEffect
    {
        get
        {
            return isStopEffect;
        }
    }

    private bool isStopEffect;

    public void Play(int effectId)
    {
        this.effectId = effectId;

        this.gameObject.SetActive(true);
        startTime = Time.unscaledTime;
        prevTime = 0f;

        isStopEffect = (0f == Time.timeScale);
        if (isStopEffect)
        {
            // Simulate with restart true and zero time rewinds the system, ready for manual
            // stepping.
            particles[this.effectId].Simulate(0f, true, true);
        }
        else
        {
            particles[this.effectId].Play();
        }
    }
    
    public void UpdateEffect(float time)
    {
        // Advances by the time since the last call, without restarting. Elapsed times of 0.1 and
        // then 0.25 advance the system by 0.1 and then 0.15.
        float simulateTime = time - prevTime;
        particles[effectId].Simulate(simulateTime, true, false);

        prevTime = time;
    }

    public void Stop()
    {
        this.gameObject.SetActive(false);
    }
}
