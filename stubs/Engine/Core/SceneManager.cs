// Engine stand-in: scenes by name. A load destroys every object not kept by DontDestroyOnLoad,
// makes the named scene active and raises sceneLoaded; scene content is not written, so a new
// scene is empty unless a test or the player builds it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public string name { get { return SceneManager.NameOf(m_Handle); } }
        public bool isLoaded { get { return m_Handle == SceneManager.s_ActiveScene || m_Handle == SceneManager.DontDestroyOnLoadScene; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.s_All.Where(g => Object.IsAlive(g) && g.transform.m_Parent == null && g.m_Scene == h).ToArray();
        }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadScene = 1;
        static readonly List<string> s_Names = new List<string> { "", "DontDestroyOnLoad" };
        internal static int s_ActiveScene = Handle("main");
        static string s_PendingLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>The names of the scenes loaded so far, in order (for the player's log and the tests).</summary>
        public static readonly List<string> history = new List<string>();

        static int Handle(string name)
        {
            s_Names.Add(name);
            return s_Names.Count - 1;
        }
        internal static string NameOf(int handle) { return handle > 0 && handle < s_Names.Count ? s_Names[handle] : ""; }

        public static Scene GetActiveScene() { return new Scene(s_ActiveScene); }

        // The load happens at the end of the frame, as in the engine.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_PendingLoad = sceneName;
        }

        internal static void RunPendingLoad()
        {
            if (s_PendingLoad == null) return;
            string name = s_PendingLoad;
            s_PendingLoad = null;
            Scene old = GetActiveScene();
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (Object.IsAlive(go) && go.transform.m_Parent == null && go.m_Scene != DontDestroyOnLoadScene)
                    FrameLoop.DestroyNow(go);
            if (sceneUnloaded != null) sceneUnloaded(old);
            s_ActiveScene = Handle(name);
            history.Add(name);
            if (activeSceneChanged != null) activeSceneChanged(old, GetActiveScene());
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset(string firstScene)
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_PendingLoad = null;
            history.Clear();
            s_ActiveScene = Handle(firstScene);
            history.Add(firstScene);
        }
    }
}
