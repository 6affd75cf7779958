// Stand-in for the Unity engine (UnityEngine.GameObject): activation with Awake/OnEnable/OnDisable,
// components (AddComponent, GetComponent forms for classes and interfaces), tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        [SerializeField] private bool m_IsActive = true;
        [SerializeField] private string m_Tag = "Untagged";
        [SerializeField] private int m_Layer;
        internal int sceneHandle;
        /// <summary>A prefab asset: not in a scene, never awake; Instantiate makes live copies.</summary>
        internal bool isAsset;
        private Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.owner = this;
            components.Add(m_Transform);
            World.Register(this);
        }

        /// <summary>Unity swaps the Transform for a RectTransform when a UI part needs one.</summary>
        private RectTransform MakeRectTransform()
        {
            if (m_Transform is RectTransform rt) return rt;
            var old = m_Transform;
            rt = new RectTransform();
            rt.owner = this;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            foreach (var c in old.children) { c.m_Parent = rt; rt.children.Add(c); }
            components[0] = rt;
            m_Transform = rt;
            return rt;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_IsActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_IsActive || isAsset || destroyed) return false;
                var p = m_Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted here, where Unity throws for a tag that is not defined in the tag
        /// list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(m_Transform.root.gameObject.sceneHandle); }
        }

        /// <summary>
        /// Plain string equality here; Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public void SetActive(bool value)
        {
            if (m_IsActive == value) return;
            var was = activeInHierarchy;
            m_IsActive = value;
            var now = activeInHierarchy;
            if (!was && now) World.Activate(this);
            else if (was && !now) World.Deactivate(this);
        }

        internal void SetActiveSilently(bool value) { m_IsActive = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform)) return MakeRectTransform();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t == typeof(RectTransform)) MakeRectTransform();
                    else if (t != null && GetComponent(t) == null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
                }
            }
            // Unity refuses a second component whose class carries DisallowMultipleComponent; no
            // such check is made here, so a duplicate is always added.
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            World.ComponentAdded(c);
            return c;
        }

        internal void AddComponentNoLifecycle(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return Descendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy && !isAsset) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !isAsset) continue;
                list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        /// <summary>This object and its descendants, depth first, skipping inactive ones unless asked.</summary>
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
            if (!includeInactive && isAsset && !m_IsActive) yield break;
            yield return this;
            foreach (var child in m_Transform.children.ToArray())
            {
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
            }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            var received = false;
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= World.CallMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
        /// <summary>
        /// The options argument is ignored and every object is sent DontRequireReceiver, so a
        /// missing receiver is never reported, unlike Unity with RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = m_Transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// As with SendMessageUpwards, the options argument is ignored here and a missing receiver
        /// is never logged.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Descendants(false).ToArray()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>An active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var parts = name.Split('/');
            var absolute = name.StartsWith("/");
            foreach (var go in World.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (parts.Length == 1 || (absolute && parts.Length == 2))
                {
                    var n = parts[parts.Length - 1];
                    if (go.name == n && (!absolute || go.transform.parent == null)) return go;
                    continue;
                }
                if (go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                var ok = true;
                for (var i = parts.Length - 2; i >= (absolute ? 1 : 0); i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i]) { ok = false; break; }
                }
                if (ok && (!absolute || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// An undefined tag simply finds nothing here, where Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return World.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag));
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
