// The program's start: does Unity's part. It boots the Unity stand-in on the build's Resources folder,
// creates the GameObject holding Main (what the first scene holds) and runs frames at 30 fps.
// Commands on standard input: a button's name presses it, "wait S" runs S seconds, "show" prints the
// open windows, "touch X Y down|move|up" moves the finger, "back" is the back key, "where NAME" prints
// where objects of that name are on the screen, "quit" ends. Argument: the save folder (default ./save).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

string save = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "save");
PlayerLoop.Init(Path.Combine(AppContext.BaseDirectory, "Resources"), save);
PlayerLoop.FrameTime = 1f / 30f;
new GameObject("Main").AddComponent<Main>();

while (!Application.quitRequested)
{
    PlayerLoop.Run(0.1f);
    if (Application.quitRequested)
    {
        break;
    }
    Console.Write("> ");
    string line = Console.ReadLine();
    if (line == null || line.Trim() == "quit")
    {
        // Closing the app: the game gets OnApplicationQuit (and saves) on the next frame.
        Application.Quit();
        PlayerLoop.Tick(PlayerLoop.FrameTime);
        break;
    }
    line = line.Trim();
    if (line == "show")
    {
        Show();
    }
    else if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        PlayerLoop.Run(seconds);
    }
    else if (line.StartsWith("touch "))
    {
        // The finger at a screen point goes down, moves there or lifts; then one frame runs.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Input.SetMouse(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)), words[3] != "up");
        PlayerLoop.Tick(PlayerLoop.FrameTime);
    }
    else if (line == "back")
    {
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Tick(PlayerLoop.FrameTime);
    }
    else if (line.StartsWith("where "))
    {
        Where(line.Substring(6).Trim());
    }
    else if (line.Length > 0)
    {
        Press(line);
    }
}

// Each open window's type, then its active texts (name=text) and active buttons; the tutorial's
// overlay, when one runs, comes last as it lies on top.
static void Show()
{
    foreach (UIBase ui in Singleton<UIHandler>.Instance.UIList)
    {
        UIMono mono = ui.GetUIMono();
        if (mono != null && mono.gameObject.activeInHierarchy)
        {
            ShowObject(ui.GetType().Name, mono);
        }
    }
    Component guide = Singleton<GuideManager>.Instance.CurGuide;
    if (guide != null && guide.gameObject.activeInHierarchy)
    {
        ShowObject("UIGuide", guide);
    }
}

static void ShowObject(string title, Component root)
{
    Console.WriteLine(title);
    foreach (Text text in root.GetComponentsInChildren<Text>())
    {
        if (text.isActiveAndEnabled)
        {
            Console.WriteLine("  " + text.name + "=" + text.text.Replace("\n", "\\n"));
        }
    }
    foreach (Button button in root.GetComponentsInChildren<Button>())
    {
        if (button.isActiveAndEnabled)
        {
            Console.WriteLine("  [" + button.name + "]");
        }
    }
}

// The screen point of each active object of that name (FindObjectsOfType finds only active ones): UI
// objects as the UI cameras see them, the rest as the game's main camera does.
static void Where(string name)
{
    Camera uiCamera = Singleton<UIHandler>.Instance.UICamera_MainFront;
    foreach (Transform tr in UnityEngine.Object.FindObjectsOfType<Transform>())
    {
        if (tr.name == name)
        {
            Camera camera = uiCamera != null && tr.IsChildOf(uiCamera.transform.root) ? uiCamera : Global.MainCamera != null ? Global.MainCamera : Camera.main;
            Vector3 point = camera.WorldToScreenPoint(tr.position);
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:0} {2:0}", tr.parent != null ? tr.parent.name + "/" + name : name, point.x, point.y));
        }
    }
}

// Presses the first active, enabled button of that name (the tutorial overlay's first, then the
// topmost window's) as the EventSystem does: pointer down and click on its GameObject, at its point
// on the screen.
static void Press(string name)
{
    Button[] buttons = Array.FindAll(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.name == name && b.isActiveAndEnabled);
    Component guide = Singleton<GuideManager>.Instance.CurGuide;
    Button target = guide == null ? null : Array.Find(buttons, b => b.transform.IsChildOf(guide.transform));
    var windows = Singleton<UIHandler>.Instance.UIList;
    for (int i = windows.Count - 1; i >= 0 && target == null; i--)
    {
        UIMono mono = windows[i].GetUIMono();
        target = mono == null ? null : Array.Find(buttons, b => b.transform.IsChildOf(mono.transform));
    }
    target = target ?? (buttons.Length > 0 ? buttons[0] : null);
    if (target == null)
    {
        Console.WriteLine("no active button named " + name);
        return;
    }
    Camera camera = Camera.main;
    PointerEventData data = new PointerEventData(EventSystem.current)
    {
        position = camera != null ? (Vector2)camera.WorldToScreenPoint(target.transform.position) : Vector2.zero
    };
    ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
    ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerClickHandler);
}
