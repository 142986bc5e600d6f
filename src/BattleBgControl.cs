using UnityEngine;

/// <summary>
/// A battle map: its layers scroll left at the map's speed (map_speed.csv's row for map_id: after
/// `later` ms the map speeds up to `speed` over `time` ms; without a row, move_speed at once).
/// The top and bottom margins (pixels) keep the hero off the map's edges; on a hit-fire map the hero
/// throws sparks within hitfire_areaHigh of them.
/// </summary>
public class BattleBgControl : MonoBehaviour
{
    public int map_id;
    /// <summary>
    /// The speed without a map_speed row, in pixels per second.
    /// </summary>
    public float move_speed = 100f;
    public bool is_hit_fire = false;
    public float space_top_moveArea = 0f;
    public float space_bottom_moveArea = 0f;
    public float hitfire_areaHigh = 0f;
    /// <summary>
    /// The scrolling layers, front first.
    /// </summary>
    public BattleBgLayout[] arr_layout_info;

    public bool IsPauseMove { get; set; }

    private float base_speed;
    private float move_scale;
    // The running speed change: from start_scale to target_scale over change_time, after later_time.
    private bool is_changing = false;
    private float start_scale;
    private float target_scale;
    private float change_time;
    private float later_time;
    private float pass_time;

    /// <summary>
    /// The map's current speed, in world units per second.
    /// </summary>
    public float MoveSpeed
    {
        get { return IsPauseMove ? 0f : base_speed * move_scale; }
    }

    void Start()
    {
        CSVMap_speed _row = CSVMap_speed.GetMap_speed(map_id);
        if (_row != null)
        {
            base_speed = _row.speed;
            move_scale = 0f;
            ChangeBgMoveScale(1f, _row.time / 1000f, _row.later / 1000f);
        }
        else
        {
            base_speed = move_speed / Global.Pixels_Per_Unit;
            move_scale = 1f;
        }
    }

    /// <summary>
    /// After _later seconds, changes the speed to _scale times the map's own over _time seconds.
    /// </summary>
    public void ChangeBgMoveScale(float _scale, float _time, float _later)
    {
        is_changing = true;
        start_scale = move_scale;
        target_scale = _scale;
        change_time = _time;
        later_time = _later;
        pass_time = 0f;
    }

    /// <summary>
    /// Back to the map's own speed at once.
    /// </summary>
    public void ResumMapSpeed()
    {
        is_changing = false;
        move_scale = 1f;
    }

    public float GetLayoutBgWidth(BattleBgLayout _layout)
    {
        if (_layout == null)
        {
            return Global.Real_Map_Width;
        }
        return _layout.width / Global.Pixels_Per_Unit;
    }

    /// <summary>
    /// How far right of this map's centre the next map's centre goes so that the next map starts
    /// where the front layer's tile at the view's right edge ends.
    /// </summary>
    public float GetRightLineOffset()
    {
        if (arr_layout_info == null || arr_layout_info.Length == 0 || arr_layout_info[0] == null)
        {
            return Global.Real_Map_Width;
        }
        BattleBgLayout _front = arr_layout_info[0];
        float _width = GetLayoutBgWidth(_front);
        if (_width <= 0f)
        {
            return Global.Real_Map_Width;
        }
        float _view_right = Global.Camera_Right_Up.x - transform.position.x;
        float _tile_right = _front.transform.localPosition.x + _width / 2f;
        while (_tile_right < _view_right)
        {
            _tile_right += _width;
        }
        return _tile_right + _width / 2f;
    }

    void Update()
    {
        if (IsPauseMove)
        {
            return;
        }
        float _delta = Time.deltaTime;
        if (is_changing)
        {
            pass_time += _delta;
            if (pass_time >= later_time)
            {
                float _pross = (change_time > 0f) ? Mathf.Clamp01((pass_time - later_time) / change_time) : 1f;
                move_scale = start_scale + (target_scale - start_scale) * _pross;
                if (_pross >= 1f)
                {
                    is_changing = false;
                }
            }
        }
        if (arr_layout_info == null)
        {
            return;
        }
        float _distance = MoveSpeed * _delta;
        for (int i = 0; i < arr_layout_info.Length; i++)
        {
            if (arr_layout_info[i] != null)
            {
                arr_layout_info[i].Scroll(_distance);
            }
        }
    }
}
