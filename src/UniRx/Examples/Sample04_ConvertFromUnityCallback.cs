using UnityEngine;

namespace UniRx.Examples
{
    /// <summary>
    /// Convert .NET Event/C# Event/UnityEvent -> IObservable
    /// </summary>
    public class Sample04_ConvertFromUnityCallback : MonoBehaviour
    {
        class LogCallback
        {
            public string Condition;
            public string StackTrace;
            public LogType LogType;
        }

        /// <summary>
        /// convert from static event as IObservable(no require dispose)
        /// </summary>
        static class LogHelper
        {
            /// <summary>
            /// Adds a handler to logMessageReceived on subscribe and removes it on dispose. Each
            /// subscriber gets its own handler.
            /// </summary>
            public static IObservable<LogCallback> LogCallbackAsObservable()
            {
                // System.Action<T> is(string condition, string stackTrace, LogType type)
                return Observable.FromEvent<Application.LogCallback, LogCallback>(
                    h => (condition, stackTrace, type) => h(new LogCallback { Condition = condition, StackTrace = stackTrace, LogType = type }),
                    h => Application.logMessageReceived += h,
                    h => Application.logMessageReceived -= h);
            }
        }

        void Awake()
        {
            // Observable.FromEvent can convert .NET Event.
            // (You can convert UnityEvent, event Action<int> OnMsg(int value), etc...)
            LogHelper.LogCallbackAsObservable()
                .Where(x => x.LogType == LogType.Warning)
                .Subscribe(x => Debug.Log(x));

            // Debug.Log emits a Log-type message, which neither filter passes, so logging from
            // these handlers does not feed back into them.
            LogHelper.LogCallbackAsObservable()
                .Where(x => x.LogType == LogType.Error)
                .Subscribe(x => Debug.Log(x));
        }
    }
}
