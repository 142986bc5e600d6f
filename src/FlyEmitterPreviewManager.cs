using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world screen's weapon preview: a camera (RenderCamera) over an empty spot far from the world,
/// where a launcher fires the chosen weapon's emitter to the right. WorldState starts, updates and
/// destroys it; the equip window picks the weapon with Preview(emitter id) and ends it with
/// StopPreview(). Its bullets hit nothing and end 8 units from the camera (ShootTool).
/// </summary>
public class FlyEmitterPreviewManager : Singleton<FlyEmitterPreviewManager>
{
    private static readonly Vector3 Preview_Position = new Vector3(0f, -1000f, 0f);

    private GameObject root;
    private Camera render_camera;
    private Transform launch;
    private List<FlyEmitter> emitter_list = new List<FlyEmitter>();
    private List<Bullet> bullet_list = new List<Bullet>();

    public Camera RenderCamera
    {
        get { return render_camera; }
    }

    public void DoStart()
    {
        DoDestroy();
        root = new GameObject("FlyEmitterPreview");
        root.transform.position = Preview_Position;

        GameObject _camera_obj = new GameObject("RenderCamera");
        _camera_obj.transform.SetParent(root.transform);
        _camera_obj.transform.localPosition = new Vector3(0f, 0f, -10f);
        render_camera = _camera_obj.AddComponent<Camera>();
        render_camera.orthographic = true;

        GameObject _launch_obj = new GameObject("Launch");
        _launch_obj.transform.SetParent(root.transform);
        _launch_obj.transform.localPosition = new Vector3(-6f, 0f, 0f);
        launch = _launch_obj.transform;
    }

    /// <summary>
    /// Fires the emitter _emitter_id in the preview, in place of the one shown before.
    /// </summary>
    public void Preview(int _emitter_id)
    {
        StopPreview();
        if (launch == null)
        {
            return;
        }
        EmitterData _data = Singleton<FlyEmitterManager>.Instance.GetEmitterData(_emitter_id);
        if (_data != null)
        {
            emitter_list.Add(new FlyEmitter(_data, null, null, launch));
        }
    }

    public void StopPreview()
    {
        emitter_list.Clear();
        for (int i = 0; i < bullet_list.Count; i++)
        {
            bullet_list[i].Destroy();
        }
        bullet_list.Clear();
    }

    public void DoUpdate(int _delta_time)
    {
        FlyEmitterManager.UpdateEmitters(emitter_list, bullet_list, _delta_time);
    }

    public void DoDestroy()
    {
        StopPreview();
        if (root != null)
        {
            Object.Destroy(root);
        }
        root = null;
        render_camera = null;
        launch = null;
    }
}
