using LorbeVik;
using UnityEngine;

/// <summary>
/// What the first scene holds: sets up the global state, the camera and the UI root, starts the logo
/// state and drives the state machine and the windows every frame.
/// </summary>
public class Main : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Global.SetMainScript(this);
        Global.Init();
        UnityDefine.Init();

        GameObject _camera_obj = new GameObject("Main Camera");
        _camera_obj.tag = "MainCamera";
        DontDestroyOnLoad(_camera_obj);
        Camera _camera = _camera_obj.AddComponent<Camera>();
        _camera.orthographic = true;
        _camera.orthographicSize = Global.Define_Screen_Height / 2f / Global.Pixels_Per_Unit;
        Global.SetMainCamera(_camera);
        InitMapAndCamera(_camera);

        Singleton<UIHandler>.Instance.Init();
    }

    void Start()
    {
        // Nothing is on screen yet, so the first state comes in without a fade.
        Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_LOGO, StateTransform.TransformType.Nothing);
    }

    /// <summary>
    /// The map spans (0,0)..(Real_Map_Width, Real_Map_High); the camera starts at its centre and may
    /// move up and down over the part of the map that the screen does not show.
    /// </summary>
    private void InitMapAndCamera(Camera _camera)
    {
        Global.Real_Map_Width = Global.Map_Width / Global.Pixels_Per_Unit;
        Global.Real_Map_High = Global.Map_Height / Global.Pixels_Per_Unit;
        Global.Real_Screen_High = _camera.orthographicSize * 2f;
        Global.Real_Screen_Width = Global.Real_Screen_High * Global.SCREEN_WIDTH / Global.SCREEN_HEIGHT;

        _camera.transform.position = new Vector3(Global.Real_Map_Width / 2f, Global.Real_Map_High / 2f, -10f);
        Global.Camera_Left_Down = _camera.ViewportToWorldPoint(Vector3.zero);
        Global.Camera_Right_Up = _camera.ViewportToWorldPoint(Vector3.one);

        float _half_w = Global.Real_Screen_Width / 2f;
        float _half_h = Global.Real_Screen_High / 2f;
        Global.Camera_MoveLimitRect = new Rect(_half_w, _half_h,
            Mathf.Max(0f, Global.Real_Map_Width - Global.Real_Screen_Width),
            Mathf.Max(0f, Global.Real_Map_High - Global.Real_Screen_High));
    }

    void Update()
    {
        int _ms = (int)(Time.deltaTime * 1000);
        Singleton<InputManager>.Instance.DoUpdate();
        Singleton<StateManager>.Instance.DoUpdate(_ms);
        Singleton<StateTransform>.Instance.DoUpdate();
        Singleton<UIHandler>.Instance.DoUpdate(_ms);
        if (Global.MyPlayer != null)
        {
            Global.MyPlayer.DoUpdate(_ms);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<UIHandler>.Instance.BackUpperUI();
        }
    }

    void LateUpdate()
    {
        Singleton<StateManager>.Instance.DoLateUpdate();
        Singleton<UIHandler>.Instance.LateUpdate();
    }

    void FixedUpdate()
    {
        Singleton<StateManager>.Instance.DoFixedUpdate();
    }

    void OnGUI()
    {
        Singleton<StateManager>.Instance.DoGUI();
    }

    void OnLevelWasLoaded(int _level)
    {
        Singleton<StateManager>.Instance.DoLevelWasLoaded(_level);
    }

    private float pause_time;

    void OnApplicationPause(bool _pause)
    {
        if (Global.MyPlayer == null)
        {
            return;
        }
        if (_pause)
        {
            pause_time = Time.realtimeSinceStartup;
            SaveManager.Instance.Save();
        }
        else
        {
            // Energy recovered while the game was away is worked out again from the clock.
            Global.MyPlayer.PauseGameResetTime((int)(Time.realtimeSinceStartup - pause_time));
        }
    }

    void OnApplicationQuit()
    {
        if (Global.MyPlayer != null)
        {
            SaveManager.Instance.Save();
        }
    }
}
