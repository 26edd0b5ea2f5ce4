/*
 * Shows ObservableWWW in five ways: a single GET, two requests chained one after the other, three
 * run together, progress reporting, and an HTTP error handled with CatchIgnore. Every result is
 * written to the Unity console.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UniRx.Examples
{
    public class Sample01_ObservableWWW : MonoBehaviour
    {
        void Start()
        {
            // ObservableWWWを使ったWWW通信のサンプル

            // 指定したURLを読み込み、先頭100文字をConsoleにLogする
            ObservableWWW.Get("http://google.co.jp/")
                .Subscribe(
                x => Debug.Log(x.Substring(0, 100)), // onResult
                ex => Debug.LogException(ex)); // onError

            // googleを読み込んでからbingを読み込み、結果を1行にまとめて表示
            var query = from google in ObservableWWW.Get("http://google.com/")
                        from bing in ObservableWWW.Get("http://bing.com/")
                        select new { google, bing }; // compose 2 results

            // The from/from query becomes a SelectMany, so the second request starts only after
            // the first has delivered its text.
            var d = query.Subscribe(x =>
            {
                Debug.Log(x.google.Substring(0, 100) + ":" + x.bing.Substring(0, 100));
            });

            // Disposing right after Subscribe ends the subscription before the requests can
            // deliver, so the callback above does not log.
            d.Dispose();

            // 3つのURLを並列に読み込み、揃ったら先頭100文字ずつConsoleにLogする
            var parallel = Observable.WhenAll(
                ObservableWWW.Get("http://google.com/"),
                ObservableWWW.Get("http://bing.com/"),
                ObservableWWW.Get("http://unity3d.com/")
                );

            parallel.Subscribe(xs =>
            {
                // WhenAll gives results in the order the sources were passed, not the order they
                // finished. Substring(0, 100) throws if a body is shorter than 100 characters.
                Debug.Log(xs[0].Substring(0, 100)); // google
                Debug.Log(xs[1].Substring(0, 100)); // bing
                Debug.Log(xs[2].Substring(0, 100)); // unity3d
            });

            // 進捗をConsoleにLogする
            var progressNotifier = new ScheduledNotifier<float>();
            // The notifier receives the progress values reported by the Get below.
            progressNotifier.Subscribe(x => Debug.Log(x));

            ObservableWWW.Get("http://google.com/", progress: progressNotifier)
                .Subscribe();

            // CatchIgnoreでWWWErrorExceptionを処理し、エラー内容とレスポンスヘッダをLogする
            ObservableWWW.Get("http://www.google.com/404")
               .CatchIgnore((WWWErrorException ex) =>
               {
                   // CatchIgnore handles only WWWErrorException and then completes the sequence.
                   // StatusCode is read only when a response exists.
                   Debug.Log(ex.RawErrorMessage);
                   if (ex.HasResponse)
                   {
                       Debug.Log(ex.StatusCode);
                   }
                   foreach (KeyValuePair<string, string> entry in ex.ResponseHeaders)
                   {
                       Debug.Log(entry.Key + ":" + entry.Value);
                   }
               })
               .Subscribe();
        }
    }
}
