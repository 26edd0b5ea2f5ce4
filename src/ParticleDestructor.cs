/*
 * Destroys its GameObject on the first frame in which no ParticleSystem on it or its children is
 * playing, or when a renderer on it goes out of view.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class ParticleDestructor : MonoBehaviour
{
    void Start()
    {
        this.UpdateAsObservable()
            .Select(_ => gameObject.GetComponentsInChildren<ParticleSystem>())
            .Where( (ParticleSystem[] particles) =>
            {
                // With no particle systems the array is empty and this stays true, so the object
                // goes on its first Update.
                bool isAllStop = true;

                foreach (var p in particles)
                {
                    if (p.isPlaying)
                    {
                        isAllStop = false;
                        break;
                    }
                }
                return isAllStop;
            })
            .Subscribe(_ => Destroy(gameObject))
            .AddTo(gameObject);
    }

    /// <summary>
    /// 画面外に出たら削除する
    /// </summary>
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
