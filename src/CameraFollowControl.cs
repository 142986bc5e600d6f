using UnityEngine;

/// <summary>
/// The battle camera: while following, it eases its y toward the hero's, inside
/// Global.Camera_MoveLimitRect (the heights where the view stays on the map), and keeps
/// Global.Camera_Left_Down / Camera_Right_Up on the view's corners as it moves.
/// </summary>
public class CameraFollowControl : MonoBehaviour
{
    /// <summary>
    /// How fast the camera closes on the hero's height: the share of the gap closed per second.
    /// </summary>
    public float follow_speed = 3f;

    private Camera follow_camera;
    private Vector3 start_pos;
    private bool is_follow = false;
    private CSVShake shake;
    private float shake_time;
    private Vector3 shake_offset;

    void Awake()
    {
        follow_camera = GetComponent<Camera>();
        start_pos = transform.position;

        UpdateCameraArea();
    }

    public void OpenFollow()
    {
        is_follow = true;
    }

    public void StopFollow()
    {
        is_follow = false;
    }

    /// <summary>
    /// Shakes the camera for the row's time (ms): it swings speed times a second, from max units
    /// off its place down to min.
    /// </summary>
    public void Shake(CSVShake _shake)
    {
        shake = _shake;
        shake_time = 0f;
    }

    /// <summary>
    /// Puts the camera straight onto the hero's height, after the hero has been moved.
    /// </summary>
    public void ResetFollowParameter()
    {
        Transform _target = GetTarget();
        if (_target != null)
        {
            Vector3 _pos = transform.position;
            _pos.y = GetFollowY(_target);
            transform.position = _pos;
        }
        UpdateCameraArea();
    }

    /// <summary>
    /// Ends the following and gives the camera back where it was when the battle took it.
    /// </summary>
    public void Close()
    {
        is_follow = false;
        transform.position = start_pos;
        UpdateCameraArea();
        Destroy(this);
    }

    void LateUpdate()
    {
        transform.position -= shake_offset;
        shake_offset = Vector3.zero;
        if (is_follow)
        {
            Transform _target = GetTarget();
            if (_target != null)
            {
                Vector3 _pos = transform.position;
                float _rate = Mathf.Clamp01(follow_speed * Time.deltaTime);
                _pos.y += (GetFollowY(_target) - _pos.y) * _rate;
                transform.position = _pos;
            }
        }
        if (shake != null)
        {
            shake_time += Time.deltaTime;
            float _rate = shake.time > 0 ? shake_time * 1000f / shake.time : 1f;
            if (_rate >= 1f)
            {
                shake = null;
            }
            else
            {
                float _phase = shake_time * shake.speed * 2f * Mathf.PI;
                shake_offset = new Vector3(Mathf.Sin(_phase), Mathf.Cos(_phase * 2f), 0f) * Mathf.Lerp(shake.max, shake.min, _rate);
                transform.position += shake_offset;
            }
        }
        UpdateCameraArea();
    }

    private Transform GetTarget()
    {
        if (Global.CurBattle == null || Global.CurBattle.SelfActor == null || Global.CurBattle.SelfActor.IsDie)
        {
            return null;
        }
        return Global.CurBattle.SelfActor.TransformAgent;
    }

    private float GetFollowY(Transform _target)
    {
        return Mathf.Clamp(_target.position.y, Global.Camera_MoveLimitRect.yMin, Global.Camera_MoveLimitRect.yMax);
    }

    private void UpdateCameraArea()
    {
        if (follow_camera == null)
        {
            return;
        }
        Global.Camera_Left_Down = follow_camera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
        Global.Camera_Right_Up = follow_camera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
    }
}
