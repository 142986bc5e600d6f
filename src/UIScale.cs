/*
 * Scales this object uniformly so a layout designed for 1334x750 fits the screen: scale = 1334 *
 * height / width / 750. For example, 1500x750 gives about 0.889.
 */
using UnityEngine;

/// <summary>
/// UI整体缩放控制
/// </summary>
[ExecuteInEditMode]
public class UIScale : MonoBehaviour
{
    // 设计值，给出一个位置在分辨率1334*750中UI的大小和位置
    Vector2 define_resolution = new Vector2(1334, 750);

	void Start () 
    {
        DoScale();
    }

    void DoScale()
    {
        float tt_scale = (define_resolution.x / (float)Screen.width * (float)Screen.height) / define_resolution.y;
        transform.localScale = Vector3.one * tt_scale;
    }
}
