/*
 * Creates one shared T with its parameterless constructor on the first read of Instance and
 * returns it afterwards.
 */
using UnityEngine;

/// <summary>
/// シングルトンクラス
/// </summary>
public class SingletonClass<T> where T : new()
{

    private static T instance;

    /// <summary>
    /// シングルトンにアクセスするプロパティ
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            // For a value-type T this test is never true, so Instance returns default(T) and no
            // constructor runs.
            if (instance == null)
            {
                T tempClass = default(T);
                if (tempClass != null)
                {
                    tempClass = default(T);
                    instance = tempClass;
                }
                else
                {
                    instance = new T();
                }
                if (instance == null)
                {
                    Debug.LogError(typeof(T) + "is nothing");
                }
            }

            return instance;
        }
    }
}
