using UnityEngine;

/// <summary>
/// Single MonoBehaviour on its own GameObject, found or created on first use and kept across scenes.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
{
    private static T ms_instance;

    public static T Instance
    {
        get
        {
            if (ms_instance == null)
            {
                GameObject _go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(_go);
                ms_instance = _go.AddComponent<T>();
            }
            return ms_instance;
        }
    }
}
