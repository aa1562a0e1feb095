/*
 * Lazily creates one shared T with its parameterless constructor on the first access to Instance.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Singleton<T> where T : new()
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }

            return instance;
        }
    }
}
