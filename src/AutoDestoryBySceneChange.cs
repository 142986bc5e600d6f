using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Destroys its object when the next scene has loaded, for objects kept on the UI root that belong to
/// the scene they were made in (the continue-battle guide).
/// </summary>
public class AutoDestoryBySceneChange : MonoBehaviour
{
    void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        Destroy(gameObject);
    }
}
