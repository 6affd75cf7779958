// Stand-in for the Unity engine: the one world of live objects, their lifecycle messages and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        /// <summary>Engine parts that run each frame (animators, tweens, particles): called after Update.</summary>
        internal static readonly List<Action> frameHooks = new List<Action>();
        internal static readonly List<Action> resetHooks = new List<Action>();
        /// <summary>While a scene is built, new objects wait for their Awake until the build ends.</summary>
        internal static bool building;

        public static void Register(GameObject go)
        {
            go.sceneHandle = SceneManagement.SceneManager.activeHandle;
            objects.Add(go);
        }

        public static GameObject[] LiveObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isAsset).ToArray();
        }

        public static GameObject[] Roots(int sceneHandle)
        {
            return objects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null && g.sceneHandle == sceneHandle).ToArray();
        }

        public static int RootIndex(GameObject go)
        {
            return Array.IndexOf(Roots(go.sceneHandle), go);
        }

        public static void MakeAsset(GameObject go)
        {
            foreach (var g in go.Descendants(true)) g.isAsset = true;
        }

        public static void ComponentAdded(Component c)
        {
            if (building || c.owner.isAsset || !c.owner.activeInHierarchy) return;
            AwakeComponent(c);
            if (c is Behaviour b && b.enabled && !c.destroyed) EnableBehaviour(b);
        }

        /// <summary>Awake (first time) and OnEnable for each part of a tree that has become active.</summary>
        public static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                if (!c.awoken) AwakeComponent(c);
                if (c is Behaviour b && b.enabled && !c.destroyed && go.activeInHierarchy) EnableBehaviour(b);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        /// <summary>OnDisable for each enabled part of a tree that was active, and its coroutines stop.</summary>
        public static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed || !c.awoken) continue;
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                if (c is Behaviour b && b.enabled) DisableBehaviour(b);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        /// <summary>Runs the deferred Awake/OnEnable of every object made while a scene was built.</summary>
        public static void AwakeBuilt()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || go.isAsset || go.transform.parent != null) continue;
                if (go.components.Any(c => !c.awoken)) Activate(go);
            }
        }

        private static void AwakeComponent(Component c)
        {
            c.awoken = true;
            c.EngineAwake();
            if (c is MonoBehaviour mb) CallMessage(mb, "Awake", null);
        }

        public static void EnableBehaviour(Behaviour b)
        {
            b.EngineEnable();
            if (b is MonoBehaviour mb)
            {
                CallMessage(mb, "OnEnable", null);
                if (!mb.started && !mb.startQueued && !mb.destroyed)
                {
                    mb.startQueued = true;
                    startQueue.Add(mb);
                }
            }
        }

        public static void DisableBehaviour(Behaviour b)
        {
            b.EngineDisable();
            if (b is MonoBehaviour mb) CallMessage(mb, "OnDisable", null);
        }

        public static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        public static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.owner.activeInHierarchy && c.awoken)
                {
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    DisableBehaviour(b);
                }
                if (c.awoken) CallDestroy(c);
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.awoken) CallDestroy(c);
            }
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void CallDestroy(Component c)
        {
            c.EngineDestroy();
            if (c is MonoBehaviour mb)
            {
                Invokes.Cancel(mb, null);
                Coroutines.StopAll(mb);
                CallMessage(mb, "OnDestroy", null);
            }
        }

        /// <summary>Finds a method by name in the type or its bases, of any visibility.</summary>
        public static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = type.FullName + "::" + name + "/" + argCount;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
                m = ms.FirstOrDefault(x => x.GetParameters().Length == argCount)
                    ?? (argCount == 1 ? null : ms.FirstOrDefault(x => x.GetParameters().Length == 1))
                    ?? (argCount == 1 ? ms.FirstOrDefault(x => x.GetParameters().Length == 0) : null);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message method (Awake, Update, an animation event...) and logs what it throws.</summary>
        public static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    try { arg = Convert.ChangeType(arg, ps[0].ParameterType); }
                    catch (Exception) { arg = null; }
                }
                args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            }
            try
            {
                var result = m.Invoke(mb, args);
                if (result is IEnumerator routine && mb.owner.activeInHierarchy) Coroutines.Start(mb, routine, name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        /// <summary>One frame: Start, FixedUpdate, Update, Invoke, coroutines, engine parts, LateUpdate, end of frame, destroys, scene loads.</summary>
        public static void Frame(float step)
        {
            Time.Advance(step);
            RunStarts();
            var behaviours = AllBehaviours();
            // Unity runs FixedUpdate once per elapsed fixed timestep, so it can run zero, one or
            // several times in a frame. Here it runs exactly once per Frame whenever the time
            // scale is above zero, whatever the step.
            if (Time.timeScale > 0) Each(behaviours, "FixedUpdate");
            RunStarts();
            Each(AllBehaviours(), "Update");
            Invokes.Run();
            Coroutines.Run(false);
            foreach (var hook in frameHooks.ToArray()) hook();
            RunStarts();
            Each(AllBehaviours(), "LateUpdate");
            Coroutines.Run(true);
            EndOfFrame();
        }

        public static void EndOfFrame()
        {
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                destroyQueue.Remove(d);
                if (!d.Key.destroyed) DestroyNow(d.Key);
            }
            SceneManagement.SceneManager.ProcessPending();
        }

        private static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.started || mb.destroyed) continue;
                    if (!mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
            }
        }

        private static MonoBehaviour[] AllBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is MonoBehaviour mb && mb.started && mb.enabled && !mb.destroyed) list.Add(mb);
                }
            }
            return list.ToArray();
        }

        private static void Each(MonoBehaviour[] behaviours, string message)
        {
            foreach (var mb in behaviours)
            {
                if (!mb.isActiveAndEnabled) continue;
                if (FindMethod(mb.GetType(), message, 0) == null) continue;
                CallMessage(mb, message, null);
            }
        }

        /// <summary>Empties the world: every object goes without its messages; time starts again.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            foreach (var hook in resetHooks.ToArray()) hook();
            Time.Reset();
        }
    }
}
