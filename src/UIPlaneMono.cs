using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the plane window: where the plane model goes, the finger hint of drags and
/// turns with its tip text, the mask of the rotate modes and the collider behind the plane.
/// </summary>
public class UIPlaneMono : UIMono
{
    public Transform transform_plane;
    public Image image_finger_motion;
    public Text text_tips;
    public GameObject lib_mask;
    public GameObject obj_collider;
}
