/*
 * Advances its ParticleSystem by real elapsed time each frame, so it keeps moving while
 * Time.timeScale is 0; OnEnable resets the clock so time spent disabled is not simulated in one
 * jump.
 */
using UnityEngine;

public class ParticleSystemAssist : MonoBehaviour
{
    double lastTime;

    ParticleSystem particle;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        float deltaTime = Time.realtimeSinceStartup - (float)lastTime;
        particle.Simulate(deltaTime, true, false);
        lastTime = Time.realtimeSinceStartup;
    }
}
