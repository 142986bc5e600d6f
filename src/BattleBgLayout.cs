using UnityEngine;

/// <summary>
/// The scrolling layer of a battle map, made of tiles of `width` pixels laid side by side: it
/// slides left at the map's speed and wraps by one tile.
/// </summary>
public class BattleBgLayout : MonoBehaviour
{
    /// <summary>
    /// One tile's width, in pixels (Global.Pixels_Per_Unit to a world unit).
    /// </summary>
    public float width = 1334f;

    public void Scroll(float _distance)
    {
        float _tile_width = width / Global.Pixels_Per_Unit;
        if (_tile_width <= 0f)
        {
            return;
        }
        Vector3 _pos = transform.localPosition;
        _pos.x -= _distance;
        while (_pos.x <= -_tile_width)
        {
            _pos.x += _tile_width;
        }
        transform.localPosition = _pos;
    }
}
