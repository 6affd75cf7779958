// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes registered by name with a builder;
// loading destroys the old scene's objects (not DontDestroyOnLoad ones), builds the new one, raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal const int DontDestroyOnLoadHandle = -1;
        private readonly int handle;

        internal Scene(int handle) { this.handle = handle; }

        public string name { get { return SceneManager.NameOf(handle); } }
        public int buildIndex { get { return SceneManager.IndexOf(name); } }
        public bool isLoaded { get { return handle != 0; } }
        public bool IsValid() { return handle != 0; }
        public int rootCount { get { return World.Roots(handle).Length; } }
        public GameObject[] GetRootGameObjects() { return World.Roots(handle); }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static int lastHandle;
        internal static int activeHandle;
        private static string pending;
        private static AsyncOperation pendingOperation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// Never more than 1, because loading always replaces the active scene. In Unity,
        /// additively loaded scenes are counted as well.
        /// </summary>
        public static int sceneCount { get { return activeHandle == 0 ? 0 : 1; } }
        public static int sceneCountInBuildSettings { get { return builders.Count; } }

        internal static void Register(string name, Action build)
        {
            builders.RemoveAll(b => b.Key == name);
            builders.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string NameOf(int handle)
        {
            if (handle == Scene.DontDestroyOnLoadHandle) return "DontDestroyOnLoad";
            string n;
            return names.TryGetValue(handle, out n) ? n : "";
        }

        internal static int IndexOf(string name) { return builders.FindIndex(b => b.Key == name); }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }

        public static Scene GetSceneByName(string name)
        {
            return names.Where(n => n.Value == name && n.Key == activeHandle).Select(n => new Scene(n.Key)).FirstOrDefault();
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(builders[sceneBuildIndex].Key); }
        /// <summary>
        /// The mode is ignored in this stub. Additive behaves like Single: the old scene's roots
        /// are destroyed, and sceneLoaded reports Single. In Unity, Additive keeps the loaded
        /// scenes.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Request(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(builders[sceneBuildIndex].Key); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Request(sceneName)) return null;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        private static bool Request(string sceneName)
        {
            if (IndexOf(sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            pending = sceneName;
            return true;
        }

        /// <summary>Runs a requested load at the end of the frame.</summary>
        internal static void ProcessPending()
        {
            if (pending == null) return;
            var name = pending;
            var op = pendingOperation;
            pending = null;
            pendingOperation = null;
            Load(name);
            if (op != null) op.Complete();
        }

        /// <summary>Loads a scene at once: the old one's objects go, the new one is built and awakes.</summary>
        internal static void Load(string sceneName)
        {
            var old = activeHandle;
            var build = builders.First(b => b.Key == sceneName).Value;
            foreach (var go in World.Roots(old)) World.DestroyNow(go);
            if (old != 0)
            {
                names.Remove(old);
                sceneUnloaded?.Invoke(new Scene(old));
            }
            activeHandle = ++lastHandle;
            names[activeHandle] = sceneName;
            Time.levelLoadTime = Time.time;
            World.building = true;
            try { build(); }
            finally { World.building = false; }
            World.AwakeBuilt();
            activeSceneChanged?.Invoke(new Scene(old), new Scene(activeHandle));
            sceneLoaded?.Invoke(new Scene(activeHandle), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            names.Clear();
            activeHandle = 0;
            pending = null;
            pendingOperation = null;
        }
    }
}
