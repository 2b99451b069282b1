// Stand-in for UnityEngine.SceneManagement: scenes hold what the code creates; loads happen at the end of the frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal string _name;

        public string name => _name;
        public bool isLoaded => handle != 0 && (handle == SceneManager.ActiveHandle || handle == SceneManager.DontDestroyScene);
        public bool IsValid() => handle != 0;

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in EngineLoop.Roots())
                if (r.sceneHandle == handle) list.Add(r);
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal const int DontDestroyScene = -1;
        static int lastHandle = 1;
        static Scene active = new Scene { handle = 1, _name = "" };
        static string pendingName;
        static AsyncOperation pendingOp;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static int ActiveHandle => active.handle;

        internal static Scene SceneOf(int handle)
        {
            if (handle == active.handle) return active;
            if (handle == DontDestroyScene) return new Scene { handle = DontDestroyScene, _name = "DontDestroyOnLoad" };
            return default;
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Unity logs an error for a scene name that is not in the build and loads nothing.
            // Here any name, even an unknown one, becomes a new empty active scene at the end of
            // the frame.
            pendingName = sceneName;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        // Called by EngineLoop at the end of a frame.
        internal static void LoadPending()
        {
            if (pendingName == null) return;
            string sceneName = pendingName;
            AsyncOperation op = pendingOp;
            pendingName = null;
            pendingOp = null;
            Scene old = active;
            EngineLoop.DestroyScene(old.handle);
            sceneUnloaded?.Invoke(old);
            active = new Scene { handle = ++lastHandle, _name = sceneName };
            activeSceneChanged?.Invoke(old, active);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            op.SetDone();
        }

        internal static void ResetScenes()
        {
            active = new Scene { handle = ++lastHandle, _name = "" };
            pendingName = null;
            pendingOp = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
