/*
 * Hides its GameObject once none of the child particle systems is playing. The systems are
 * gathered whenever the object is enabled.
 */
using UnityEngine;

public class LiveEffect : MonoBehaviour
{
    ParticleSystem[] particles;

    private void OnEnable()
    {
        particles = gameObject.GetComponentsInChildren<ParticleSystem>();
    }

    private void Update()
    {
        var playingSelfParticle = false;

        foreach (var p in particles)
        {
            if (p.isPlaying)
            {
                playingSelfParticle = true;
                break;
            }
        }

        // With no particle systems, the object hides on its first Update.
        if (!playingSelfParticle) gameObject.SetActive(false);
    }
}
