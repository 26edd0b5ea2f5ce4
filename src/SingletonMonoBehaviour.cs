/*
 * Holds one static instance per subclass T: the first Awake registers itself, MakeInstance clones
 * a prefab that survives scene loads, and OnDestroy clears the slot only for the registered
 * object.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // Later copies keep running but are not registered.
        if (instance == null && instance != this)
        {
            instance = this as T;
        }
    }

    public static void MakeInstance(T component)
    {
        if (Instance == null)
        {
            T inst = Instantiate(component);
            inst.name = typeof(T).ToString();
            DontDestroyOnLoad(inst.gameObject);
            instance = inst;
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
