// Stand-in for Unity's SceneManager. Scenes are not written: loading one destroys, at the end of that
// frame, every root object not kept by DontDestroyOnLoad, and reports the load on the next frame
// (sceneLoaded and the OnLevelWasLoaded(int) message). Build indices are given to names in the order
// they are first loaded (the start scene is 0).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_Index; } }

        public bool IsValid()
        {
            return m_Name != null;
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name && a.m_Index == b.m_Index; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return m_Index; }
    }

    public static class SceneManager
    {
        private const string StartScene = "Start";
        private static readonly List<string> s_Names = new List<string> { StartScene };
        private static Scene s_Active = new Scene { m_Name = StartScene, m_Index = 0 };
        private static Scene? s_Pending;
        private static LoadSceneMode s_PendingMode;
        private static Scene? s_Loaded;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_Active; }

        private static Scene Named(string name)
        {
            int i = s_Names.IndexOf(name);
            if (i < 0)
            {
                s_Names.Add(name);
                i = s_Names.Count - 1;
            }
            return new Scene { m_Name = name, m_Index = i };
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending = Named(sceneName);
            s_PendingMode = mode;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(sceneBuildIndex < s_Names.Count ? s_Names[sceneBuildIndex] : sceneBuildIndex.ToString(), mode);
        }

        /// <summary>End of frame: unloads the old scene's objects.</summary>
        internal static void FinishLoad()
        {
            if (s_Pending == null)
            {
                return;
            }
            Scene next = s_Pending.Value;
            s_Pending = null;
            if (s_PendingMode == LoadSceneMode.Single)
            {
                foreach (GameObject go in PlayerLoop.s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    {
                        PlayerLoop.DestroyNow(go);
                    }
                }
                s_Active = next;
            }
            s_Loaded = next;
        }

        /// <summary>Start of the next frame: reports the load.</summary>
        internal static void ReportLoaded()
        {
            if (s_Loaded == null)
            {
                return;
            }
            Scene scene = s_Loaded.Value;
            s_Loaded = null;
            try
            {
                sceneLoaded?.Invoke(scene, s_PendingMode);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            foreach (Behaviour b in PlayerLoop.s_Behaviours.ToArray())
            {
                if (b is MonoBehaviour && b.isActiveAndEnabled)
                {
                    Messages.Send(b, "OnLevelWasLoaded", scene.buildIndex);
                }
            }
        }

        internal static void ResetScenes()
        {
            s_Names.Clear();
            s_Names.Add(StartScene);
            s_Active = new Scene { m_Name = StartScene, m_Index = 0 };
            s_Pending = null;
            s_Loaded = null;
            sceneLoaded = null;
        }
    }
}
