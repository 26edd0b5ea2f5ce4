/*
 * Creates a cube and samples its per-frame Update stream every 30 frames, logging each sample.
 * Destroying the cube after three seconds completes the stream, which logs "destroy".
 */
using UnityEngine;
using UniRx.Triggers; // need UniRx.Triggers namespace
using System;

namespace UniRx.Examples
{
    public class Sample02_ObservableTriggers : MonoBehaviour
    {
        void Start()
        {
            // Observable Components triggers as Observable.

            var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);

            cube.AddComponent<ObservableUpdateTrigger>()
                .UpdateAsObservable()
                .SampleFrame(30)
                .Subscribe(x => Debug.Log("cube"), () => Debug.Log("destroy"));

            Destroy(cube, 3f);
        }
    }
}
