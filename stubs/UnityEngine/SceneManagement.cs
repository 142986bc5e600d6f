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
        Single = 0
    }

    public struct Scene
    {
        internal int m_Index;
    }

    public static class SceneManager
    {
        private const string StartScene = "Start";
        private static readonly List<string> s_Names = new List<string> { StartScene };
        private static Scene? s_Pending;
        private static Scene? s_Loaded;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        private static Scene Named(string name)
        {
            int i = s_Names.IndexOf(name);
            if (i < 0)
            {
                s_Names.Add(name);
                i = s_Names.Count - 1;
            }
            return new Scene { m_Index = i };
        }

        public static void LoadScene(string sceneName)
        {
            s_Pending = Named(sceneName);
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
            foreach (GameObject go in PlayerLoop.s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                {
                    PlayerLoop.DestroyNow(go);
                }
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
                sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            foreach (Behaviour b in PlayerLoop.s_Behaviours.ToArray())
            {
                if (b is MonoBehaviour && b.isActiveAndEnabled)
                {
                    Messages.Send(b, "OnLevelWasLoaded", scene.m_Index);
                }
            }
        }

        internal static void ResetScenes()
        {
            s_Names.Clear();
            s_Names.Add(StartScene);
            s_Pending = null;
            s_Loaded = null;
            sceneLoaded = null;
        }
    }
}
