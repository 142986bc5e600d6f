using UnityEngine;

/// <summary>
/// The hero's jet puff, and the base of its other short effects: shown for durtion seconds each time
/// it is played.
/// </summary>
public class HeroWhiff : MonoBehaviour
{
    public float durtion = 1f;
    public GameObject effect_go;

    private float left_time;

    void Awake()
    {
        if (effect_go != null)
        {
            effect_go.SetActive(false);
        }
    }

    public void Play()
    {
        if (effect_go == null)
        {
            return;
        }
        // Playing again while shown starts the time over.
        effect_go.SetActive(false);
        effect_go.SetActive(true);
        left_time = durtion;
    }

    void Update()
    {
        if (effect_go == null || !effect_go.activeSelf)
        {
            return;
        }
        left_time -= Time.deltaTime;
        if (left_time <= 0f)
        {
            effect_go.SetActive(false);
        }
    }
}
