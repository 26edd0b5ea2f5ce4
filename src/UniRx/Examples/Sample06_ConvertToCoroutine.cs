/*
 * Runs a coroutine that waits on observables through StartAsCoroutine, whose callback keeps each
 * value as it arrives.
 */
using System.Collections;
using UnityEngine;

namespace UniRx.Examples
{
    public class Sample06_ConvertToCoroutine : MonoBehaviour
    {
        void Start()
        {
            this.StartCoroutine(ComplexCoroutineTest());
        }

        IEnumerator ComplexCoroutineTest()
        {
            yield return new WaitForSeconds(1);

            int v = 0;
            // Range(1, 10) emits 1 through 10, so v is 10 when it is logged.
            yield return Observable.Range(1, 10).StartAsCoroutine(x => v = x); // StartAsCoroutine
            Debug.Log(v); // useful CoroutineVersion async-await.

            yield return new WaitForSeconds(3);

            // Return emits the single value 100, so v becomes 100.
            yield return Observable.Return(100).StartAsCoroutine(x => v = x);
            Debug.Log(v);
        }

        IEnumerator LazyTaskTest()
        {
            var task = Observable.Start(() => 100).ToLazyTask();
            yield return task.Start();
            Debug.Log(task.Result);
        }
    }
}
