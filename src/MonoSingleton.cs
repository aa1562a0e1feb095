/*
 * Gives each subclass T one shared component. Instance returns the cached one, else one found in
 * the loaded scenes, else a new persistent GameObject. Awake destroys the whole GameObject of any
 * second copy.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindAnyObjectByType<T>();
                if (instance == null)
                {
                    GameObject singletonObject = new GameObject(typeof(T).Name + " (MonoSingleton)");
                    instance = singletonObject.AddComponent<T>();
                    DontDestroyOnLoad(singletonObject);
                }
            }

            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            instance = this as T;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        
        DontDestroyOnLoad(gameObject);

        // Hook for subclass setup, run after the instance checks.
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }   
}
