using UnityEngine;

/// <summary>
/// Runs the base explosion: shows its shock ring when asked and gives the explosion back through
/// ResourceManager once it has played for durtion seconds.
/// </summary>
public class ThrowOff : MonoBehaviour
{
    public float durtion = 1f;
    /// <summary>
    /// The shock ring, shown only for explosions that ask for it.
    /// </summary>
    public GameObject circle;

    private float left_time;
    private bool is_open = false;

    public void OpenThrowControl(bool _is_need_circle)
    {
        if (circle != null)
        {
            circle.SetActive(_is_need_circle);
        }
        left_time = durtion;
        is_open = true;
    }

    void Update()
    {
        if (!is_open)
        {
            return;
        }
        left_time -= Time.deltaTime;
        if (left_time <= 0f)
        {
            is_open = false;
            Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
        }
    }
}
