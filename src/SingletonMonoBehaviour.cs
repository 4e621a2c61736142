/*
 * Gives each MonoBehaviour type T one shared instance. Instance creates a persistent GameObject
 * named after T on first use, and Awake adopts the first component that wakes. OnDestroy clears
 * the slot only when the destroyed component is the one held.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<T>();
            }
            return s_Instance;
        }
    }

    public static bool DoesInstanceExist()
    {
        return s_Instance != null;
    }

    protected virtual void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }
}
