using UnityEngine;

/// <summary>
/// Gives its effect back through ResourceManager once it has shown for `time` seconds; a pooled
/// copy starts counting again each time it is shown.
/// </summary>
public class AutoDestoryByTime : MonoBehaviour
{
    public float time = 1f;

    private float left_time;

    void OnEnable()
    {
        left_time = time;
    }

    void Update()
    {
        left_time -= Time.deltaTime;
        if (left_time <= 0f)
        {
            left_time = time;
            Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
        }
    }
}
