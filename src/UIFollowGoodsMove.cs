using UnityEngine;

/// <summary>
/// Keeps a UI label over a pickup of the battle: each frame the pickup's place is turned from the world
/// camera into the UI camera. The label hides once the pickup is gone.
/// </summary>
public class UIFollowGoodsMove : MonoBehaviour
{
    private Camera ui_camera;
    private Camera world_camera;
    private Transform target;

    public void Open(Camera _ui_camera, Camera _world_camera, Transform _target)
    {
        ui_camera = _ui_camera;
        world_camera = _world_camera;
        target = _target;
        LateUpdate();
    }

    void LateUpdate()
    {
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }
        Vector3 _pos = GameTool.CameraOnePosToCameraTwoPos(world_camera, ui_camera, target.position);
        _pos.z = transform.position.z;
        transform.position = _pos;
    }
}
