// Stand-in for the Unity engine: the host's side, used by the start program and the tests. It registers
// the scenes, runs frames at a fixed step, makes prefab assets and finds objects by name.
using System;
using System.Linq;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public const float Step = 1f / 30f;

        public static void RegisterScene(string name, Action build) { SceneManagement.SceneManager.Register(name, build); }

        /// <summary>Loads a scene at once (the start of a run).</summary>
        public static void LoadScene(string name) { SceneManagement.SceneManager.Load(name); }

        public static void Frame() { World.Frame(Step); }

        public static void Run(float seconds)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds / Step));
            for (var i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds or the time is up; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            var frames = (int)Math.Round(maxSeconds / Step);
            for (var i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>
        /// A prefab asset root: it and what is put under it are not in a scene and never awake;
        /// Instantiate makes live copies. Build it with its components, then use it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        /// <summary>Creates an object under parent (a RectTransform one when asked), without running its Awake yet when a scene is being built.</summary>
        public static GameObject Make(string name, Transform parent, bool rect = false)
        {
            var go = new GameObject(name, rect);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The active object of that name (or path), as GameObject.Find sees it.</summary>
        public static GameObject Find(string name) { return GameObject.Find(name); }

        /// <summary>Every live object of the name, active or not.</summary>
        public static GameObject[] FindAll(string name) { return World.LiveObjects().Where(g => g.name == name).ToArray(); }

        public static string PathOf(GameObject go)
        {
            var path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        public static void SetGyro(Vector3 rotationRate) { Input.gyro.rotationRate = rotationRate; }

        /// <summary>An empty world: every object gone, time at zero, the scenes' builders kept.</summary>
        public static void Reset()
        {
            World.Reset();
            SceneManagement.SceneManager.Reset();
            if (WorldReset != null) WorldReset();
        }

        /// <summary>Raised when the world is emptied, so that static state outside the engine starts again.</summary>
        public static event Action WorldReset;
    }
}
