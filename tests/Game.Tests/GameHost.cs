using System;
using System.IO;
using System.Reflection;
using LorbeVik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh stand-in and fresh game singletons, with its own save
/// folder, and drives it frame by frame.
/// </summary>
public static class GameHost
{
    public static string SaveDir { get; private set; }

    /// <summary>
    /// A new start of the program; the save folder is kept when given, as after a restart.
    /// </summary>
    public static void Boot(string _save_dir = null)
    {
        ResetGameStatics();
        PlayerLoop.Reset();
        SaveDir = _save_dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        PlayerLoop.Init(Path.Combine(AppContext.BaseDirectory, "Resources"), SaveDir);
        new GameObject("Main").AddComponent<Main>();
    }

    /// <summary>
    /// A start that ends on the world screen: a new save first runs the login tutorial into the
    /// opening; there the player skips all tutorials (as the skip button does), the game is saved
    /// and started again, and the login goes on to the world.
    /// </summary>
    public static void BootToWorld(string _save_dir = null)
    {
        Boot(_save_dir);
        RunUntil(() => IsSettled && (State == StateManager.StateDefine.OPENNING || State == StateManager.StateDefine.STATE_WORLD));
        if (State == StateManager.StateDefine.OPENNING)
        {
            Singleton<GuideManager>.Instance.JumpAllGuide();
            SaveManager.Instance.Save();
            Boot(SaveDir);
            RunUntil(() => IsSettled && State == StateManager.StateDefine.STATE_WORLD);
        }
        RunUntil(() => SingletonUI<UIWorldMain>.Instance != null && SingletonUI<UIPlayerBar>.Instance != null);
    }

    /// <summary>
    /// The program stops, saving as the app does when it closes.
    /// </summary>
    public static void Quit()
    {
        UnityEngine.Application.Quit();
        PlayerLoop.Tick(PlayerLoop.FrameTime);
    }

    /// <summary>
    /// The program stops and starts again on the same save.
    /// </summary>
    public static void Restart()
    {
        Quit();
        BootToWorld(SaveDir);
    }

    public static void Run(float _seconds)
    {
        PlayerLoop.Run(_seconds);
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after the given seconds.
    /// </summary>
    public static void RunUntil(Func<bool> _condition, float _max_seconds = 30f)
    {
        for (float t = 0; t < _max_seconds; t += PlayerLoop.FrameTime)
        {
            if (_condition())
            {
                return;
            }
            PlayerLoop.Tick(PlayerLoop.FrameTime);
        }
        Assert.True(_condition(), "condition not reached in " + _max_seconds + " s");
    }

    public static StateManager.StateDefine State
    {
        get { return Singleton<StateManager>.Instance.GetStateType(); }
    }

    /// <summary>
    /// No change of state is under way.
    /// </summary>
    public static bool IsSettled
    {
        get { return Field(Singleton<StateTransform>.Instance, "phase").ToString() == "None"; }
    }

    /// <summary>
    /// A private field of a game object, read as the game holds it.
    /// </summary>
    public static object Field(object _obj, string _name)
    {
        return _obj.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_obj);
    }

    /// <summary>
    /// The active button of that name, or null.
    /// </summary>
    public static Button FindButton(string _name)
    {
        return Array.Find(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.name == _name && b.isActiveAndEnabled);
    }

    /// <summary>
    /// Presses the active button of that name: invokes its onClick.
    /// </summary>
    public static void Press(string _name)
    {
        Button _button = FindButton(_name);
        Assert.True(_button != null, "no active button " + _name);
        _button.onClick.Invoke();
    }

    /// <summary>
    /// The text of the tip shown, or null.
    /// </summary>
    public static string Tip()
    {
        UIMessageBox _box = SingletonUI<UIMessageBox>.Instance;
        return _box == null ? null : _box.GetUIMono<UIMessageBoxMono>().text_content.text;
    }

    /// <summary>
    /// Where a UI object is on the screen.
    /// </summary>
    public static Vector2 ScreenPoint(Transform _tr)
    {
        return Singleton<UIHandler>.Instance.UICamera_MainFront.WorldToScreenPoint(_tr.position);
    }

    /// <summary>
    /// The finger goes down, is held for the seconds, moves to each point in turn and lifts.
    /// </summary>
    public static void Drag(Vector2 _from, float _hold, params Vector2[] _path)
    {
        Input.SetMouse(_from, true);
        Run(_hold);
        foreach (Vector2 _pos in _path)
        {
            Input.SetMouse(_pos, true);
            Run(0.3f);
        }
        Input.SetMouse(_path.Length > 0 ? _path[_path.Length - 1] : _from, false);
        Run(0.1f);
    }

    /// <summary>
    /// Clears every game singleton and the globals, as a new process would have them.
    /// </summary>
    private static void ResetGameStatics()
    {
        foreach (Type _type in typeof(Main).Assembly.GetTypes())
        {
            for (Type _base = _type.BaseType; _base != null; _base = _base.BaseType)
            {
                if (!_base.IsGenericType)
                {
                    continue;
                }
                Type _def = _base.GetGenericTypeDefinition();
                if (_def == typeof(Singleton<>) || _def == typeof(SingletonMono<>) || _def == typeof(SingletonUI<>))
                {
                    _base.GetField("ms_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
        }
        foreach (string _name in new[] { "main", "main_camera", "my_player", "g_battle" })
        {
            typeof(Global).GetField(_name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
