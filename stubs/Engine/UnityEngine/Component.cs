// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): component access,
// enabled with OnEnable/OnDisable, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string tag) { return owner.CompareTag(tag); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
        public void GetComponents<T>(List<T> results) { owner.GetComponents(results); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t) { return owner.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return owner.GetComponentInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return owner.GetComponentsInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type t) { return owner.GetComponentInParent(t); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.BroadcastMessage(methodName, value, options);
        }

        /// <summary>Engine components hook the lifecycle here (MonoBehaviours get their messages instead).</summary>
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (owner != null && owner.activeInHierarchy && awoken && !destroyed)
                {
                    if (value) World.EnableBehaviour(this);
                    else World.DisableBehaviour(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && owner != null && owner.activeInHierarchy && !destroyed; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool startQueued;

        /// <summary>
        /// Starts false here, where Unity's useGUILayout starts true.
        /// </summary>
        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = World.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            if (!owner.activeInHierarchy) return null;
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        /// <summary>
        /// A repeatRate of zero or less turns this into a single call here, while Unity throws an
        /// exception for a repeat rate that is not above a tiny minimum.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
        public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }
    }

    /// <summary>Pending Invoke calls, run on the frame loop with scaled time.</summary>
    internal static class Invokes
    {
        private class Entry { public MonoBehaviour target; public string method; public float at; public float repeat; }
        private static readonly List<Entry> entries = new List<Entry>();

        public static void Add(MonoBehaviour target, string method, float delay, float repeat)
        {
            entries.Add(new Entry { target = target, method = method, at = Time.time + Math.Max(0f, delay), repeat = repeat });
        }

        public static void Cancel(MonoBehaviour target, string method)
        {
            entries.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }

        public static bool IsInvoking(MonoBehaviour target, string method)
        {
            return entries.Exists(e => e.target == (object)target && (method == null || e.method == method));
        }

        public static void Run()
        {
            foreach (var e in entries.ToArray())
            {
                if (e.target.destroyed) { entries.Remove(e); continue; }
                if (Time.time + 1e-5f < e.at) continue;
                if (e.repeat > 0) e.at += e.repeat; else entries.Remove(e);
                World.CallMessage(e.target, e.method, null);
            }
        }

        public static void Clear() { entries.Clear(); }
    }
}
