using UnityEngine;

/// <summary>
/// One scrolling layer of a battle map: its children are tiles of `width` pixels laid side by side;
/// the layer slides left at the map's speed times speed_scale and wraps by one tile.
/// </summary>
public class BattleBgLayout : MonoBehaviour
{
    /// <summary>
    /// One tile's width, in pixels (Global.Pixels_Per_Unit to a world unit).
    /// </summary>
    public float width = 1334f;
    public float speed_scale = 1f;

    void Awake()
    {
        float _tile_width = width / Global.Pixels_Per_Unit;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(i * _tile_width, 0f, 0f);
        }
    }

    public void Scroll(float _distance)
    {
        float _tile_width = width / Global.Pixels_Per_Unit;
        if (_tile_width <= 0f)
        {
            return;
        }
        Vector3 _pos = transform.localPosition;
        _pos.x -= _distance * speed_scale;
        while (_pos.x <= -_tile_width)
        {
            _pos.x += _tile_width;
        }
        transform.localPosition = _pos;
    }
}
