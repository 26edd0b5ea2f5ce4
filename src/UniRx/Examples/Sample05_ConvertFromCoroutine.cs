/*
 * Turns a WWW download into an observable string. The coroutine polls each frame until the
 * download finishes or is cancelled. It then sends either an error, or the text followed by
 * completion.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UniRx.Examples
{
    /// <summary>UnityEngine.WWW</summary>
    public class Sample05_ConvertFromCoroutine
    {
        public static IObservable<string> GetWWW(string url)
        {
            // convert coroutine to IObservable
            return Observable.FromCoroutine<string>((observer, cancellationToken) => GetWWWCore(url, observer, cancellationToken));
        }

        // cancellationToken is canceld on GameObject(attached cancelable-monobehaviour) is destroyed.
        static IEnumerator GetWWWCore(string url, IObserver<string> observer, CancellationToken cancellationToken)
        {
            var www = new UnityEngine.WWW(url);
            while (!www.isDone && !cancellationToken.IsCancellationRequested)
            {
                yield return null;
            }

            // Once cancelled, the coroutine sends nothing, not even OnCompleted.
            if (cancellationToken.IsCancellationRequested) yield break;

            // A non-null error becomes OnError, and no value is sent.
            if (www.error != null)
            {
                observer.OnError(new Exception(www.error));
            }
            else
            {
                observer.OnNext(www.text);
                observer.OnCompleted();
            }
        }
    }
}
