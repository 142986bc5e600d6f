using UnityEngine;

/// <summary>
/// Moves its transform back and forth from where it stands by offset, once there and back each period
/// of real seconds, so a guide arrow keeps bobbing while the battle is paused.
/// </summary>
public class TransformChange : MonoBehaviour
{
    public Vector3 offset = new Vector3(0f, 20f, 0f);
    public float period = 1f;

    private Vector3 start_pos;

    void Awake()
    {
        start_pos = transform.localPosition;
    }

    void OnDisable()
    {
        transform.localPosition = start_pos;
    }

    void Update()
    {
        float _rate = Mathf.Abs((Time.realtimeSinceStartup / period) % 1f * 2f - 1f);
        transform.localPosition = start_pos + offset * (1f - _rate);
    }
}
