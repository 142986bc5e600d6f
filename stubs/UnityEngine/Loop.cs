// Stand-in for Unity's player loop, Time and coroutines. PlayerLoop is the stand-in's own driver: the
// host and tests call Init, Tick/Run and Reset. Each tick: time advances, a finished scene load is
// reported, Start, FixedUpdate, Update, Invoke, coroutines, engine updates (Animator), LateUpdate, OnGUI,
// end-of-frame coroutines, then pending destroys (OnDisable/OnDestroy) and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal struct InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public int frame;
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<Object> s_Destroys = new List<Object>();
        private static bool s_QuitSent;

        /// <summary>Length of one frame used by Run (default 1/30 s).</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Sets where Resources reads from and Application.persistentDataPath.</summary>
        public static void Init(string resourcesRoot, string persistentDataPath)
        {
            Resources.s_Root = resourcesRoot;
            Application.persistentDataPath = persistentDataPath;
            if (!string.IsNullOrEmpty(persistentDataPath))
            {
                System.IO.Directory.CreateDirectory(persistentDataPath);
            }
        }

        /// <summary>Drops every object (marked destroyed, no callbacks) and resets time, input, scene and caches.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_QuitSent = false;
            Time.ResetTime();
            Input.Reset();
            SceneManager.ResetScenes();
            Resources.ClearCache();
            Application.quitRequested = false;
        }

        /// <summary>Runs frames of FrameTime for the given seconds (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Tick(FrameTime);
            }
        }

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Tick(float dt)
        {
            Time.Advance(dt);
            SceneManager.ReportLoaded();

            ForEachLive(b =>
            {
                if (!b.m_Started)
                {
                    b.m_Started = true;
                    if (b is MonoBehaviour mb && Messages.Send(b, "Start") is IEnumerator routine && b.isActiveAndEnabled)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }, false);
            // FixedUpdate is sent exactly once per tick whatever dt is, whereas Unity runs it on
            // its fixed timestep, so a real frame may see no FixedUpdate call or several.
            ForEachLive(b => Messages.Send(b, "FixedUpdate"), true);
            ForEachLive(b => Messages.Send(b, "Update"), true);
            RunInvokes();
            StepCoroutines(false);
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.isActiveAndEnabled)
                {
                    try
                    {
                        b.EngineUpdate();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            ForEachLive(b => Messages.Send(b, "LateUpdate"), true);
            ForEachLive(b => Messages.Send(b, "OnGUI"), true);
            StepCoroutines(true);
            RunDestroys();
            SceneManager.FinishLoad();
            if (Application.quitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                ForEachLive(b => Messages.Send(b, "OnApplicationQuit"), false);
            }
            Input.EndFrame();
        }

        private static void ForEachLive(Action<Behaviour> action, bool startedOnly)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b is MonoBehaviour && !b.m_Destroyed && b.isActiveAndEnabled && (!startedOnly || b.m_Started))
                {
                    action(b);
                }
            }
        }

        // ---- activation ----
        internal static void AwakeAndEnable(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is Behaviour behaviour)
                {
                    s_Behaviours.Add(behaviour);
                }
                Messages.Send(c, "Awake");
            }
            if (c is Behaviour b && b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                Messages.Send(b, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            if (active)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                AwakeAndEnable(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Disable(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
            }
            if (c is Behaviour b && b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Messages.Send(b, "OnDisable");
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj)
        {
            s_Destroys.Add(obj);
        }

        private static void RunDestroys()
        {
            Object[] due = s_Destroys.ToArray();
            s_Destroys.Clear();
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
                if (go.m_Transform.m_Parent != null)
                {
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                if (c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Disable(c);
                }
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DestroyTree(child.m_GameObject);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            Disable(c);
            if (c.m_Awoken)
            {
                Messages.Send(c, "OnDestroy");
            }
            c.m_Destroyed = true;
            if (c is Behaviour b)
            {
                s_Behaviours.Remove(b);
            }
            if (c is MonoBehaviour mb)
            {
                s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, mb));
            }
        }

        // ---- Invoke ----
        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.due > Time.time || e.frame >= Time.frameCount || !s_Invokes.Remove(e))
                {
                    continue;
                }
                Messages.Send(e.owner, e.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_Owner, owner) && match(co))
                {
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                }
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                    continue;
                }
                if (co.IsReady(endOfFrame))
                {
                    Step(co);
                }
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                        s_Coroutines.Remove(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.SetWait(y);
                return;
            }
        }
    }

    /// <summary>Calls Unity's messages (Awake, Update, ...) by reflection, any visibility, cached per type.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_Cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Cache[key] = found;
            return found;
        }

        /// <summary>Calls the message if the object has it; exceptions are logged as Unity does.</summary>
        internal static object Send(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }
    }

    public static class Time
    {
        private static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // deltaTime is dt times the time scale with no upper cap, whereas Unity clamps
            // deltaTime to Time.maximumDeltaTime, so a long Tick here passes the whole dt on to
            // scripts.
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
            // realtimeSinceStartup only adds the simulated dt rather than reading a wall clock as
            // Unity does, so it stays at 0 until the first Tick and ignores timeScale like Unity's
            // would.
            realtimeSinceStartup += dt;
        }

        internal static void ResetTime()
        {
            s_TimeScale = 1f;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public sealed class Coroutine
    {
        private enum Kind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Until
        }

        [NonSerialized] internal readonly MonoBehaviour m_Owner;
        [NonSerialized] internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        [NonSerialized] internal bool m_Done;
        private Kind m_Kind;
        private int m_Frame;
        private float m_Until;
        private Func<bool> m_Ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void SetWait(object y)
        {
            m_Frame = Time.frameCount;
            m_Kind = Kind.NextFrame;
            switch (y)
            {
                case WaitForSeconds w:
                    m_Kind = Kind.Seconds;
                    m_Until = Time.time + w.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    m_Kind = Kind.EndOfFrame;
                    break;
                case Coroutine c:
                    m_Kind = Kind.Until;
                    m_Ready = () => c.m_Done;
                    break;
                case WWW www:
                    m_Kind = Kind.Until;
                    m_Ready = () => www.isDone;
                    break;
            }
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (m_Kind == Kind.EndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || m_Frame >= Time.frameCount)
            {
                return false;
            }
            switch (m_Kind)
            {
                case Kind.Seconds:
                    return Time.time >= m_Until;
                case Kind.Until:
                    return m_Ready();
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>Resources.UnloadUnusedAssets finishes at once: yielding one waits a frame.</summary>
    public class AsyncOperation
    {
    }
}
