/*
 * Holds process-wide state as static members: screen and map reference sizes, the main script and
 * camera, the player and the current battle. CreateBattle clears any existing battle through
 * BattleState.ClearData before building a new one for the level type, and DestroyBattle tears it
 * down. StartCoroutine and DelayToDo run coroutines on the Main script, so SetMainScript must be
 * called first.
 */
using LorbeVik;
using UnityEngine;
using System.Collections;
using System;

public static class Global
{
    public static int		g_counter = 0;						// 永久id编号(实体)
    public static string	g_device_id = string.Empty;				// 设备ID
    public static int		Define_Screen_Width = 1334;				// 参考像素宽度(游戏资源跟此参数有关)
    /// <summary>
    /// Static initialisers run in text order, so Map_Width_Offset is still 0 here and Map_Width
    /// comes out as 1334.
    /// </summary>
    public static int		Map_Width	 		= Define_Screen_Width + Map_Width_Offset;				// 地图边缘宽度
    /// <summary>
    /// Map_Height_Offset is 950 minus Define_Screen_Height, so this sum is always 950 whatever the
    /// screen.
    /// </summary>
    public static int		Map_Height 			= Define_Screen_Height + Map_Height_Offset;				// 地图边缘高度
    public static int		Map_Width_Offset	= 0;
    // add @2015.10.29
    public const float 		Pixels_Per_Unit = 100;				// 像素转Unit换算系数
    public const float 		Scale_UI_To_Battle = 0.3783f;		// UI横坐标 转 战斗横坐标系数
    
    /// <summary>
    /// Clamps the screen's height-to-width ratio to 0.5625..0.75, maps it linearly onto 750..950
    /// and truncates. For example, 1334x750 gives 750, 1280x800 (ratio 0.625) gives 750 + 66 = 816,
    /// and 1024x768 gives 950. The value is recomputed from the current screen on every read.
    /// </summary>
    public static int 	Define_Screen_Height		// 参考像素高度
    {
        get
        {
            float min = 0.5625f;
            float max = 0.75f;
            float proportion = Mathf.Clamp((float)Screen.height / (float)Screen.width, min, max);
            int add = (int)(200 * (proportion - min) / (max - min));
            return 750 + add;
        }
    }
    
    public static int Map_Height_Offset
    {
        get{
            return 950 - Define_Screen_Height;
        }
    }

    private static Main main;
    private static Camera main_camera;
    private static int g_state;
    private static Player my_player;
    
    public static Vector2 Camera_Left_Down;	//镜头左下角位置
    public static Vector2 Camera_Right_Up;	//镜头右上角位置
    public static Rect Camera_MoveLimitRect;	//摄像机活动限制 突进的时候会用到
    
    public static int SCREEN_WIDTH;
    public static int SCREEN_WIDTH_HALF;
    public static int SCREEN_HEIGHT;
    public static int SCREEN_HEIGHT_HALF;
    
    public static float Real_Screen_Width;
    public static float Real_Screen_High;
    public static float Real_Map_Width;
    public static float Real_Map_High;

    // 玩家数据
    public static Player MyPlayer
    {
        get
        {
            return my_player;
        }
    }

    public static Player CreateMyPlayer()
    {
        
        my_player = new Player();
        return my_player;
    }
    
    public static void Init()
    {
        g_state = 0;
        g_device_id = SystemInfo.deviceUniqueIdentifier;
        
        SCREEN_WIDTH = Screen.width;
        SCREEN_HEIGHT = Screen.height;
        // Integer halves round down: a width of 1335 gives 667.
        SCREEN_WIDTH_HALF = SCREEN_WIDTH/2;
        SCREEN_HEIGHT_HALF = SCREEN_HEIGHT/2;

        Debug.Log("屏幕宽高(" + SCREEN_WIDTH + "x" + SCREEN_HEIGHT+ ") 设备=" + g_device_id);
    }
    
    #region game state
    // 床架游戏全程状态
    public static void SetGlobalState(int _value)
    {
        g_state = _value;
    }

    // 战斗对象
    private static BaseBattle g_battle = null;

    public static BaseBattle CurBattle
    {
        get
        {
            return g_battle;
        }
    }

    /// <summary>
    /// Any existing battle is cleared first, which also shuts down the emitter manager. An unknown
    /// type logs an error and returns null, because the old battle has already been cleared.
    /// </summary>
    public static BaseBattle CreateBattle(ELevelType _type)
    {
        if (g_battle != null)
        {
            BattleState.ClearData(StateManager.StateDefine.STATE_NONE);
        }
        switch (_type)
        {
            case ELevelType.Normal:
                g_battle = new NormalBattle();
                break;
            case ELevelType.Elite:
                g_battle = new EliteBattle();
                break;
            case ELevelType.Purgatory:
                g_battle = new PurgareBattle();
                break;
            case ELevelType.Endless:
                g_battle = new EndlessBattle();
                break;
            default:
                Debug.LogError(string.Empty);
                break;
        }
        return g_battle;
    }

    // 销毁战斗对象
    public static void DestroyBattle()
    {
        if (g_battle == null)
        {
            return;
        }
        g_battle.DoDestroy();
        g_battle = null;
    }
    #endregion

    public static int global_item_id = 0;
    public static Main MainScript
    {
        get
        {
            return main;
        }
    }

    public static void SetMainScript(Main _main)
    {
        main = _main;
    }
    
    public static Camera MainCamera
    {
        get
        {
            return main_camera;
        }
    }

    public static void SetMainCamera(Camera _camera)
    {
        main_camera = _camera;
    }
    
    // 游戏状态处理
    public static void HandleStateTransformlogic()
    {
        Singleton<UIHandler>.Instance.CloseAllUI(true);
        Singleton<UIHandler>.Instance.CloseCacheUI();
    }
    
    // 开启协同
    public static Coroutine StartCoroutine(IEnumerator function)
    {
        // Before SetMainScript nothing is started and null is returned, so DelayToDo then drops
        // its action without running it.
        if (main == null) 
        {
            return null;
        }
        return main.StartCoroutine(function);
    }
    
    public static void DelayToDo(float _delay, Action _action)
    {
        StartCoroutine(IEDelayToDo(_delay, _action));
    }
    
    private static IEnumerator IEDelayToDo(float _delay, Action _action)
    {
        yield return new WaitForSeconds(_delay);
        _action();
    }
}
