using System;
using UnityEngine;

/// <summary>
/// Scatters dropped goods from their common start point to random spots around it over durTime
/// seconds (easing out), then calls back and removes itself.
/// </summary>
public class GoodsSpreadOut : MonoBehaviour
{
    public float durTime = 0.8f;
    /// <summary>
    /// The farthest a good is thrown, in world units.
    /// </summary>
    public float radius = 1.5f;

    private Transform[] arr_goods;
    private Vector3[] arr_start_pos;
    private Vector3[] arr_end_pos;
    private Action over_callBack;
    private float pass_time;
    private bool is_open = false;

    public void Open(Transform[] _goods, Action _over_callBack)
    {
        arr_goods = _goods;
        over_callBack = _over_callBack;
        arr_start_pos = new Vector3[_goods.Length];
        arr_end_pos = new Vector3[_goods.Length];
        // The goods share out the circle, each with a random turn and distance inside its share,
        // and land at least one unit inside the camera.
        float _step_angle = 360f / Mathf.Max(1, _goods.Length);
        for (int i = 0; i < _goods.Length; i++)
        {
            arr_start_pos[i] = _goods[i].position;
            float _angle = (i + UnityEngine.Random.Range(0f, 1f)) * _step_angle;
            float _distance = radius * UnityEngine.Random.Range(0.5f, 1f);
            Vector3 _end = arr_start_pos[i] + Quaternion.Euler(0f, 0f, _angle) * Vector3.up * _distance;
            _end.x = Mathf.Clamp(_end.x, Global.Camera_Left_Down.x + 1f, Global.Camera_Right_Up.x - 1f);
            _end.y = Mathf.Clamp(_end.y, Global.Camera_Left_Down.y + 1f, Global.Camera_Right_Up.y - 1f);
            arr_end_pos[i] = _end;
        }
        pass_time = 0f;
        is_open = true;
    }

    void Update()
    {
        if (!is_open)
        {
            return;
        }
        pass_time += Time.deltaTime;
        float _pross = (durTime > 0f) ? Mathf.Clamp01(pass_time / durTime) : 1f;
        float _ease = 1f - (1f - _pross) * (1f - _pross);
        for (int i = 0; i < arr_goods.Length; i++)
        {
            if (arr_goods[i] == null)
            {
                continue;
            }
            arr_goods[i].position = arr_start_pos[i] + (arr_end_pos[i] - arr_start_pos[i]) * _ease;
        }
        if (_pross >= 1f)
        {
            is_open = false;
            Utility.DoAction(over_callBack);
            Destroy(gameObject);
        }
    }
}
