// Stand-in for Unity's environment: Debug (to the console), Application, Screen, SystemInfo and Input
// (set by the host and tests through SetMouse/SimulateTouch; Down/Up flags last one frame).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(Str(message)); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Str(message)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        internal static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception.StackTrace);
        }

        private static string Str(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class Application
    {
        /// <summary>Set by PlayerLoop.Init (the host or a test).</summary>
        public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(Environment.CurrentDirectory, "save");

        /// <summary>Set by Quit(); the host ends when it sees it. OnApplicationQuit is sent at the end of the frame.</summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; } = 1334;
        public static int height { get; } = 750;
    }

    public static class SystemInfo
    {
        /// <summary>Stable per machine and user: a hash of the machine and user names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel { get { return "PC"; } }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly List<Touch> s_Touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_Up.Contains(KeyCode.Mouse0 + button); }

        // ---- setters for the host and tests (stand-in only) ----

        /// <summary>Moves the mouse and sets whether the left button is held (Down/Up flags for the next frame).</summary>
        public static void SetMouse(Vector2 position, bool down)
        {
            mousePosition = position;
            if (down && s_Held.Add(KeyCode.Mouse0))
            {
                s_Down.Add(KeyCode.Mouse0);
            }
            else if (!down && s_Held.Remove(KeyCode.Mouse0))
            {
                s_Up.Add(KeyCode.Mouse0);
            }
        }

        /// <summary>Presses a key for the next frame (the phone's back button is Escape).</summary>
        public static void PressKey(KeyCode key)
        {
            s_Down.Add(key);
        }

        /// <summary>Sets the touch of the finger for the next frame. Began/Moved become Stationary after
        /// a frame; Ended/Canceled touches are gone after a frame.</summary>
        public static void SimulateTouch(TouchPhase phase, Vector2 position, int fingerId = 0)
        {
            int i = s_Touches.FindIndex(t => t.fingerId == fingerId);
            Touch touch = i >= 0 ? s_Touches[i] : new Touch { fingerId = fingerId };
            touch.position = position;
            touch.phase = phase;
            if (i >= 0)
            {
                s_Touches[i] = touch;
            }
            else
            {
                s_Touches.Add(touch);
            }
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_Touches.Count; i++)
            {
                Touch t = s_Touches[i];
                t.phase = TouchPhase.Stationary;
                s_Touches[i] = t;
            }
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Touches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
